/*
 * Declares the factory method that builds an EventScripts from a name and parameters.
 */
using System;

public interface IEventScripts
{
    EventScripts Initialization(string func, Object[] parameter);
}
