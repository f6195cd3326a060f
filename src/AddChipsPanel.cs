using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZBTexasPoker;

public class AddChipsPanel : MonoBehaviour
{
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void setChips(long chips)
    {
        // Shows the gain with a leading plus sign, formatted by the game's chip string helper.
        text.text = "+" + ZBTexasPokeGame.getTotalStrForChips(chips);
    }

    /// <summary>
    /// The text is set before the panel is parented; SetParent with false keeps the panel's local
    /// transform values, so the panel sits at its parent's origin.
    /// </summary>
    public static AddChipsPanel createAndAdd(AddChipsPanel prefab, Transform parent, long chips)
    {
        AddChipsPanel panel = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        panel.setChips(chips);
        panel.transform.SetParent(parent, false);
        return panel;
    }

    /// <summary>
    /// Destroys the panel two seconds after this coroutine is started.
    /// </summary>
    IEnumerator close()
    {
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
