/// <summary>
/// Reel strips of the slot, one per reel, as icon indices in the scene's icon order: 0 to 7 the
/// plain icons from lowest to highest, 8 the wild and 9 the bonus. Each reel shows three
/// consecutive entries of its strip.
/// </summary>
public class ReelImageController {

	/// <summary>
	/// Normal play. One bonus per strip; the first reel has no wild.
	/// </summary>
	public static int[][] ReelStrips = new int[][] {
		new int[] { 0, 1, 2, 0, 3, 1, 4, 0, 9, 2, 5, 1, 0, 3, 6, 2, 1, 7, 0, 4, 2, 5, 1, 3, 0, 5, 2, 1, 6, 3 },
		new int[] { 1, 0, 8, 2, 1, 3, 0, 4, 2, 1, 2, 5, 0, 3, 1, 6, 2, 0, 7, 1, 8, 3, 0, 2, 9, 4, 1, 5, 0, 2 },
		new int[] { 0, 2, 1, 8, 3, 0, 4, 1, 9, 2, 0, 5, 3, 1, 6, 0, 2, 8, 7, 1, 3, 0, 5, 4, 2, 1, 5, 0, 3, 6 },
		new int[] { 2, 0, 1, 3, 8, 0, 4, 2, 9, 1, 0, 5, 3, 2, 6, 1, 0, 7, 8, 2, 3, 4, 1, 4, 0, 2, 5, 1, 3, 0 },
		new int[] { 0, 1, 2, 3, 0, 8, 4, 1, 9, 2, 0, 5, 1, 3, 6, 0, 2, 7, 1, 4, 6, 0, 3, 2, 1, 5, 0, 6, 2, 3 }
	};

	/// <summary>
	/// Play during a bonus: no bonus icons, and more wilds.
	/// </summary>
	public static int[][] FreeReels = new int[][] {
		new int[] { 0, 1, 2, 0, 3, 1, 4, 0, 6, 2, 5, 1, 0, 3, 6, 2, 1, 7, 0, 4, 2, 5, 1, 3, 0, 5, 2, 1, 6, 3 },
		new int[] { 1, 0, 8, 2, 1, 3, 0, 4, 2, 1, 8, 5, 0, 3, 1, 6, 2, 0, 7, 1, 8, 3, 0, 2, 6, 4, 1, 5, 0, 2 },
		new int[] { 0, 2, 1, 8, 3, 0, 4, 1, 8, 2, 0, 5, 3, 1, 6, 0, 2, 8, 7, 1, 3, 0, 5, 4, 2, 1, 5, 0, 3, 6 },
		new int[] { 2, 0, 1, 3, 8, 0, 4, 2, 8, 1, 0, 5, 3, 2, 6, 1, 0, 7, 8, 2, 3, 4, 1, 4, 0, 2, 5, 1, 3, 0 },
		new int[] { 0, 1, 2, 3, 0, 8, 4, 1, 8, 2, 0, 5, 1, 3, 6, 0, 2, 7, 1, 4, 6, 0, 3, 2, 1, 5, 0, 6, 2, 3 }
	};

	/// <summary>
	/// Strips of high icons and wilds only, for the spins that are steered toward a big win.
	/// </summary>
	public static int[][] HuuugeWinReels = new int[][] {
		new int[] { 7, 6, 5, 7, 4, 6, 7, 5, 6, 7 },
		new int[] { 6, 8, 7, 5, 7, 6, 8, 4, 7, 6 },
		new int[] { 7, 6, 8, 5, 6, 7, 8, 6, 4, 7 },
		new int[] { 6, 7, 5, 8, 7, 6, 4, 7, 6, 5 },
		new int[] { 7, 5, 6, 4, 7, 6, 5, 7, 6, 4 }
	};
}
