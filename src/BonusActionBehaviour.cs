using UnityEngine;

/// <summary>
/// Bonus action behaviour class the strategy pattern for bonus feature developing.
/// </summary>
public class BonusActionBehaviour {
    
    public delegate void BonusActionBehaviourDelegate();
    public event BonusActionBehaviourDelegate OnStartBonus;
    public event BonusActionBehaviourDelegate OnFinishBonus;

    /// <summary>
    /// Starts the bonus.
    /// </summary>
    public virtual void StartBonus() {

        // Null check avoids a NullReferenceException when nothing has subscribed.
        if(OnStartBonus!=null)
        {
            OnStartBonus();
        }
    }

    /// <summary>
    /// Finishs the bonus.
    /// </summary>
    public virtual void FinishBonus() {

        if(OnFinishBonus!=null)
        {
            OnFinishBonus();
        }
    }


    /// <summary>
    /// Raises OnFinishBonus without running any FinishBonus override, so subclasses can notify
    /// listeners after their own cleanup.
    /// </summary>
    public void FinishBonusEvent()
    {
        if(OnFinishBonus!=null)
        {
            OnFinishBonus();
        }
    }

    public virtual void OnDestroy()
    { 
    }
}
