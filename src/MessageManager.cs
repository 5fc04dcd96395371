/*
 * Callbacks are kept per message id in one static table that every caller shares. Registering the
 * same callback twice adds it twice, and unregistering removes only one occurrence, or nothing
 * when it is absent.
 */
using System.Collections.Generic;

/// <summary>
/// Message bus: Broadcast calls every callback registered for the message, with the given parameters.
/// </summary>
public static class MessageManager
{
    public delegate void MessageCallback(object[] ao_Params);

    private static readonly Dictionary<MessageIDs, List<MessageCallback>> s_Callbacks = new Dictionary<MessageIDs, List<MessageCallback>>();

    public static void RegisterCallback(MessageIDs i_ID, MessageCallback i_Callback)
    {
        List<MessageCallback> list;
        if (!s_Callbacks.TryGetValue(i_ID, out list))
        {
            list = new List<MessageCallback>();
            s_Callbacks[i_ID] = list;
        }
        list.Add(i_Callback);
    }

    public static void UnregisterCallback(MessageIDs i_ID, MessageCallback i_Callback)
    {
        List<MessageCallback> list;
        if (s_Callbacks.TryGetValue(i_ID, out list))
        {
            list.Remove(i_Callback);
        }
    }

    public static void Broadcast(MessageIDs i_ID, params object[] i_Params)
    {
        List<MessageCallback> list;
        if (s_Callbacks.TryGetValue(i_ID, out list))
        {
            // Looping over a copy lets a callback register or unregister during the broadcast;
            // callbacks added then run only from the next broadcast.
            foreach (MessageCallback callback in list.ToArray())
            {
                callback(i_Params);
            }
        }
    }
}
