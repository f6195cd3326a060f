using System.Collections.Generic;

/// <summary>
/// The slot's paylines and pays. Each payline holds one row index (0 top, 1 middle, 2 bottom) per
/// reel. Pays are per icon, indexed by how many icons in a row from the first reel the line
/// shows (0 to 5), and multiply the bet per line.
/// </summary>
public class SlotPayTable {

	public static int[][] payRules = new int[][] {
		new int[] { 1, 1, 1, 1, 1 },
		new int[] { 0, 0, 0, 0, 0 },
		new int[] { 2, 2, 2, 2, 2 },
		new int[] { 0, 1, 2, 1, 0 },
		new int[] { 2, 1, 0, 1, 2 },
		new int[] { 0, 0, 1, 2, 2 },
		new int[] { 2, 2, 1, 0, 0 },
		new int[] { 1, 0, 0, 0, 1 },
		new int[] { 1, 2, 2, 2, 1 },
		new int[] { 0, 1, 1, 1, 0 },
		new int[] { 2, 1, 1, 1, 2 },
		new int[] { 1, 0, 1, 2, 1 },
		new int[] { 1, 2, 1, 0, 1 },
		new int[] { 0, 1, 0, 1, 0 },
		new int[] { 2, 1, 2, 1, 2 },
		new int[] { 1, 1, 0, 1, 1 },
		new int[] { 1, 1, 2, 1, 1 },
		new int[] { 0, 2, 0, 2, 0 },
		new int[] { 2, 0, 2, 0, 2 },
		new int[] { 0, 2, 2, 2, 0 }
	};

	/// <summary>
	/// Pays by icon index, in the scene's icon order: eight icons from lowest to highest, then the
	/// wild (8) and the bonus (9). A line that starts with a wild or a bonus pays nothing; the bonus
	/// pays through its feature instead.
	/// </summary>
	private static int[][] iconPays = new int[][] {
		new int[] { 0, 0, 0, 8, 25, 80 },
		new int[] { 0, 0, 0, 8, 25, 90 },
		new int[] { 0, 0, 0, 10, 30, 100 },
		new int[] { 0, 0, 0, 12, 40, 120 },
		new int[] { 0, 0, 0, 15, 50, 150 },
		new int[] { 0, 0, 0, 20, 60, 200 },
		new int[] { 0, 0, 4, 25, 100, 300 },
		new int[] { 0, 0, 5, 40, 150, 1000 },
		new int[] { 0, 0, 0, 0, 0, 0 },
		new int[] { 0, 0, 0, 0, 0, 0 }
	};

	private static Dictionary<string, int[]> scoreTable = new Dictionary<string, int[]>();

	/// <summary>
	/// Pays keyed by icon name, which is also the sprite name the reels show. Built on first use
	/// from the icon names of the scene SceneInfoManager last fetched.
	/// </summary>
	public static Dictionary<string, int[]> iconScore {
		get {
			if (scoreTable.Count == 0) {
				List<string> icons = SceneInfoManager.Instance.iconList;
				for (int i = 0; i < icons.Count && i < iconPays.Length; i++) {
					scoreTable [icons [i]] = iconPays [i];
				}
			}
			return scoreTable;
		}
	}

	/// <summary>
	/// Forgets the name-keyed pays when the slot closes, so the next slot builds them from its own
	/// icons.
	/// </summary>
	public static void CleanTable() {
		scoreTable.Clear ();
	}
}
