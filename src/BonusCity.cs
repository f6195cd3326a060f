/*
 * Lazily attaches one BonusCity component to the scene object named MonoSingletionRoot, with a
 * single ShowUIBehaviour that opens the prefab/game/bonus2UI panel at bonus level 0.
 */
using UnityEngine;

public class BonusCity : BonusHandler {


    static BonusCity mInstance;
   
	public static BonusCity Instance
    {
        get {

            if (mInstance == null)
            {
                GameObject singletion = GameObject.Find("MonoSingletionRoot");
				mInstance = singletion.AddComponent<BonusCity>();

                mInstance.BehaviourList.Add(new ShowUIBehaviour("prefab/game/bonus2UI"));


            }
            return mInstance;
        }
    }
}
