/*
 * Replays the home scene animation whenever this layer is re-enabled after being disabled,
 * skipping the first enable.
 */
using UnityEngine;
using ZBTexasPoker;

public class HomeBaseLayer : MonoBehaviour {

    public HomePageUIManager homeManager;

    private bool show;

    void OnEnable () {
        if (!show) {
            return;
        }
        show = false;
        homeManager.showSceneAnimation();
    }

    void OnDisable () {
        show = true;
    }



}
