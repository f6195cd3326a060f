/*
 * Lazily attaches one BonusOcean component to the MonoSingletionRoot scene object on first access
 * and gives it three free-spin behaviours.
 */
using UnityEngine;

public class BonusOcean : BonusHandler {
      

    static BonusOcean mInstance;
   
    public static BonusOcean Instance
    {
        get {

            if (mInstance == null)
            {
                GameObject singletion = GameObject.Find("MonoSingletionRoot");
				mInstance = singletion.AddComponent<BonusOcean>();
                // Index is the bonus level: BonusLV 0 gives 10 spins, 1 gives 15 and 2 gives 20.
                mInstance.BehaviourList.Add(new SpinBehaviour(10));
                mInstance.BehaviourList.Add(new SpinBehaviour(15));
                mInstance.BehaviourList.Add(new SpinBehaviour(20));
            }
            return mInstance;
        }
    }
}
