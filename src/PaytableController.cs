using UnityEngine;
using UnityEngine.UI;
/*
 * 支付表的控制哦
 */
public class PaytableController : MonoBehaviour {

	public Image image;				//paytable 軸的物件
	/*
	 *打開PayTable的介面
	 * pt:paytable的gameObject
	 */
	public void openPaytable(GameObject pt){
		//如果非游戏待机状态则不能做动作
		if (SlotState.getInstance().State != SlotState.gameState.Normal){
			return;
		}
		//gameObject的activeSelf
		pt.SetActive (!pt.activeSelf);
		//true :Transform to the last sibling.
		if(pt.activeSelf == true){
			// An opened paytable moves to the end of its siblings so it draws on top; a closed one
			// moves to the front.
			pt.transform.SetAsLastSibling ();
		}else{  
			//fasle :Transform to the first sibling.
			pt.transform.SetAsFirstSibling ();
		}

	}

	private void setTableImage(){
		//如果非游戏待机状态则不能做动作
		if (SlotState.getInstance().State != SlotState.gameState.Normal){
			return;
		}
		// Sprite name is p plus sceneType, e.g. sceneType 2 loads p2.
		image.sprite = Resources.Load<Sprite>("游戏界面/paytable/p"+UISwitchManager.sceneType);
	}
}
