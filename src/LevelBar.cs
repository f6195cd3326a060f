/*
 * Shows a level as "Lv." plus its whole part and tweens a mask over one second to the fraction's
 * share of the bar width, so 3.25 gives Lv.3 and a quarter-width mask.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelBar : MonoBehaviour {
	public RectTransform mask;
	public RectTransform levelbar;
	public Text levelText;
	
	private float decimalValue=0;
	private int numberValue=0;
	
	public void setValue(float value){
		numberValue=Mathf.FloorToInt(value);
		decimalValue=Mathf.Max(0,Mathf.Min(1,value-numberValue));
		updateMaskSize();

		if(levelText){
			levelText.text="Lv."+numberValue;
		}
	}

	private void updateMaskSize(){
		if(mask){
			Vector2 newSize=new Vector2(levelbar.sizeDelta.x*decimalValue,levelbar.sizeDelta.y);
            mask.DOSizeDelta(newSize, 1);
        }
	}

}
