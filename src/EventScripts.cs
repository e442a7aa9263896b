/*
 * Holds a function name and its parameters as strings. Initialization returns a new instance
 * filled by SetBasicData rather than filling the one it is called on, and SetBasicData expects the
 * Object[] to really be a string[].
 */
using System;
using System.Collections.Generic;

public class EventScripts : IEventScripts
{
    public string functionName;
    public List<string> parameter;

    public virtual void SetBasicData(string func, Object[] parameter)
    {
        functionName = func;
        this.parameter = new List<string>(parameter as string[]);
    }

    public EventScripts Initialization(string func, Object[] parameter)
    {
        EventScripts es = new EventScripts();
        es.SetBasicData(func, parameter);
        return es;
    }
}
