/*
 * Adjusts the canvas to the screen once at start. When the height-to-width ratio rounds to 0.75,
 * the scaler matches width. When an orthographic canvas camera shows more than 18.2 world units
 * across, the background is stretched and the reference height is raised.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CameraAdjuster : MonoBehaviour
{
    public Transform background;
    // Start is called before the first frame update

    void Start()
    {
        float cameraRatio = Screen.height / (float)Screen.width;
        // Rounding to two places lets ratios such as 0.749 count as 0.75, so 1024x768 selects
        // matchWidthOrHeight 0.
        cameraRatio = (float)Math.Round(cameraRatio, 2);
        if (cameraRatio == 0.75f)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }

        var cam = GetComponent<Canvas>().worldCamera;
        if (cam != null && cam.orthographic)
        {
            // Visible width is 2 × orthographicSize × aspect; for example, size 5 at 1920x1080
            // gives 17.78, so nothing changes.
            float screenWidth = cam.orthographicSize * 2 * Screen.width / Screen.height;
            if (screenWidth > 18.2f)
            {
                if (background != null)
                {
                    background.localScale = new Vector3(screenWidth / 18.2f, 1, 1);
                }
                // For example, a ratio of 0.46 gives a reference height of about 752.
                GetComponent<CanvasScaler>().referenceResolution = new Vector2(1280, 1635f * cameraRatio);
            }
        }
    }
}
