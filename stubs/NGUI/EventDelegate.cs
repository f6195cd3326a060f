// Stand-in for NGUI's EventDelegate (Tasharen Entertainment): a callback held in a tween's onFinished list.
public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
            callback();
    }
}
