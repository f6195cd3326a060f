/*
 * Animates a reward popup: on enable the gift image and confirm button grow in from zero and a
 * halo spins without end. Close works only once the gift has grown and DisplayTime more seconds
 * have passed; 2.5 seconds after that the popup destroys itself anyway. Either amount property
 * shows its value in NumberText with a plus sign.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class RewardAnimationController : MonoBehaviour {
    public float DisplayTime;
    public Transform GiftImage;
    public Transform ConfirmBtn;
    bool TouchFlag;
    public Text NumberText;
    public int getNumber;
    public string getChipsNumber;
    public Image halo;
    public int GetNumber
    {
        get
        {
            return getNumber;
        }
        set
        {
            getNumber = value;
            NumberText.text = string.Format("+{0}", value);
        }
    }
    public string GetChipsNumber
    {
        get
        {
            return getChipsNumber;
        }
        set
        {
            getChipsNumber = value;
            NumberText.text = string.Format("+{0}", value);
        }
    }
    private void OnEnable()
    {
        TouchFlag = false;
        ShowGiftAndBtn();
    }
    private void OnDisable()
    {
        // The halo's endless rotation ends with the panel; OnEnable starts it again.
        halo.transform.DOKill();
    }
    public void Close()
    {
        if (TouchFlag == false)
        {
            return;
        }
        Destroy(this.gameObject);
    }
    void ShowGiftAndBtn()
    {
        // From makes zero the start scale, so each part grows back to its scene scale; the button
        // starts 0.05 seconds after the gift.
        GiftImage.DOScale(Vector3.zero, 0.3f).From().SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(()=> {
            StartCoroutine(DelayChangeFlag());
        });
        ConfirmBtn.DOScale(Vector3.zero, 0.3f).From().SetDelay(0.35f).SetEase(Ease.OutBack);
        // Incremental loops keep adding -360, so the spin never snaps back.
        halo.transform.DORotate(new Vector3(0,0,-360), 5, RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental).SetEase(Ease.Linear);
    }
    IEnumerator DelayChangeFlag()
    {
        yield return new WaitForSeconds(DisplayTime);
        TouchFlag = true;
        yield return new WaitForSeconds(2.5f);
        Destroy(this.gameObject);
    }
}
