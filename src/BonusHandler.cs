using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

/// <summary>
/// Base for per-machine bonus singletons; each subclass fills BehaviourList once, and BonusLV
/// chooses which entry runs.
/// </summary>
public class BonusHandler : MonoBehaviour {

    public delegate void BonusHandleDelegate();

    /// <summary>
    /// What to do when bonus is triggered.
    /// </summary>
    public List<BonusActionBehaviour> BehaviourList = new List<BonusActionBehaviour>();

    /// <summary>
    /// Static, so every BonusHandler subclass shares this one reference.
    /// </summary>
    public static GameObject AttachedUI;


    /// <summary>
    /// Action behaviour to do, determin by setting BonusLV.
    /// </summary>
    public BonusActionBehaviour ActionBehaviour;

    /// <summary>
    /// To detact if current bonus proceadure is done.
    /// </summary>
    public bool isFinishBonus = true; 

    /// <summary>
    /// set target machine
    /// </summary>
    public slotMachine TargetMachine;

    /// <summary>
    /// BonusLV, used to correspond behaviour index.
    /// </summary>
    private int bonusLV;

    /// <summary>
    /// set BonusLV value.
    /// </summary>
    /// <value>The LV: behaviour index, correpond to index of BehaviourList. </value>
    public int BonusLV
    {
        get {
           
            return bonusLV;
        }
        // Value must be a valid index into BehaviourList, or the indexer throws
        // ArgumentOutOfRangeException before ActionBehaviour changes.
        set {
            bonusLV = value;
            ActionBehaviour = BehaviourList [value];
        }
    }

    private IEnumerator DelayAction(float dTime,System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }
}
