using UnityEngine;

/// <summary>
/// Stops game time while a popup is open and starts it again when the popup closes. The popups'
/// own tweens run on unscaled time, so they still play.
/// </summary>
public class TimeController : MonoSingletion<TimeController>
{
    public void changeTimeScale()
    {
        Time.timeScale = 0;
    }

    public void resumeGame()
    {
        Time.timeScale = 1;
    }
}
