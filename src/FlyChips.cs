/*
 * Shows a chip amount on a moving marker and tweens it with DOTween. setChips writes the short
 * chip string into the first child Text. Either movement method snaps the object to start, then
 * moves it to destination after the delay with an ease-out curve. The duration is either the
 * shared static SPEED (0.5 seconds) or the speed argument.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZBTexasPoker;

public class FlyChips : MonoBehaviour {
    private Vector3 startPos;
    private Vector3 destinationPos;
    private float startTime;
    private float delay;
    public static float SPEED = 0.5f;

    void Start(){
        startTime = -1f;
    }

    // 设置筹码数字
    public void setChips(long chips){
        Text chipsText = this.GetComponentInChildren<Text>();
        chipsText.text = ZBTexasPokeGame.getShotStrForChips(chips);
    }

    // 设置起点和终点
    public void setStartAndDestinationAndDelay(Vector3 start, Vector3 destination, float delay){
        transform.position = start;
        this.destinationPos = destination;
        transform.DOMove(this.destinationPos, SPEED).SetDelay(delay).SetEase(Ease.OutQuad);
    }

    public void setStartAndDestinationAndDelayAndSpeed(Vector3 start, Vector3 destination, float delay, float speed){
        transform.position = start;
        this.destinationPos = destination;
        transform.DOMove(this.destinationPos, speed).SetDelay(delay).SetEase(Ease.OutQuad);
    }

}
