// Stand-in for the TORVONO plugin's FlurryAnalytics (Flurry analytics service): LogEvent prints the event
// with Debug.Log and sends nothing anywhere.
using UnityEngine;

namespace TORVONO
{
    public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
    {
        public void LogEvent(string eventName)
        {
            Debug.Log("FlurryAnalytics.LogEvent " + eventName);
        }
    }
}
