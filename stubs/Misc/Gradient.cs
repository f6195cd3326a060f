// Stand-in for the UnityEngine.UI.Gradient UI effect (a gradient-tint mesh effect component): no rendering
// here, the component is only switched on and off by the game.
namespace UnityEngine.UI
{
    public class Gradient : MonoBehaviour
    {
    }
}
