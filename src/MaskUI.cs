/*
 * Holds one green mask object per cell index, hides them all at Start, and shows only the chosen
 * set on request; Instance finds it through the GreenMask object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaskUI : MonoBehaviour
{
    static MaskUI mInstance = null;
    public static MaskUI Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = GameObject.Find("GreenMask");
                mInstance = go.GetComponent<MaskUI>();
            }

            return mInstance;
        }
    }

    public GameObject[] AllMasks;

    // Use this for initialization
    void Start()
    {
        dismissAllGreenMask();
    }

    public void dismissAllGreenMask()
    {
        for (int i = 0, l = AllMasks.Length; i < l; i++)
        {
            GameObject go = AllMasks[i];
            go.SetActive(false);
        }
    }

    public void ActivateGreenMask(List<int> selectMasks)
    {
        dismissAllGreenMask();
        // Each index must be below AllMasks.Length; 36 and 37 only print a marker before showing
        // as usual.
        int l = selectMasks.Count;
        for (int i = 0; i < l; i++)
        {
            int num = selectMasks[i];
            if (num == 36 || num == 37)
            {
                print("...");
            }
            AllMasks[num].SetActive(true);
        }
    }
}
