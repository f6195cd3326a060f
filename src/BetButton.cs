/*
 * Lets the player pull a chip off a bet button. A press records where it started, and a drag then
 * spawns one MoveTrigger chip under the MoveTriggerPanel once the pointer has moved far enough or
 * the drag has lasted long enough. The chip holds either the button's fixed Bets value or, on the
 * all-in button, the money not yet bet, along with the button's sprite. While
 * GameController.canTouchUI is false, presses and drags are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetButton : MonoBehaviour {
    public bool isAllInButton;
    public int Bets;
    private Text bettext;
    /// <summary>
    /// The Text is found among the children on the first read and cached; a set replaces the cached
    /// value.
    /// </summary>
    public Text BetText
    {
        get
        {
            if (bettext == null)
            {
                bettext = transform.GetComponentInChildren<Text>();
            }
            return bettext;
        }
        set
        {
            bettext = value;
        }
    }

    private RectTransform MoveTriggerRect;
    private Camera mainCamera;
    private Sprite sprite;
    private Vector3 touchPoint;
    private bool createdBet = false;
    /// <summary>
    /// Counts OnMouseDrag calls since the press, and Unity calls OnMouseDrag once per frame while
    /// the button is held.
    /// </summary>
    private int timeCount;
    private float distance;
    /// <summary>
    /// Screen-pixel distance from the press point that makes a drag spawn a chip right away.
    /// </summary>
    private float distanceMin = 30.0f;
	
    // Use this for initialization
    void Start () {
        // Start needs an object tagged MoveTriggerPanel and one named Main Camera to exist in the
        // scene.
        MoveTriggerRect = GameObject.FindGameObjectWithTag("MoveTriggerPanel").GetComponent<RectTransform>();
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        sprite = GetComponent<Image>().sprite;
    }

    private void OnMouseDown()
    {
        if (!GameController.canTouchUI)
        {
            return;
        }
        // Clearing createdBet here allows one new chip for each press.
        timeCount = 0;
        touchPoint = Input.mousePosition;
        createdBet = false;
    }

    private void OnMouseDrag()
    {
        if (!GameController.canTouchUI)
        {
            return;
        }
        timeCount ++;
        if (Vector3.Distance(touchPoint, Input.mousePosition) >= distanceMin && createdBet == false)
        {
            createdBet = true;
                                      
            Vector2 localPos;
            // createdBet is already true, so if the point misses the panel no chip is made and
            // this press will not try again.
            bool ret = RectTransformUtility.ScreenPointToLocalPointInRectangle(MoveTriggerRect, Input.mousePosition, mainCamera, out localPos);
            if (ret)
            {
                GameObject instantiateBet = Instantiate(GameController.Instance.trigglePrefab);
                instantiateBet.transform.SetParent(MoveTriggerRect.gameObject.transform);
                MoveTrigger triggle = instantiateBet.GetComponent<MoveTrigger>();
                if (!isAllInButton)
                {
	                triggle.ThisBet = Bets;
                }
                else
                {
                	// All-in stakes the money not already on the table; for example, 5000 held
                	// with 1200 bet gives a 3800 chip.
                	triggle.ThisBet = (MonoSingletion<PlayerDataSlot>.Instance.Money - GameController.Instance.TotalBet);
                }
                triggle.betImage = sprite;
                // The chip is placed 100 units above the pointer, in the panel's local space.
                instantiateBet.GetComponent<RectTransform>().localPosition = new Vector3(localPos.x, localPos.y + 100, 0);
                instantiateBet.GetComponent<RectTransform>().localScale = Vector3.one;
            }
            return;
        }

        // A drag held past 13 calls, so from the 14th frame, spawns the chip the same way as
        // moving far enough.
        if(timeCount > 13 && createdBet == false)
        {
            createdBet = true;
                                      
            Vector2 localPos;
            bool ret = RectTransformUtility.ScreenPointToLocalPointInRectangle(MoveTriggerRect, Input.mousePosition, mainCamera, out localPos);
            if (ret)
            {
                GameObject instantiateBet = Instantiate(GameController.Instance.trigglePrefab);
                instantiateBet.transform.SetParent(MoveTriggerRect.gameObject.transform);
                MoveTrigger triggle = instantiateBet.GetComponent<MoveTrigger>();
                if (!isAllInButton)
                {
	                triggle.ThisBet = Bets;
                }
                else
                {
                	triggle.ThisBet = (MonoSingletion<PlayerDataSlot>.Instance.Money - GameController.Instance.TotalBet);
                }
                triggle.betImage = sprite;
                instantiateBet.GetComponent<RectTransform>().localPosition = new Vector3(localPos.x, localPos.y + 100, 0);
                instantiateBet.GetComponent<RectTransform>().localScale = Vector3.one;
            }
            return;
        }
    }
}
