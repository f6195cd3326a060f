/*
 * Draws win-line overlays on the canvas from a sprite table indexed by payline number.
 * addPaylineToWon queues won lines. showPayline then draws them all at once, or showEachLine shows
 * them one at a time, asking the slot machine to animate each line's tiles, until StopShowEachLine
 * clears the queue and stops the coroutines. addPaylineToShow fills a second list that
 * showPaylineBeforePlay previews before play. Both drawing paths record their objects in
 * presentedLines, which cleanWonlines and destoryShowPayline destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaylineControl : MonoBehaviour
{

    public slotMachine Slot;

    public GameObject canvasObject;
    public GameObject paylinePrefab;
    public Sprite[] allLines;

    public List<Sprite> wonLines = new List<Sprite>();
    public List<Sprite> allPlaylines = new List<Sprite>();
    
    /// <summary>
    /// wonLines and wonLineIndex stay parallel: addPaylineToWon appends to both and
    /// StopShowEachLine clears both.
    /// </summary>
    public List<int> wonLineIndex = new List<int>();
    List<GameObject> presentedLines = new List<GameObject>();

    public void addPaylineToWon(int index)
    {
        wonLines.Add(allLines[index]);
        wonLineIndex.Add(index);
    }

    public void cleanWonlines()
    {
        // Removes only the drawn objects; the won-line lists stay queued.
        foreach (var item in presentedLines)
        {
            Destroy(item);
        }
        presentedLines.Clear();
    }

    public void showPayline()
    {
        foreach (Sprite sprites in wonLines)
        {
            GameObject theNode = Instantiate(paylinePrefab);
            theNode.transform.position = paylinePrefab.transform.position;
            theNode.SetActive(true);
            theNode.name = sprites.name;
            Image img = theNode.GetComponent<Image>();
            img.sprite = sprites;
            theNode.transform.SetParent(canvasObject.transform, false);
            theNode.transform.localScale = Vector3.one;

            presentedLines.Add(theNode);
        }
    }

    GameObject eachWinLine;
    Image eachImage;
    bool keepShowing;
    public void showEachLine()
    {
        // The single overlay is created once and reused for every line shown.
        if (eachWinLine == null)
        {
            eachWinLine = Instantiate(paylinePrefab);
            eachWinLine.transform.position = paylinePrefab.transform.position;
            eachWinLine.SetActive(true);
            eachImage = eachWinLine.GetComponent<Image>();
            eachWinLine.transform.localScale = Vector3.one;
            eachWinLine.transform.SetParent(canvasObject.transform, false);
            // Sibling position 26 sets where the overlay draws among the canvas children.
            eachWinLine.transform.SetSiblingIndex(26);
        }
        keepShowing = true;

        StartCoroutine(cleanFXbeforeShowEach());
        StartCoroutine(showEach());
    }

    public void StopShowEachLine()
    {
        if (eachWinLine == null)
        {
            // Created here too, so the overlay can be hidden even if showEachLine never ran.
            eachWinLine = Instantiate(paylinePrefab);
            eachWinLine.transform.position = paylinePrefab.transform.position;
            eachWinLine.SetActive(true);
            eachImage = eachWinLine.GetComponent<Image>();
            eachWinLine.transform.localScale = Vector3.one;
            eachWinLine.transform.SetParent(canvasObject.transform, false);
            eachWinLine.transform.SetSiblingIndex(26);
        }

        wonLines.Clear();
        wonLineIndex.Clear();
        keepShowing = false;
        eachWinLine.SetActive(false);
        StopAllCoroutines();
    }

    IEnumerator showEach()
    {
        // With an empty list nothing shows and the coroutine ends. Otherwise each line holds for
        // one second and the last one starts a new pass, so three lines cycle every three seconds.
        for (int i = 0; i < wonLines.Count; i++)
        {
            yield return new WaitForSeconds(1);
            if (keepShowing)
            {
                eachImage.sprite = wonLines[i];
                Slot.RotateTileInOrder(wonLineIndex[i]);

                if (!eachWinLine.activeSelf)
                {
                    eachWinLine.SetActive(true);
                }

                if (i == wonLines.Count - 1)
                {
                    StartCoroutine(showEach());
                }
            }
        }
    }

    IEnumerator shanshuo()
    {
        // Blinks the overlay every quarter second while keepShowing is true.
        while (keepShowing)
        {
            yield return new WaitForSeconds(0.25f);
            eachWinLine.SetActive(!eachWinLine.activeSelf);
        }
    }

    IEnumerator cleanFXbeforeShowEach()
    {
        // Clears tile effects at 0.5 s, before the first line appears at 1 s.
        yield return new WaitForSeconds(0.5f);

        Slot.CleanTileFX();
    }

    public void addPaylineToShow(int index)
    {
        allPlaylines.Add(allLines[index]);
    }

    public void showPaylineBeforePlay()
    {
        foreach (Sprite sprites in allPlaylines)
        {
            GameObject theNode = Instantiate(paylinePrefab);
            theNode.transform.position = paylinePrefab.transform.position;
            theNode.SetActive(true);
            theNode.name = sprites.name;
            Image img = theNode.GetComponent<Image>();
            img.sprite = sprites;
            theNode.transform.SetParent(canvasObject.transform, false);
            theNode.transform.localScale = Vector3.one;
            presentedLines.Add(theNode);
        }
    }

    public void destoryShowPayline()
    {
        allPlaylines.Clear();
        for (int i = 0; i < presentedLines.Count; i++)
        {
            Destroy(presentedLines[i]);
        }
        presentedLines.Clear();
    }

    void Start()
    {
        // Replaces any inspector value with the object named Canvas.
        canvasObject = GameObject.Find("Canvas");
    }
}
