/*
 * One badge in the achievement dialog. setup stores the tab, threshold and index and writes the
 * short-formatted threshold into both the lit and the gray text; checkIsGet shows exactly one of
 * the two. A click is passed back through onBtnClick, which the dialog assigns.
 */
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class AchievementItem : MonoBehaviour
{
    public Text text;
    public Text grayText;
    public Image image;

    public AchievementDialog.AchievementType type;
    public long goalNumber;
    public int idx;

    public delegate void OnBtnClick(AchievementItem item);
    public OnBtnClick onBtnClick;
    // Use this for initialization
    void Start ()
    {
    }
	
	public void setup(AchievementDialog.AchievementType type, long goalNumber, int idx){
        this.type = type;
        this.goalNumber = goalNumber;
        this.idx = idx;
        text.text = ZBTexasPokeGame.getShotStrForChips(goalNumber);
        grayText.text = ZBTexasPokeGame.getShotStrForChips(goalNumber);
    }

    public void checkIsGet(bool isGet){
        if (isGet) {
            text.gameObject.SetActive(true);
            grayText.gameObject.SetActive(false);
        }else{
            text.gameObject.SetActive(false);
            grayText.gameObject.SetActive(true);
        }
    }

    public void onClick(){
        if (onBtnClick != null) {
            onBtnClick(this);
        }
    }
}
