/*
 * Builds one reel column. On Start it creates itemsPerLine tiles from the GameSetting prefab,
 * gives them random icons and links each one back to this line. Spin prepares every tile after a
 * delay, and setting SpinTilesCount to the tile count raises TileFinishSpin. RoundToGo grows with
 * the reel index, and LongRotate doubles it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Line : MonoBehaviour
{
    public delegate void LineTileSpinDelegate();

    private Setting setting;
    public slotMachine slot;
    public int index;
    public Tile[] items;
    private GameObject image;

    public static string reelImage;
    public int RoundToGo;
    public int[] previewResult;

    private int spinTilesCount;

    public event LineTileSpinDelegate TileFinishSpin;

    public int SpinTilesCount
    {
        set
        {
            spinTilesCount = value;
            // Fires only on an exact match with the tile count; delaySpin resets the field
            // directly, so the reset raises nothing.
            if (value == items.Length)
            {
                if (TileFinishSpin != null)
                {
                    TileFinishSpin.Invoke();
                }
            }
        }
        get
        {
            return spinTilesCount;
        }
    }

    public bool LongRotate
    {
        set
        {
            // For index 2 this gives 6 when true and 3 when false.
            RoundToGo = value ? 2 * (index + 1) : (index + 1);
        }
    }

    void Start()
    {
        GameObject gSobj = GameObject.Find("GameSetting");
        setting = gSobj.GetComponent<Setting>();
        items = new Tile[setting.itemsPerLine];
        image = setting.iconPrefab;

        for (int i = 0; i < setting.itemsPerLine; i++)
        {
            GameObject instantiatedImage = GameObject.Instantiate(image);
            instantiatedImage.transform.SetParent(transform, false);
            var theStrBuilder = new System.Text.StringBuilder();
            theStrBuilder.Append(transform.name);
            theStrBuilder.Append("ceshiIcon");
            // Example: tile 7 gets the suffix "ceshiIcon007" after the reel's name.
            theStrBuilder.Append(i.ToString("000"));
            instantiatedImage.name = theStrBuilder.ToString();

            RectTransform rect = instantiatedImage.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            if (SlotType.getInstance().type == SlotType.PlayType.Simple)
            {
                rect.localScale = new Vector3(1.15f, 1.15f, 1.15f);
            }
            // Tiles sit 165 units apart from 495 downward, so tiles 2, 3 and 4 land at 165, 0 and
            // -165.
            rect.localPosition = new Vector3(0, 495 - (i * 165), 10);

            var tileImage = instantiatedImage.GetComponent<UnityEngine.UI.Image>();

            var iconScript = instantiatedImage.GetComponent<Tile>();
            iconScript.Win = false;
            items[i] = iconScript;
            iconScript.lineScript = this;
            iconScript.idx = i;

            tileImage.sprite = Setting.iconsSprites[UnityEngine.Random.Range(0, Setting.iconsSprites.Count)];
            iconScript.TileName = tileImage.sprite.name;

            // Only tiles 2 to 4 start visible.
            if (i < 2 || i > 4)
            {
                instantiatedImage.SetActive(false);
            }
        }

        RoundToGo = index + 1;
    }

    void OnDestroy()
    {
        // Assigning a no-op lambda drops every earlier subscriber from the event.
        TileFinishSpin = () =>
        {
            return;
        };
        slot = null;
    }

    public void Spin(int delay)
    {
        // Example: Spin(3) starts the tiles after 0.6 s.
        StartCoroutine(delaySpin(0.2f * delay));
    }

    IEnumerator delaySpin(float time)
    {
        spinTilesCount = 0;
        yield return new WaitForSeconds(time);
        foreach (Tile item in items)
        {
            item.prepareToSpin();
        }
    }

    public void TileAllWild()
    {
        for (int i = 0, count = items.Length; i < count; i++)
        {
            items[i].wildMode = true;
        }
    }
}
