/*
 * Stores the selected PlayType in a singleton component that getInstance creates on the scene
 * object named MonoSingletionRoot; the type property's setter saves the value before branching on
 * it.
 */
using UnityEngine;

public class SlotType : MonoBehaviour {

    public enum PlayType
    {
        /// <summary>
        /// Values are implicit: One is 0 through Six at 5, and Simple is 6.
        /// </summary>
        One=0,Two,Three,Four,Five,Six,Simple,
    };

    private PlayType _type;
    private static SlotType mInsta = null;

    public static SlotType getInstance()
    {
        // No type is assigned on creation, so _type starts at One, the enum's zero value.
        if(mInsta == null)
        {
            GameObject MonoRoot = GameObject.Find("MonoSingletionRoot");
            mInsta = MonoRoot.AddComponent<SlotType>();
        }

        return mInsta;
    }

    public PlayType type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;

            switch (_type)
            {
                case PlayType.One:
                    {

                    }
                    break;
                case PlayType.Two:
                    {

                    }
                    break;
                case PlayType.Three:
                    {

                    }
                    break;
                case PlayType.Four:
                    {

                    }
                    break;
                case PlayType.Five:
                    {

                    }
                    break;
                case PlayType.Six:
                    {

                    }
                    break;
                default:
                    break;
            }
        }
    }


}
