// Stand-in for the TORVONO analytics plugin's SingletonCrossSceneAutoCreate<T>: a component singleton made on
// first use on a new GameObject named after T, kept across scene loads.
using UnityEngine;

namespace TORVONO
{
    public class SingletonCrossSceneAutoCreate<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
