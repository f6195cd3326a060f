using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the slot scene's "GameSetting". Each reel builds itemsPerLine tiles from iconPrefab,
/// of which rows 2 to 4 are shown. The icon sprites, sharp and blurred, are loaded once per session
/// in the scene's icon order.
/// </summary>
public class Setting : MonoBehaviour {
    public int itemsPerLine = 7;
    public GameObject iconPrefab;

    public static List<Sprite> iconsSprites = new List<Sprite>();
    public static List<Sprite> blurIcons = new List<Sprite>();
}
