/*
 * Runs delayed actions on a game clock that Update advances by Time.deltaTime. Each due entry is
 * removed before it runs and the index steps back, so an entry added by an action is still checked
 * in the same pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Manager<GameManager>
{
    private float now = 0.0f;
    private List<KeyValuePair<float, Action>> waitList = new List<KeyValuePair<float, Action>>();

    /// <summary>
    /// Runs action after seconds of game time; an action may schedule more.
    /// </summary>
    public void WaitFor(float seconds, Action action)
    {
        waitList.Add(new KeyValuePair<float, Action>(now + seconds, action));
    }

    void Update()
    {
        now += Time.deltaTime;
        for (int i = 0; i < waitList.Count; i++)
        {
            if (waitList[i].Key <= now)
            {
                Action action = waitList[i].Value;
                waitList.RemoveAt(i--);
                action();
            }
        }
    }
}
