/*
 * Maps each play type to the bonus observer for its slot; the mapping is not in numeric order,
 * e.g. PlayType.One gets the slot04 observer and Five gets slot02.
 */
using UnityEngine;

public class SlotObserverFactory : MonoBehaviour {



    public static BonusObserver CreateObserver(SlotType.PlayType type)
    {
        BonusObserver ob = null;

        switch (type)
        {

            // Full mapping: One to slot04, Two to slot05, Three to slot01, Four to slot06, Five to
            // slot02, Six to slot03.
            case SlotType.PlayType.One:
                ob = new L4BonusObserver();
                break;
            case SlotType.PlayType.Two:
                ob = new L5BonusObserver();
                break;
            case SlotType.PlayType.Three:
                ob = new L1BonusObserver();
                break;
            case SlotType.PlayType.Four:
                ob = new L6BonusObserver();
                break;
            case SlotType.PlayType.Five:
                ob = new L2BonusObserver();
                break;
            case SlotType.PlayType.Six:
                ob = new L3BonusObserver();
                break;
            // Any other play type leaves ob null, so callers get null back.
            default:
                break;
        }

        return ob;
    }
}
