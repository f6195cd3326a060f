/*
 * Drives a draggable chip on a betting table. A press near the chip claims a global
 * single-selection flag, dragging moves the chip, and release either destroys it when it covers no
 * numbers or plays a short fade flash. While its collider overlaps a BetAreaCollider, the enter
 * and stay handlers fill betInfo.selectNumbers. Named ranges are handled by maskController, and
 * the number grid is handled by cell arithmetic here; green masks light only for user-driven
 * moves. The first overlap registers the chip with GameController, and the exit handler
 * unregisters it, clears masks and selection, and re-arms that registration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoveTrigger : MonoBehaviour {
    public MaskController maskController;
    public CircleCollider2D cc2d;
    public bool DidAddIntoGame;
    public bool DidFinishDestroy;
    public Camera mainCamera;
    public GameObject trigger;
    private RectTransform rt;
    public RectTransform canvasRect;
    private RectTransform MoveTriggerRect;
    private Vector3 lastPosition;
    public Graphic graphic;
    public Text choumaText;
    private long thisBet;
    private float radius;
    private Image tupian;
    private Sprite _betImage;
    /// <summary>
    /// Passed to ChangeGreenAreaForRange and gates ActivateGreenMask; this class only ever sets it
    /// to true, on a user press in Update.
    /// </summary>
    public bool TouchByUser = true;
    /// <summary>
    /// True while the chip is outside every area. The first enter, or a moving stay, flips it and
    /// registers with GameController; exit sets it back.
    /// </summary>
    public bool didOutAera = true;
    /// <summary>
    /// Grid geometry: one cell step is spacing + cellWidth = 58 units across and spacing +
    /// cellHeight = 73.5 units up.
    /// </summary>
    private float spacing = 4.5f;
    private float cellWidth = 53.5f;
    private float cellHeight = 69f;
    /// <summary>
    /// Starts true, so the drag branch in Update moves a freshly enabled chip while the button is
    /// held, even before a press lands on it; release clears it.
    /// </summary>
    public bool beenTouch = true;
    public BetInfo betInfo = new BetInfo();

    /// <summary>
    /// Stores the amount in betInfo and shows it abbreviated using truncating integer division:
    /// 2,500,000 shows as 2M, 1,500 as 1k and 999 as 999. Zero and negative values fall to the
    /// plain branch.
    /// </summary>
    public long ThisBet
    {
        get
        {
            return thisBet;
        }
        set
        {
            thisBet = value;
            betInfo.betMoney = thisBet;
            long shownValue = 0;
            string unit = string.Empty;
            if (value / 1000000 > 0)
            {
                shownValue = value / 1000000;
                unit = "M";
            }
            else if (value / 1000 > 0)
            {
                shownValue = value / 1000;
                unit = "k";
            }
            else
            {
                shownValue = value;
                unit = string.Empty;
            }
            choumaText.text = shownValue.ToString() + unit;
        }
    }

    /// <summary>
    /// Setting the sprite also applies it to this object's Image, which is fetched once and cached
    /// in tupian, and mirrors it into betInfo.
    /// </summary>
    public Sprite betImage
    {
        get
        {
            return _betImage;
        }
        set
        {
            _betImage = value;
            if (tupian == null)
            {
                tupian = GetComponent<Image>();
            }
            tupian.sprite = value;
            betInfo.betImage = value;
        }
    }

    /// <summary>
    /// Re-reads the shared camera, canvas rects and mask controller from GameController on every
    /// enable. radius is half the chip's rect height and sets how close to a cell edge the chip
    /// must be to also cover a neighbour.
    /// </summary>
    void OnEnable()
    {
        rt = GetComponent<RectTransform>();
        mainCamera = GameController.Instance.mainCamera;
        canvasRect = GameController.Instance.canvasRect;
        MoveTriggerRect = GameController.Instance.MoveTriggerRect;
        radius = rt.rect.height / 2f;
        maskController = GameController.Instance.maskController;
        cc2d = GetComponent<CircleCollider2D>();
    }

    /// <summary>
    /// Polls the mouse every frame rather than using UI events; nothing happens while
    /// GameController.canTouchUI is false.
    /// </summary>
    void Update()
    {
        if (!GameController.canTouchUI)
        {
            return;
        }
        Vector2 touchPoint;
        // A press counts only if it maps into MoveTriggerRect and lands within 25 units of the
        // chip's local position.
        if (Input.GetMouseButtonDown(0)
            && RectTransformUtility.ScreenPointToLocalPointInRectangle(MoveTriggerRect, Input.mousePosition, mainCamera, out touchPoint)
            && Vector3.Distance(new Vector3(touchPoint.x, touchPoint.y, 0), rt.localPosition) <= 25f)
        {
            // GameController.AlreadySelectOne lets only one chip be picked per press; a second
            // chip under the same press returns here.
            if (GameController.AlreadySelectOne)
            {
                return;
            }
            GameController.AlreadySelectOne = true;
            beenTouch = true;
            TouchByUser = true;
        }
        if (Input.GetMouseButton(0))
        {
            if (!beenTouch)
            {
                return;
            }
            Vector2 dragPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(MoveTriggerRect, Input.mousePosition, mainCamera, out dragPoint))
            {
                // The chip is placed 100 units above the pointer in local space, so it stays
                // visible above a finger.
                rt.localPosition = new Vector3(dragPoint.x, dragPoint.y + 100f, 0);
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!beenTouch)
            {
                return;
            }
            // Release frees the shared selection flag. A chip covering no numbers is destroyed;
            // otherwise its amount flashes via showGraphic.
            beenTouch = false;
            GameController.AlreadySelectOne = false;
            if (betInfo.selectNumbers.Count == 0)
            {
                Destroy(gameObject);
            }
            else
            {
                showGraphic();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // lastPosition is recorded first so that the following OnTriggerStay2D calls skip work
        // until the chip actually moves.
        lastPosition = rt.localPosition;
        betInfo.lastPosition = lastPosition;
        if (didOutAera)
        {
            didOutAera = false;
            GameController.Instance.AddTrigger(gameObject, this);
            DidFinishDestroy = false;
        }
        BetAreaCollider area = other.gameObject.GetComponent<BetAreaCollider>();
        // Areas other than "AllNumber" delegate selection to maskController, which replaces
        // betInfo.selectNumbers through the out parameter.
        if (area.numberRange != "AllNumber")
        {
            maskController.ChangeGreenAreaForRange(area.numberRange, area, out betInfo.selectNumbers, TouchByUser);
        }
        else
        {
            betInfo.selectNumbers.Clear();
            // Column and row come from truncating the anchored position by the cell step, and
            // index = 3 * column + row gives three numbers per column. Example with radius 20 at
            // (120, 80): column 2, row 1, index 7. leftEdge 140.5 and bottomEdge 98 are both
            // passed, so 4 (left), 6 (below) and corner 3 are added, giving {7, 4, 6, 3}.
            Vector3 pos = rt.anchoredPosition;
            int column = (int)(pos.x / (spacing + cellWidth));
            int row = (int)(pos.y / (spacing + cellHeight));
            int index = 3 * column + row;
            // Each edge lies one radius inside the cell border, and a chip centre beyond it
            // overlaps the neighbouring cell. rightEdge is leftEdge shifted by cellWidth minus one
            // diameter.
            float leftEdge = radius + spacing + column * (spacing + cellWidth);
            float rightEdge = cellWidth + leftEdge - 2f * radius;
            float bottomEdge = radius + spacing + row * (spacing + cellHeight);
            float topEdge = cellHeight - radius + spacing + row * (spacing + cellHeight);
            betInfo.selectNumbers.Add(index);
            // The column 0..11 and row 0..2 bounds keep neighbours inside the 12-by-3 grid.
            if (pos.x < leftEdge && column > 0)
            {
                betInfo.AddBetNumber(index - 3);
            }
            if (pos.x > rightEdge && column < 11)
            {
                betInfo.AddBetNumber(index + 3);
            }
            if (pos.y < bottomEdge && row > 0)
            {
                betInfo.AddBetNumber(index - 1);
            }
            if (pos.y > topEdge && row < 2)
            {
                betInfo.AddBetNumber(index + 1);
            }
            // A diagonal neighbour is added only when both a horizontal and a vertical edge are
            // crossed, covering a four-number corner.
            if (column > 0 && pos.x < leftEdge)
            {
                if (row > 0 && pos.y < bottomEdge)
                {
                    betInfo.AddBetNumber(index - 4);
                }
                if (row < 2 && pos.y > topEdge)
                {
                    betInfo.AddBetNumber(index - 2);
                }
            }
            if (column < 11 && pos.x > rightEdge)
            {
                if (row > 0 && pos.y < bottomEdge)
                {
                    betInfo.AddBetNumber(index + 2);
                }
                if (row < 2 && pos.y > topEdge)
                {
                    betInfo.AddBetNumber(index + 4);
                }
            }
            // A chip within spacing + radius of the grid bottom (24.5 with radius 20) sits in row
            // 0. It also takes the other two numbers of its column, plus all three of the adjacent
            // column when past a side edge.
            if (pos.y < spacing + radius)
            {
                betInfo.AddBetNumber(index + 1);
                betInfo.AddBetNumber(index + 2);
                if (column > 0 && pos.x < leftEdge)
                {
                    betInfo.AddBetNumber(index - 3);
                    betInfo.AddBetNumber(index - 2);
                    betInfo.AddBetNumber(index - 1);
                }
                if (column < 11 && pos.x > rightEdge)
                {
                    betInfo.AddBetNumber(index + 3);
                    betInfo.AddBetNumber(index + 4);
                    betInfo.AddBetNumber(index + 5);
                }
            }
            if (TouchByUser)
            {
                maskController.maskUI.ActivateGreenMask(betInfo.selectNumbers);
            }
        }
    }

    /// <summary>
    /// Runs each physics step while overlapping, but returns at once unless the chip moved since
    /// the last enter or stay. It then recomputes the selection as OnTriggerEnter2D does, plus the
    /// 36/37 check along the left margin.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (lastPosition == rt.localPosition)
        {
            return;
        }
        // If the chip leaves one area while still overlapping another, exit sets didOutAera, and
        // this block re-registers the chip on its next move.
        if (didOutAera)
        {
            didOutAera = false;
            GameController.Instance.AddTrigger(gameObject, this);
            DidFinishDestroy = false;
        }
        lastPosition = rt.localPosition;
        betInfo.lastPosition = lastPosition;
        BetAreaCollider area = other.gameObject.GetComponent<BetAreaCollider>();
        if (area.numberRange != "AllNumber")
        {
            maskController.ChangeGreenAreaForRange(area.numberRange, area, out betInfo.selectNumbers, TouchByUser);
        }
        else
        {
            betInfo.selectNumbers.Clear();
            Vector3 pos = rt.anchoredPosition;
            int column = (int)(pos.x / (spacing + cellWidth));
            int row = (int)(pos.y / (spacing + cellHeight));
            int index = 3 * column + row;
            float leftEdge = radius + spacing + column * (spacing + cellWidth);
            float rightEdge = cellWidth + leftEdge - 2f * radius;
            float bottomEdge = radius + spacing + row * (spacing + cellHeight);
            float topEdge = cellHeight - radius + spacing + row * (spacing + cellHeight);
            betInfo.AddBetNumber(index);
            if (pos.x < leftEdge && column > 0)
            {
                betInfo.AddBetNumber(index - 3);
            }
            if (pos.x > rightEdge && column < 11)
            {
                betInfo.AddBetNumber(index + 3);
            }
            if (pos.y < bottomEdge && row > 0)
            {
                betInfo.AddBetNumber(index - 1);
            }
            if (pos.y > topEdge && row < 2)
            {
                betInfo.AddBetNumber(index + 1);
            }
            if (column > 0 && pos.x < leftEdge)
            {
                if (row > 0 && pos.y < bottomEdge)
                {
                    betInfo.AddBetNumber(index - 4);
                }
                if (row < 2 && pos.y > topEdge)
                {
                    betInfo.AddBetNumber(index - 2);
                }
            }
            if (column < 11 && pos.x > rightEdge)
            {
                if (row > 0 && pos.y < bottomEdge)
                {
                    betInfo.AddBetNumber(index + 2);
                }
                if (row < 2 && pos.y > topEdge)
                {
                    betInfo.AddBetNumber(index + 4);
                }
            }
            if (pos.y < spacing + radius)
            {
                betInfo.AddBetNumber(index + 1);
                betInfo.AddBetNumber(index + 2);
                if (column > 0 && pos.x < leftEdge)
                {
                    betInfo.AddBetNumber(index - 3);
                    betInfo.AddBetNumber(index - 2);
                    betInfo.AddBetNumber(index - 1);
                }
                if (column < 11 && pos.x > rightEdge)
                {
                    betInfo.AddBetNumber(index + 3);
                    betInfo.AddBetNumber(index + 4);
                    betInfo.AddBetNumber(index + 5);
                }
            }
            // Along the left margin, where x is under spacing + radius, the chip also covers 36 in
            // the lower y range and 37 in the higher one. With radius 20, 36 needs y in (24.5,
            // 112.5) and 37 needs y in (92.5, 200.5), so a chip between 92.5 and 112.5 takes both.
            if (pos.x < spacing + radius)
            {
                if (pos.y > spacing + radius && pos.y < 1.5 * cellHeight + 2f * spacing)
                {
                    betInfo.AddBetNumber(36);
                }
                if (pos.y > 1.5 * cellHeight + 2f * spacing - radius && pos.y < 3f * (cellHeight + spacing) - radius)
                {
                    betInfo.AddBetNumber(37);
                }
            }
            if (TouchByUser)
            {
                maskController.maskUI.ActivateGreenMask(betInfo.selectNumbers);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Leaving any area clears all green masks and the selection. A chip released at that point
        // holds no numbers, so Update destroys it.
        maskController.DisMissAllGreen();
        betInfo.selectNumbers.Clear();
        lastPosition = Vector3.zero;
        betInfo.lastPosition = Vector3.zero;
        if (!didOutAera)
        {
            // Unregistration happens only if DidAddIntoGame was set. Either way, DidFinishDestroy
            // marks the exit and didOutAera re-arms registration for the next entry.
            if (DidAddIntoGame)
            {
                GameController.Instance.RemoveTrigger(gameObject, this);
            }
            DidFinishDestroy = true;
            didOutAera = true;
        }
    }

    /// <summary>
    /// Snaps graphic and text to transparent and fades them in over 0.3 s, the graphic to 0.9 alpha
    /// and the text to full. After a 1 s delay both fade out over 0.3 s, about 1.6 s in all. The
    /// lambdas reuse the captured RGB, so only alpha changes.
    /// </summary>
    public void showGraphic()
    {
        Color graphicColor = graphic.color;
        graphicColor.a = 0f;
        graphic.color = graphicColor;
        graphic.DOColor(new Color(graphicColor.r, graphicColor.g, graphicColor.b, 0.9f), 0.3f).OnComplete(() =>
        {
            graphic.DOColor(new Color(graphicColor.r, graphicColor.g, graphicColor.b, 0f), 0.3f).SetDelay(1f);
        });
        Color textColor = choumaText.color;
        textColor.a = 0f;
        choumaText.color = textColor;
        choumaText.DOColor(new Color(textColor.r, textColor.g, textColor.b, 1f), 0.3f).OnComplete(() =>
        {
            choumaText.DOColor(new Color(textColor.r, textColor.g, textColor.b, 0f), 0.3f).SetDelay(1f);
        });
    }
}
