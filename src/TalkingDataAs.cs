using UnityEngine;

/// <summary>
/// The game's analytics calls. The TalkingData service is not available here, so events are only
/// logged.
/// </summary>
public static class TalkingDataAs
{
    public static void EventLabel(string eventId, string label)
    {
        Debug.Log("TalkingData event " + eventId + " : " + label);
    }

    public static void SessionDestroy()
    {
        Debug.Log("TalkingData session end");
    }
}
