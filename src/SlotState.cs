/*
 * Keeps the slot game's current phase in a singleton component and raises events on some phase
 * changes: assigning Settle invokes the OnSateAddEX subscribers, and assigning Normal runs the
 * one-shot OnStateEnterNormal subscribers. getInstance creates the component on first use and sets
 * Normal before anyone can subscribe, so that first assignment fires nothing.
 */
using UnityEngine;

public class SlotState : MonoBehaviour {

    private static SlotState mInsta = null;
    public enum gameState : int
    {
        Normal = 0,
        Spinning = 1,
        AfterSpin = 2,
        Settle = 3,
        Bonus = 4,
        AutoSpin = 5,
        LevelUpDuringBonus = 6,
        StopAutoSpin = 7,
        ADDEXAfterBonus = 8
    };

    gameState state;
    public delegate void StateDelegate();
    public event StateDelegate OnSateAddEX;
    public event StateDelegate OnStateEnterNormal;
    static StateDelegate ph;

    public static SlotState getInstance()
    {
        if(mInsta == null)
        {
            GameObject MonoRoot = GameObject.Find("MonoSingletionRoot");
            mInsta = MonoRoot.AddComponent<SlotState>();
            mInsta.State = gameState.Normal;
        }

        return mInsta;
    }

    public gameState State
    {
        get
        {
            return state;
        }
        // Events fire on every assignment, even when the value is unchanged, so a second Normal in
        // a row finds the one-shot list already empty.
        set
        {
            state = value;

            switch (state)
            {
                case gameState.Settle:
                    if (OnSateAddEX != null)
                        OnSateAddEX();
                    break;
                // OnStateEnterNormal is one-shot: the list is cleared before its handlers run, so
                // each waiter must re-subscribe, and may do so from its handler.
                case gameState.Normal:
                    if(OnStateEnterNormal != null) {
                        StateDelegate handlers = OnStateEnterNormal;
                        OnStateEnterNormal = null;
                        handlers();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// After destruction OnSateAddEX holds one empty handler, which drops earlier subscribers but
    /// leaves the event non-null.
    /// </summary>
    void OnDestroy()
    {
        OnSateAddEX = delegate
        {

        };
    }

    public void ClearEvent() {
        OnSateAddEX = null;
        OnStateEnterNormal = null;
    }

    public void ClearNormalEnterEvent() {
        OnStateEnterNormal = null;
    }


}
