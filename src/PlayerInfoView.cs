/*
 * Shows the level, time left and score from Main-channel messages, and runs the level countdown.
 * Start registers the listeners, and Update ticks the timer only while counting is on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level, time left and score. "UpdateLevel" {start, level, seconds} starts the countdown, which
/// broadcasts "LevelTimeOut" once when it reaches 0; "GameOver" stops it.
/// </summary>
public class PlayerInfoView : MonoBehaviour
{
    public Text level;
    public Text time;
    public Text score;

    private bool isCounting = false;
    private float timer = 0.0f;

    void Start()
    {
        Message.Main.AddListener("UpdateLevel", (object parm) =>
        {
            // parm must be an object[] of bool, level and float; an int at index 2 fails to unbox.
            object[] array = (object[])parm;
            isCounting = (bool)array[0];
            level.text = "第" + array[1] + "关";
            timer = (float)array[2];
        });

        Message.Main.AddListener("UpdateScore", (object parm) =>
        {
            score.text = "分数:" + Global.Instance.gameData.score;
        });

        Message.Main.AddListener("GameOver", (object parm) =>
        {
            isCounting = false;
            time.text = "游戏结束";
        });
    }

    void Update()
    {
        if (!isCounting)
        {
            return;
        }
        timer -= Time.deltaTime;
        // Rounds up, so 2.3 seconds left shows 3; Max keeps a last-frame overshoot below zero from
        // showing.
        time.text = "时间:" + System.Math.Ceiling(System.Math.Max(timer, 0));
        if (timer <= 0)
        {
            // Cleared before broadcasting, so the timeout is sent once.
            isCounting = false;
            Message.Broadcast("LevelTimeOut");
        }
    }
}
