/*
 * Lets the player pick a raise total between the minimum raise and the whole stack, which is chips
 * left plus this round's bet, using a slider, plus and minus buttons and pot or half-pot
 * shortcuts. Each time it is enabled it reloads these limits from the game singleton and resets to
 * the minimum. The slider is piecewise: its first 3/7 covers the first quarter of the range, the
 * next 2/7 the second quarter, and each of the last two sevenths one quarter. onSliderValueChanged
 * and caculateValue map between slider and chips along this split, and ActionBtnGroup reads the
 * result through getCurrChips.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ZBTexasPoker;

public class CallPanel : MonoBehaviour {
    public Slider callSlider;
    public GameObject allinFlag;
    public Text chipShow;
    public Button addBtn;
    public Button minusBtn;
    public Button pot;
    public Button halfpot; 

    //文本框
    public Text label1;
    public Text label2;
    public Text label3;

    /// <summary>
    /// Chip granularity, twice the small blind. Slider amounts round down to it, and the plus and
    /// minus buttons move by it.
    /// </summary>
    long step;
    long maxChips;
    long minChips;
    long curChips;

    long curPot;
    long curHalfPot;


    void OnEnable () {
        resetPanelValues();
    }

    void resetPanelValues()
    {
        allinFlag.SetActive(false);

        ZBTexasPokeGame game = ZBTexasPokeGame.getInstance();
        step = game.roomHolder.getSmallBlindBet() * 2;
        // Raise totals include chips already bet this round, so all-in is the stack plus the round
        // bet.
        maxChips = game.player.getActiveMoney() + game.player.getRoundBet();
        minChips = game.roomHolder.getMinRaise();
        curPot = game.roomHolder.calculateCurrPot();
        curHalfPot = game.roomHolder.calculateCurrHalfPot();
        curChips = minChips;
        callSlider.value = 0;
        // The labels mark the quarter points of the range, matching the slider breakpoints at 3/7,
        // 5/7 and 6/7. For example, a minimum of 200 and a maximum of 1000 give $400, $600 and
        // $800.
        label1.text = string.Format("${0}", ZBTexasPokeGame.getShotStrForChips((long)((maxChips - minChips) * 0.25f) + minChips)); 
        label2.text = string.Format("${0}", ZBTexasPokeGame.getShotStrForChips((long)((maxChips - minChips) * 0.5f) + minChips));
        label3.text = string.Format("${0}", ZBTexasPokeGame.getShotStrForChips((long)((maxChips - minChips) * 0.75f) + minChips));
        updateView();
        print("min Raise:" + minChips + " step:" + step + " pot:" + curPot);
    }

    void updateView()
    {
        chipShow.text = "$" + ZBTexasPokeGame.getShotStrForChips(curChips);
        if (curChips == maxChips) {
            allinFlag.SetActive(true);
            addBtn.interactable = false;
        } else {
            allinFlag.SetActive(false);
            addBtn.interactable = true;
        }

        if (curChips == minChips) {
            minusBtn.interactable = false;
        } else {
            minusBtn.interactable = true;
        }
    }

    public void onSliderValueChanged(float value)
    {
        long oriChips = curChips;
        if (value <= 0.428571429f) {
            // For example, with min 200, max 1000 and step 40, value 0.3 gives
            // 800*0.25*0.7+200+0.5 = 340.5. That is cut to 340 and then rounded down to 320 below.
            oriChips = (long)((maxChips - minChips) * 0.25f * (value * 7 / 3) + minChips + 0.5f);
        } else if (value > 0.428571429f && value <= 0.714285714f) {
            oriChips = (long)((maxChips - minChips) * 0.25f +(maxChips - minChips) * 0.25f * ((value - 0.428571429f) * 7 / 2) + minChips + 0.5f);
        } else if (value > 0.714285714f && value <= 0.857142857f) {
            oriChips = (long)((maxChips - minChips) * 0.5f +(maxChips - minChips) * 0.25f * ((value - 0.714285714f) * 7 / 1) + minChips + 0.5f);
        } else if (value > 0.857142857f) {
            oriChips = (long)((maxChips - minChips) * 0.75f +(maxChips - minChips) * 0.25f * ((value - 0.857142857f) * 7 / 1) + minChips + 0.5f);
        }
        // Rounds down to a whole step, but not below the minimum raise; the value is kept only if
        // it moved by at least one step, so tiny drags do not flicker the label.
        oriChips = Math.Max((oriChips / step) * step, minChips);

        bool updated = false;
        if (Math.Abs(oriChips - curChips) >= step) {
            curChips = oriChips;
            updated = true;
        }

        // Only the exact ends of the slider snap to the limits, because step rounding alone may
        // stop short of maxChips.
        if (value == 1 && curChips != maxChips) {
            curChips = maxChips;
            updated = true;
        } else if (value == 0 && curChips != minChips) {
            curChips = minChips;
            updated = true;
        }
        
        if (updated) {
            updateView();
        }
    }

    public void onAllIn()
    {
        callSlider.value = 1;
    }

    public void onHalfPot()
    {
        //初线边界问题
        curChips = curHalfPot;
        // The half pot is clamped to the limits; inside them it is used as is, not rounded to a
        // step.
        float rate=caculateValue(curChips);

        if (curHalfPot >= maxChips) {
            curChips = maxChips;
            rate = 1;
        } else if (curHalfPot < minChips) {
            curChips = minChips;
            rate = 0;
        }
        
        callSlider.value = rate;
        updateView();
    }

    public void onPot()
    {
        curChips = curPot;
        float rate = caculateValue(curChips);

        if (curPot >= maxChips) {
            curChips = maxChips;
            rate = 1;
        } else if (curPot < minChips) {
            curChips = minChips;
            rate = 0;
        }

        callSlider.value = rate;
        updateView();
    }

    public void onMoreChip()
    {
        // Past the top, this jumps to the all-in end instead of going beyond the stack.
        if (curChips + step > maxChips) {
            callSlider.value = 1;
        } else {
            curChips = curChips + step;
            float rate = caculateValue(curChips);
		    callSlider.value = rate;
            updateView();
            float chip= rate * (maxChips - minChips) + minChips ;
            long longchip = (long)chip;
            print(curChips + "::"  + chip + "::" + longchip + "::" + rate);
        }  
    }

    public void onLessChip()
    {
        if (curChips - step < minChips) {
            callSlider.value = 0;
        } else {
            curChips = curChips - step;
            float rate = caculateValue(curChips);
		    callSlider.value = rate;
            updateView();
        }  
    }

    float caculateValue(long curChips) {
        float sliderRate = 0;
        // baseChips is a quarter of the range, and each branch maps one quarter back to its share
        // of the slider. For example, with min 200 and max 1000, baseChips is 200, and 450 chips
        // give 3/7 + 50/200*2/7 = 0.5.
        long baseChips = (long)((maxChips - minChips) * 0.25f);
        if (curChips - minChips <= baseChips) {
            sliderRate = (curChips - minChips) / (float)baseChips * 3f/7f;
        } else if (curChips - minChips > baseChips && curChips - minChips <= baseChips * 2) {
            sliderRate = 3f / 7f + (curChips - minChips - baseChips) / (float)baseChips * 2f/7f;
        } else if (curChips - minChips > baseChips * 2 && curChips - minChips <= baseChips * 3) { 
            sliderRate = 5f / 7f + (curChips - minChips - baseChips * 2) / (float)baseChips * 1f / 7f;
        } else if (curChips - minChips > baseChips * 3) {
            sliderRate = 6/7f + (curChips - minChips - baseChips * 3) / (float)baseChips * 1f / 7f;
        }

        return sliderRate;
    }

    public long getCurrChips()
    {
        return curChips;
    }
}
