// Stand-in for the TextureScaler helper script: scaled() returns a new texture of the given size, resampled
// from the source texture's pixels (bilinear; Point filtering takes the nearest pixel).
using UnityEngine;

public class TextureScaler
{
    public static Texture2D scaled(Texture2D src, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Color[] source = src.GetPixels();
        int sw = src.width;
        int sh = src.height;
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                float u = (x + 0.5f) * sw / width - 0.5f;
                float v = (y + 0.5f) * sh / height - 0.5f;
                pixels[y * width + x] = mode == FilterMode.Point
                    ? Pixel(source, sw, sh, Mathf.RoundToInt(u), Mathf.RoundToInt(v))
                    : Sample(source, sw, sh, u, v);
            }
        }
        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    static Color Pixel(Color[] source, int sw, int sh, int x, int y)
    {
        x = Mathf.Clamp(x, 0, sw - 1);
        y = Mathf.Clamp(y, 0, sh - 1);
        return source[y * sw + x];
    }

    static Color Sample(Color[] source, int sw, int sh, float u, float v)
    {
        int x0 = Mathf.FloorToInt(u);
        int y0 = Mathf.FloorToInt(v);
        float fx = u - x0;
        float fy = v - y0;
        Color bottom = Color.Lerp(Pixel(source, sw, sh, x0, y0), Pixel(source, sw, sh, x0 + 1, y0), fx);
        Color top = Color.Lerp(Pixel(source, sw, sh, x0, y0 + 1), Pixel(source, sw, sh, x0 + 1, y0 + 1), fx);
        return Color.Lerp(bottom, top, fy);
    }
}
