using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names of the current slot's bonus and wild icons, and the level of the bonus last hit. The
/// instance is added on first use to MonoSingletionRoot, which must exist by then.
/// </summary>
public class BonusManager : MonoBehaviour {

	public static string BonusImgName;
	public static string WildImgName;

	/// <summary>
	/// Set by the bonus observers: 0 for three bonus icons, 1 for four, 2 for five or more.
	/// </summary>
	public static int BonusLevl;

	private static BonusManager mInstance = null;

	public static BonusManager getInstance() {
		if (mInstance == null) {
			GameObject root = GameObject.Find ("MonoSingletionRoot");
			mInstance = root.AddComponent<BonusManager> ();
		}
		return mInstance;
	}

	/// <summary>
	/// Whether a prepared result, as icon indices by row and reel, shows three or more bonus icons
	/// anywhere. Icon indices are mapped to names through the scene's icon list.
	/// </summary>
	public bool CheckPreviousResultHaveBonus(int[,] result) {
		List<string> icons = SceneInfoManager.Instance.iconList;
		int bonusCount = 0;
		foreach (int idx in result) {
			if (string.Equals (icons [idx], BonusImgName)) {
				bonusCount++;
			}
		}
		return bonusCount >= 3;
	}
}
