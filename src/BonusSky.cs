/*
 * Lazily attaches one BonusSky component to the MonoSingletionRoot scene object and gives it three
 * free-spin behaviours.
 */
using UnityEngine;

/// <summary>
/// Bonus sky.
/// </summary>
public class BonusSky : BonusHandler {
      

    static BonusSky mInstance;
   
	public static BonusSky Instance
    {
        get {

            if (mInstance == null)
            {
                GameObject singletion = GameObject.Find("MonoSingletionRoot");
			mInstance = singletion.AddComponent<BonusSky>();
			// Index is the bonus level: level 0 is 5 spins, 1 is 8, 2 is 10.
			mInstance.BehaviourList.Add(new SpinBehaviour(5));
			mInstance.BehaviourList.Add(new SpinBehaviour(8));
			mInstance.BehaviourList.Add(new SpinBehaviour(10));
		}
		return mInstance;
	    }
    }
}
