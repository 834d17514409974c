// Stand-in for NGUI's EventDelegate: a callback kept in a button's or input's list, run by Execute.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    // Adds the callback unless the list already holds it (as NGUI does).
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate del in list)
            if (del.mCallback == callback) return del;
        EventDelegate ed = new EventDelegate(callback);
        list.Add(ed);
        return ed;
    }

    // Runs every delegate of the list; a callback may add to the list while it runs.
    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null) list[i].Execute();
    }
}
