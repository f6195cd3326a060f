using UnityEngine;

/// <summary>
/// Default observer for machines with no bonus rule; subclasses override the hooks they need.
/// </summary>
public class BonusObserver {

    /// <summary>
    /// observer's owner slot ID.
    /// </summary>
    public string slotID;

    /// <summary>
    /// Bonus level on current session
    /// </summary>
    public int BonusLevl;

    /// <summary>
    /// To check if results have existing bonus, both the obtained coin amount and get bonus is default.
    /// </summary>
    /// <param name="results">Results.</param>
    /// <param name="checkToAddBonus">IF set to <c>true</c> check to add bonus then.</param>
    public virtual bool CheckIfHaveBonus(string[,] result,bool checkToAddBonus=false)
    {
        return false;
    }

    /// <summary>
    /// Processs the bonus. Default is nothing to be done
    /// </summary>
    public virtual void ProcessBonus()
    {

    }

    /// <summary>
    /// Start bonus. Default is nothing to be done
    /// </summary>
    public virtual void StartBonus()
    {
        
    }

    public virtual void SaveData()
    {
        
    }

    public virtual void RestoreData()
    {
        
    }
}
