/*
 * Lazily attaches one BonusFamily component to the MonoSingletionRoot scene object on first
 * access, with three wild-mode free-spin behaviours.
 */
using UnityEngine;

public class BonusFamily : BonusHandler {
       
    static BonusFamily mInstance;
   
	public static BonusFamily Instance
    {
        get {

            if (mInstance == null)
            {
                GameObject singletion = GameObject.Find("MonoSingletionRoot");
				mInstance = singletion.AddComponent<BonusFamily>();
                // The true flag turns on wild mode, so each level (5, 7 or 10 spins) hooks
                // SetAllWild onto the machine's wild check.
                mInstance.BehaviourList.Add(new SpinBehaviour(5,true));
                mInstance.BehaviourList.Add(new SpinBehaviour(7,true));
                mInstance.BehaviourList.Add(new SpinBehaviour(10,true));
            }
            return mInstance;
        }
    }
}
