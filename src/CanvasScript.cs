using UnityEngine;

/// <summary>
/// Sits on the slot scene's "Canvas" and holds the reward popup that free coins are shown in.
/// </summary>
public class CanvasScript : MonoBehaviour {
    public GameObject RewardAnimateLayer;
    public RewardAnimationController RewardScript;
}
