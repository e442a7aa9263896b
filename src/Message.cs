using System;
using System.Collections.Generic;

/// <summary>
/// Named messages on the Main channel: Broadcast delivers at once; Post queues one that UpdateAll
/// delivers on the next frame.
/// </summary>
public class Message
{
    public static Message Main = new Message();

    private Dictionary<string, List<Action<object>>> listenerDict = new Dictionary<string, List<Action<object>>>();
    private List<KeyValuePair<string, object>> queue = new List<KeyValuePair<string, object>>();

    public void AddListener(string name, Action<object> action)
    {
        if (!listenerDict.ContainsKey(name))
        {
            listenerDict.Add(name, new List<Action<object>>());
        }
        listenerDict[name].Add(action);
    }

    public static void Broadcast(string name, object parm = null)
    {
        List<Action<object>> list = Main.listenerDict.TryGet(name);
        if (list == null)
        {
            return;
        }
        // A copy, so a listener may add listeners while the message is delivered.
        foreach (Action<object> action in list.ToArray())
        {
            action(parm);
        }
    }

    public static void Post(string name, object parm = null)
    {
        Main.queue.Add(new KeyValuePair<string, object>(name, parm));
    }

    public static void UpdateAll()
    {
        List<KeyValuePair<string, object>> list = Main.queue;
        Main.queue = new List<KeyValuePair<string, object>>();
        foreach (KeyValuePair<string, object> item in list)
        {
            Broadcast(item.Key, item.Value);
        }
    }
}
