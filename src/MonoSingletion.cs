using UnityEngine;

/// <summary>
/// Base of the game's singletons that live for the whole session. The instance is taken from, or
/// added on first use to, the scene object named MonoSingletionRoot, which must exist by then; that
/// object is kept across scene loads, so the instance is not destroyed when the scene changes.
/// </summary>
public class MonoSingletion<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T mInstance = null;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject root = GameObject.Find("MonoSingletionRoot");
                DontDestroyOnLoad(root);
                mInstance = root.GetComponent<T>();
                if (mInstance == null)
                {
                    mInstance = root.AddComponent<T>();
                }
            }
            return mInstance;
        }
    }
}
