// Stand-in for the EventTriggerListener helper script (a pointer-event listener put on a GameObject): Get
// returns the listener on the object, adding one if missing; Click() is the pointer click the host sends,
// and calls onClick with the object.
using UnityEngine;

public class EventTriggerListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void Click()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}
