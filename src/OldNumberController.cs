/*
 * Keeps a horizontal strip of recent results. Each result becomes a coloured Text from the prefab,
 * placed 40 units right of the previous one. Once the strip is full, every shown label slides left
 * and the oldest is destroyed. Start should run before results arrive, since it fills the red set
 * and reads PanelWidth from the panel rect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//@startuml
//class OldNumberController{
//    +PanelWidth:float
//    +NumberTextPrefab:GameObject
//}
//note left:开奖结果DisPlayer显示及时管理
//@enduml
public class OldNumberController : MonoBehaviour {
    /// <summary>
    /// Found lazily by the object name "OldNumberPanel" and cached in this static field.
    /// </summary>
    private static OldNumberController mins=null;
    public static OldNumberController Instance
    {
        get
        {
            if(mins == null)
            {
                mins = GameObject.Find("OldNumberPanel").GetComponent<OldNumberController>();
            }
            return mins;
        }
        
    }
    public float PanelWidth;
    public GameObject NumberTextPrefab;
    
    public List<int> resultList = new List<int>();
    public List<int> RedNumbers = new List<int>();
    public List<GameObject> OnVisibleTexts = new List<GameObject>();

    public void AddResultNumber(int rs)
    {
        resultList.Add(rs);
        string realNumbers = string.Empty;
        // Results 0..35 show as rs + 1 (4 shows "5"), 36 as "0" and 37 as "00"; values above 37
        // leave the label empty.
        if (rs <= 35)
        {
            realNumbers = (rs + 1).ToString();
        }
        else if (rs == 36)
        {
            realNumbers = "0";
        }
        else if (rs == 37)
        {
            realNumbers = "00";
        }
        GameObject t = Instantiate(NumberTextPrefab);
        Text numberText = t.GetComponent<Text>();
        numberText.text = realNumbers;
        numberText.color = colorForNumber(rs);
        // SetParent keeps world scale by default, so local scale is reset to one.
        t.transform.SetParent(this.transform);
        t.transform.localScale = Vector3.one;
        // Example: PanelWidth 421 gives (421 - 21) / 40 = 10, so labels go straight in at x = 0
        // through 320 while the count stays below 10. The tenth shifts the nine shown labels left
        // by 40, destroys the one now at -40, drops the oldest result and lands at x = 320,
        // keeping nine entries.
        if ((PanelWidth-21)/40 > resultList.Count)
        {
            float itemX = (resultList.Count - 1) * 40 + 0;
            t.GetComponent<RectTransform>().anchoredPosition = new Vector3(itemX, 0, 0);
           
            OnVisibleTexts.Add(t);
            
        }
        else
        {
            foreach (var item in OnVisibleTexts)
            {
                RectTransform rt = item.GetComponent<RectTransform>();
                Vector3 pos = rt.anchoredPosition3D;
                pos.x -= 40;
                item.GetComponent<RectTransform>().anchoredPosition = pos;
            }
            Destroy(OnVisibleTexts[0]);
            OnVisibleTexts.RemoveAt(0);
            OnVisibleTexts.Add(t);
            resultList.RemoveAt(0);
            float itemX = (resultList.Count - 1) * 40 + 0;
            t.GetComponent<RectTransform>().anchoredPosition = new Vector3(itemX, 0 ,0);
        }
       
        
    }
    /// <summary>
    /// Red membership is checked first, then 36 and 37 are green and the rest yellow. Until Start
    /// runs initRed, every other result is yellow.
    /// </summary>
    Color colorForNumber(int rs)
    {
        if (RedNumbers.Contains(rs))
        {
            return Color.red;
        }
        else if(rs==36||rs==37)
        {
            return Color.green;
        }
        else
        {
            return Color.yellow;
        }
    }
    void initRed()
    {
        int[] array = new int[] { 0,2,4,6,8,11,13,15,17,18,20,22,24,26,29,31,33,35 };
        foreach (int item in array)
        {
            RedNumbers.Add(item);
        }
    }
    // Use this for initialization
    void Start () {
        initRed();
        PanelWidth = this.GetComponent<RectTransform>().rect.width;
	}
}
