/*
 * Fades a full-screen RawImage from its starting color to clear as the scene begins, then disables
 * it. EndScene re-enables it and steps it toward black.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneFadeInOut : MonoBehaviour
{

    private RawImage rawImage;
    public float fadeSpeed = 1.5f;
    bool sceneStarting = true;


    void Start()
    {
        rawImage =GetComponent<RawImage>();
    }

    void Update()
    {
        if (sceneStarting)
        {
            StartScene();
        }
    }
    void FadeToClear()
    {
        // Lerp by fadeSpeed * deltaTime moves a fraction of the remaining distance each frame, so
        // the fade slows and never quite reaches clear.
        rawImage.color = Color.Lerp(rawImage.color, Color.clear, fadeSpeed * Time.deltaTime);
    }
    void FadeToBlack()
    {
        rawImage.color = Color.Lerp(rawImage.color, Color.black, fadeSpeed * Time.deltaTime);
    }
    void StartScene()
    {
        FadeToClear();
        // This cutoff ends the fade by snapping to fully clear.
        if (rawImage.color.a <= 0.05f)
        {
            rawImage.color = Color.clear;
            rawImage.enabled = false;
            sceneStarting = false;
        }
    }
    public void EndScene()
    {
        rawImage.enabled = true;
        // Each call moves one step, so a full fade to black needs a call every frame.
        FadeToBlack();
    }
}
