/*
 * Moves one symbol cell of a reel and picks its icons. prepareToSpin enables movement and sets
 * isGoingDown after 0.2 s; Update then picks a target and speed each frame, and TileTo steps
 * toward it. Falling at 1900 units/s, the tile wraps from below -520 to 510 with a random blurred
 * icon from its reel's strip in ReelImageController.ReelStrips. On the RoundToGo-th wrap it gets
 * its final icon, dips 35 below originY, rises back at 250 units/s and adds one to
 * lineScript.SpinTilesCount. Win and Bonus drive the FX object and its animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tile : MonoBehaviour {

    RectTransform rt;
    public Image img;
    public bool anima;
    private Animator FXAnima;
    public int idx;
    public string TileName;
    public GameObject FX;
    public float speed;
    public int round;

    public bool canMove;
    public bool isGoingDown;
    public float originY;
    private bool win;
    public bool Win
    {
        get
        {
            return win;
        }
        set
        {
            win = value;
            FX.SetActive(value);
        }
    }

    public bool wildMode;

    private bool bonus;
    /// <summary>
    /// Requires Start to have run first, since FXAnima is looked up there.
    /// </summary>
    public bool Bonus
    {
        get
        {
            return bonus;
        }
        set
        {
            bonus = value;

            if (bonus)
            {
                FXAnima.Play("bonusAnimate");
            }
            else
            {
                FXAnima.Play("TileAnimate");
            }
        }
    }

    SpriteRenderer shapeRenderer, choideRenderer;
    void Start()
    {
        rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        FXAnima = FX.GetComponent<Animator>();
        originY = rt.localPosition.y;
    }
    public Line lineScript;

    /// <summary>
    /// Round checks come before isGoingDown, so the final dip and settle override the fall; before
    /// the 0.2 s delay ends, the tile rises toward 530 at 250 units/s.
    /// </summary>
    void Update()
    {
        if (canMove)
        {
            if (round == lineScript.RoundToGo)
            {
                TileTo(new Vector3(0, originY - 35, 0));
            }
            else if (round == lineScript.RoundToGo + 1)
            {
                speed = 250;
                TileTo(new Vector3(0, originY, 0));
            }
            else if (isGoingDown)
            {
                speed = 1900;
                TileTo(new Vector3(0, -530, 0));
            }
            else
            {
                speed = 250;
                TileTo(new Vector3(0, 530, 0));
            }
        }
    }

    private int _type;
    public void SetTileType(int type) {
        _type = type;
    }

    public int GetTileType() {
        return _type;
    }

    IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    /// <summary>
    /// Moves speed * deltaTime along the direction to pos each frame, so it can pass the target;
    /// the branches below, chosen as in Update, snap the tile when a limit is crossed.
    /// </summary>
    void TileTo(Vector3 pos)
    {
        Vector3 dir = pos - rt.localPosition;
        rt.localPosition += dir.normalized * speed * Time.deltaTime;
        if (round == lineScript.RoundToGo)
        {
            if (rt.localPosition.y <= originY - 35)
            {
                rt.localPosition = new Vector3(0, originY - 35, 0);
                round++;
            }

        }
        else if (round == lineScript.RoundToGo + 1)
        {
            if (rt.localPosition.y >= originY)
            {
                rt.localPosition = new Vector3(0, originY, 0);
                round = 0;
                canMove = false;
                isGoingDown = false;
                // Only cells 2 to 4 stay visible once stopped; the others stay hidden until
                // prepareToSpin reactivates them.
                if (idx < 2 || idx > 4)
                {
                    gameObject.SetActive(false);
                }
                lineScript.SpinTilesCount++;

            }
        }
        else if (isGoingDown)
        {
            if (rt.localPosition.y <= -520)
            {
                // Each wrap is one round: with RoundToGo 3, the third wrap sets the final sharp
                // icon, and later frames take the dip branch, still at 1900 units/s.
                rt.localPosition = new Vector3(0, 510, 0);
                int[] ICON_STRIP = ReelImageController.ReelStrips[lineScript.index];
                int ranNum = Random.Range(0, ICON_STRIP.Length);
                int iconIdx = ICON_STRIP[ranNum];
                if (wildMode)
                {
                    iconIdx = 8;
                }
                img.sprite = Setting.blurIcons[iconIdx];
                TileName = img.sprite.name;
                round++;
                if (round == lineScript.RoundToGo)
                {
                    int ran = Random.Range(0, ICON_STRIP.Length);
                    int finalIconIdx = ICON_STRIP[ran];
                    // previewResult fixes the final icon of cells 2 to 4 from its entries 0 to 2;
                    // other cells keep the random pick.
                    if (lineScript.previewResult != null)
                    {
                        if (this.idx >= 2 && this.idx <= 4)
                            finalIconIdx = lineScript.previewResult[this.idx - 2];
                    }
                    // wildMode forces index 8 on both the blurred and the final image, and is
                    // cleared once the final one is set.
                    if (wildMode)
                    {
                        finalIconIdx = 8;
                        wildMode = false;
                    }
                    img.sprite = Setting.iconsSprites[finalIconIdx];
                    TileName = img.sprite.name;
                }
            }
        }
    }

    public void prepareToSpin()
    {
        canMove = true;
        isGoingDown = false;
        gameObject.SetActive(true);
        StartCoroutine(delayGoingDown());
    }

    IEnumerator delayGoingDown()
    {
        yield return new WaitForSeconds(0.2f);
        isGoingDown = true;
    }

    void OnDestroy()
    {
        if (lineScript != null)
        {
            lineScript = null;
        }

        if (FX != null)
        {
            FX = null;
        }
    }

    public void RotateSelf()
    {
        var seq = DOTween.Sequence();

        seq.Append(transform.DORotate(new Vector3(0f, 0f, 15f), 0.2f));
        seq.Append(transform.DORotate(new Vector3(0f, 0f, -15f), 0.2f));
        seq.Append(transform.DORotate(new Vector3(0f, 0f, 15f), 0.2f));
        seq.Append(transform.DORotate(new Vector3(0f, 0f, -15f), 0.2f));
        seq.Append(transform.DORotate(new Vector3(0f, 0f, 0f), 0.2f));
    }

    public void AnimatingFX()
    {
        StartCoroutine(FXAnimateCoroutine());
    }

    /// <summary>
    /// Shows FX for 1 s and then hides it regardless of the Win flag.
    /// </summary>
    IEnumerator FXAnimateCoroutine()
    {
        FX.SetActive(true);

        yield return new WaitForSeconds(1f);

        FX.SetActive(false);
    }

    /// <summary>
    /// Only the FX animator freezes; reel movement is unaffected.
    /// </summary>
    public void pause()
    {
        FXAnima.speed = 0;
    }

    public void resumeTile()
    {
        FXAnima.speed = 1;
    }


}
