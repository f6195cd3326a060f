namespace ZBTexasPoker
{
    /// <summary>
    /// A seat's state in the current hand. Watching is the default, set again by reset.
    /// </summary>
    public enum PlayerStatus
    {
        Watching,
        WaitForDeal,
        WaitForAction,
        InAction,
        Fold,
        WinGame,
        LoseGame
    }
}
