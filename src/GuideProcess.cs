/// <summary>
/// The tutorial's steps in the order they are passed; callers compare them with &lt; and &gt;=.
/// </summary>
public enum GuideProcess
{
    GuideProcessNone = 0,
    GuideProcessPlayNow,
    GuideProcessMenuClick,
    GuideProcessHandClick,
    GuideProcessShowInstruction,
    GuideProcessShowCards,
    GuideProcessDealerTip
}
