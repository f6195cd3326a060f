/*
 * Lazily attaches one BonusContry component to the MonoSingletionRoot scene object on first access
 * and fills its behaviour list with three free-spin behaviours.
 */
using UnityEngine;

public class BonusContry : BonusHandler {
      

    static BonusContry mInstance;
   
	public static BonusContry Instance
    {
        get {

            if (mInstance == null)
            {
                GameObject singletion = GameObject.Find("MonoSingletionRoot");
				mInstance = singletion.AddComponent<BonusContry>();
                // List order is the bonus level: BonusLV 0 selects 5 spins, 1 selects 7 and 2
                // selects 12.
                mInstance.BehaviourList.Add(new SpinBehaviour(5));
                mInstance.BehaviourList.Add(new SpinBehaviour(7));
                mInstance.BehaviourList.Add(new SpinBehaviour(12));
            }
            return mInstance;
        }
    }
}
