/// <summary>
/// Which leaderboard a list shows: weekly wins or weekly chips.
/// </summary>
public enum RankingType
{
    RankingTypeWorldWeekly,
    RankingTypeWorldWeeklyChips
}
