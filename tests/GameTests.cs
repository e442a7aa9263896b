/*
 * Drives the game's scene end to end through SceneHost. Each test clicks named objects, advances
 * frames or simulated time, then reads the rendered screen lines, the shared
 * Global.Instance.gameData and the first guest button's info. The constructor clears the static
 * instance field of four singleton types and replaces Message.Main, so no listeners or singletons
 * carry over between tests. It also points persistentDataPath at a new temp folder, seeds the
 * stored best score at 12 and captures console output. Only after that does it build the scene and
 * run one frame, and the tests rely on that frame having run before they look anything up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs played through the example's scene; each test starts from a fresh scene and fresh
/// singletons and message listeners.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything written to Console once the constructor redirects it, so a test can
    /// check logged calls.
    /// </summary>
    private StringWriter log = new StringWriter();
    private GuestInfoView view;

    public GameTests()
    {
        // Each listed generic instantiation has its own static instance field, so each one is
        // cleared separately by reflection to drop the object left by an earlier test.
        foreach (Type type in new[] { typeof(SimpleModel<Global>), typeof(SimpleModel<ResourceManager>), typeof(Manager<GameManager>), typeof(Manager<Main>) })
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        Message.Main = new Message();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // The start screen test expects this 12 as the best score, and the game-over test checks
        // it is kept when the final score is 5.
        PlayerPrefs.SetInt("Score", 12);
        // Redirected before the scene is built so that output written while it wakes, such as the
        // ads initialization line, lands in log.
        Console.SetOut(log);
        SceneHost.Build();
        SceneHost.Frame();
        view = GameObject.Find("Canvas/GuestInfo").GetComponent<GuestInfoView>();
    }

    private static GameData Data => Global.Instance.gameData;
    /// <summary>
    /// The first guest in the list; after StartGame there is exactly one.
    /// </summary>
    private GuestInfo Guest => view.guestButtonList[0].info;

    /// <summary>
    /// Returns the text after the prefix on the screen line for Canvas/path, or null when no such
    /// line is shown; for example the line Canvas/PlayerInfo/Root/关卡: 第1关 gives 第1关.
    /// </summary>
    private static string Shown(string path)
    {
        string prefix = "Canvas/" + path + ": ";
        return SceneHost.Screen().Find(line => line.StartsWith(prefix))?.Substring(prefix.Length);
    }

    private void StartGame()
    {
        // One frame follows the click so the work started by the button has run before any
        // assertion.
        SceneHost.Click("游戏开始按钮");
        SceneHost.Frame();
    }

    [Fact]
    public void StartScreenShowsOnlyTheStartButtonAndBestScore()
    {
        Assert.Equal(new[] { "Canvas/GuestInfo/游戏开始按钮: 开始游戏", "Canvas/GuestInfo/历史最高: 我的历史最高:12分" }, SceneHost.Screen());
    }

    [Fact]
    public void StartGameDrawsAGuestWithOffersAndStartsLevelOne()
    {
        StartGame();
        GuestInfo guest = Assert.Single(view.guestButtonList).info;
        // Eight distinct offers are expected, with nulls ignored so that empty slots do not count.
        Assert.Equal(8, Data.当前备选商品列表.Distinct().Count(id => id != null));
        // The level's like count is capped by the history size, so a guest with a short history
        // needs fewer of its items among the offers.
        int liked = Math.Min(Global.Instance.levelDataDict[1].like, guest.data.历史购物ID.Count);
        Assert.True(Data.当前备选商品列表.Count(guest.data.历史购物ID.Contains) >= liked);
        Assert.Equal(guest.data.姓名, Shown("GuestInfo/用户界面/姓名"));
        Assert.Equal(guest.money.ToString(), Shown("GuestInfo/用户界面/余额"));
        Assert.Equal(guest.data.历史购物ID[0], Shown("GuestInfo/用户界面/购物历史/0"));
        Assert.Equal("第1关", Shown("PlayerInfo/Root/关卡"));
        Assert.Equal("时间:30", Shown("PlayerInfo/Root/时间"));
        Assert.Null(Shown("GuestInfo/游戏开始按钮"));

        // Four fillers left for six slots: the rest come from all items, the history stays offered.
        guest.data.真的喜欢ID = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8" };
        guest.data.历史购物ID = new List<string> { "1", "2" };
        // Repeated ten times because the filler choice is random; items 9 to 12 are the only ones
        // outside the liked list, so every offer must be one of them or a history item.
        for (int i = 0; i < 10; i++)
        {
            view.FillItem();
            Assert.Subset(Data.当前备选商品列表.ToHashSet(), new HashSet<string> { "1", "2", "9", "10", "11", "12" });
        }
    }

    [Fact]
    public void PickMovesAnOfferAndReturnSendsItBack()
    {
        StartGame();
        // Clicking offer slots 0 and 3 fills the first two 猜你喜欢ID places in click order and
        // empties slot 3.
        string first = Data.当前备选商品列表[0], fourth = Data.当前备选商品列表[3];
        SceneHost.Click("备选栏/0");
        SceneHost.Click("备选栏/3");
        Assert.Equal(new[] { first, fourth, null }, Guest.猜你喜欢ID);
        Assert.Null(Data.当前备选商品列表[3]);
        Assert.Equal(fourth, Shown("GuestInfo/用户界面/猜你喜欢/1"));
        Assert.Null(Shown("GuestInfo/备选栏/3"));

        // Returning place 1 clears it and puts the item back into its own offer slot 3, leaving
        // place 0 untouched.
        SceneHost.Click("猜你喜欢/1");
        Assert.Equal(new[] { first, null, null }, Guest.猜你喜欢ID);
        Assert.Equal(fourth, Data.当前备选商品列表[3]);
        Assert.Equal(fourth, Shown("GuestInfo/备选栏/3"));

        // Another guest leaving keeps this guest's moves.
        Message.Broadcast("AddGuest", new GuestInfo { data = new GuestData { id = 99, 姓名 = "乙" } });
        view.RemoveGuest(99);
        // Place 0 must still go back to slot 0, showing that removing guest 99 left the first
        // guest's picks intact.
        SceneHost.Click("猜你喜欢/0");
        Assert.Equal(first, Data.当前备选商品列表[0]);
    }

    [Fact]
    public void CheckoutBuysLikedPicksAndTheStarsScore()
    {
        StartGame();
        GuestInfo guest = Guest;
        guest.money = 10000;
        // Picking two true likes makes both buys count, and the raised balance covers both prices.
        guest.猜你喜欢ID[0] = guest.data.真的喜欢ID[0];
        guest.猜你喜欢ID[1] = guest.data.真的喜欢ID[1];
        int price = Global.Instance.itemDataDict[guest.猜你喜欢ID[0]].money + Global.Instance.itemDataDict[guest.猜你喜欢ID[1]].money;
        view.Redraw();
        SceneHost.Click("提交按钮");
        // At 0.34 s the balance has dropped and the settle amount shows the raw price; by 0.7 s it
        // shows the price times 1.5, truncated, so a price of 500 would show 750.
        SceneHost.Wait(0.34f);
        Assert.Equal((10000 - price).ToString(), Shown("GuestInfo/用户界面/余额"));
        Assert.Equal(price.ToString(), Shown("GuestInfo/用户界面/单次结算的钱"));
        SceneHost.Wait(0.36f);
        Assert.Equal(((int)(price * 1.5f)).ToString(), Shown("GuestInfo/用户界面/单次结算的钱"));
        Assert.Equal(10000 - price, guest.money);
        SceneHost.Wait(2);
        // Two liked buys score 3 and replace the guest with a new one.
        Assert.Equal(3, Data.score);
        Assert.Equal("分数:3", Shown("PlayerInfo/Root/Image/分数"));
        Assert.NotSame(guest, Assert.Single(view.guestButtonList).info);

        // One buy: only the star it earns flies, not the pooled ones.
        Guest.money = 10000;
        Guest.猜你喜欢ID[0] = Guest.data.真的喜欢ID[0];
        view.Redraw();
        SceneHost.Click("提交按钮");
        SceneHost.Wait(2);
        // One more liked buy adds a single point, taking the score from 3 to 4.
        Assert.Equal(4, Data.score);

        // No picks: the next guest comes, with no score and no game over.
        guest = Guest;
        SceneHost.Click("提交按钮");
        SceneHost.Wait(1);
        Assert.NotSame(guest, Assert.Single(view.guestButtonList).info);
        Assert.Equal(4, Data.score);
        // The timer still shows a countdown rather than the game over text.
        Assert.StartsWith("时间:", Shown("PlayerInfo/Root/时间"));
    }

    [Fact]
    public void DislikedPickEndsTheGame()
    {
        StartGame();
        // Removing 1 from the likes before picking it makes the pick disliked whatever guest was
        // drawn.
        Guest.data.真的喜欢ID.Remove("1");
        Guest.猜你喜欢ID[0] = "1";
        SceneHost.Click("提交按钮");
        SceneHost.Wait(1);
        Assert.Equal("游戏结束", Shown("PlayerInfo/Root/时间"));
    }

    [Fact]
    public void LevelTimeoutAdvancesAtTheTargetElseEndsTheGame()
    {
        StartGame();
        // Reaching exactly the level 1 target by the 30 s timeout moves play to level 2 with the
        // clock reset; the second timeout, with no added score, ends the game on level 2.
        Data.score = Global.Instance.levelDataDict[1].score;
        SceneHost.Wait(30.1f);
        Assert.Equal(2, Data.level);
        Assert.Equal("第2关", Shown("PlayerInfo/Root/关卡"));
        Assert.Equal("时间:30", Shown("PlayerInfo/Root/时间"));
        SceneHost.Wait(30.1f);
        Assert.Equal(2, Data.level);
        Assert.Equal("游戏结束", Shown("PlayerInfo/Root/时间"));
    }

    [Fact]
    public void GameOverClearsStarsStopsTheTimerAndKeepsTheBestScore()
    {
        StartGame();
        // A star taken from the pool before GameOver must be deactivated by it.
        Star star = ResourceManager.Instance.Spawn<Star>("Star");
        Data.score = 5;
        Message.Broadcast("GameOver");
        SceneHost.Wait(1);
        Assert.False(star.gameObject.activeSelf);
        Assert.Equal("游戏结束", Shown("PlayerInfo/Root/时间"));
        // 5 is below the stored 12, so the best score stays; 20 then replaces it.
        Assert.Equal(12, PlayerPrefs.GetInt("Score"));
        Assert.Equal("我的历史最高:12分", Shown("GuestInfo/历史最高"));

        Data.score = 20;
        Message.Broadcast("GameOver");
        Assert.Equal(20, PlayerPrefs.GetInt("Score"));
        Assert.Equal("我的历史最高:20分", Shown("GuestInfo/历史最高"));
    }

    [Fact]
    public void SwitchGuestSelectsTheClickedGuest()
    {
        // Three guests are added with empty histories, so the view holds buttons at indexes 0 to
        // 2.
        foreach (int id in new[] { 0, 1, 2 })
        {
            Message.Broadcast("AddGuest", new GuestInfo { data = new GuestData(Global.Instance.guestDataDict[id]) { 姓名 = "客" + id, 历史购物ID = new List<string>() } });
        }
        // The second argument picks which matching button is clicked; here it is the one for 客2.
        SceneHost.Click("GuestButton/Image", 2);
        Assert.Equal("客2", Shown("GuestInfo/用户界面/姓名"));
        Assert.False(view.guestButtonList[0].选择框.gameObject.activeSelf);
        Assert.True(view.guestButtonList[2].选择框.gameObject.activeSelf);

        // Level 1 draws guest 0 or one of Diff 1 (1, 2, 3): never a queued one.
        for (int i = 0; i < 60; i++)
        {
            // alreadyRandom is reset before every draw; sixty draws make any pick of a queued
            // guest likely to show.
            Data.alreadyRandom = -1;
            view.RandomGuestInfo();
            Assert.Equal(3, view.guestButtonList[3].info.data.id);
            view.RemoveGuest(3);
        }
    }

    [Fact]
    public void KeyTPicksTheOffersTheGuestLikes()
    {
        StartGame();
        // The liked offers in offer order, padded with nulls to exactly three, are what pressing t
        // should place into the picks.
        string[] liked = Data.当前备选商品列表.Where(Guest.data.HasLike).Concat(new string[3]).Take(3).ToArray();
        Host.Press("t");
        SceneHost.Frame();
        Assert.Equal(liked, Guest.猜你喜欢ID);
    }

    [Fact]
    public void PlayAnimSpawnsThatManySettleAnimations()
    {
        Message.Broadcast("PlayAnim", 2);
        // Only active SettleAnim objects whose direct parent is Canvas are counted.
        Assert.Equal(2, Host.All().Count(go => go.name == "SettleAnim" && go.activeInHierarchy && go.transform.parent.gameObject.name == "Canvas"));
    }

    [Fact]
    public void AdsAreInitializedWhenMainWakes()
    {
        Assert.Contains("Advertisement.Initialize(YOUR_UNITY_ADS_GAME_ID)", log.ToString());
    }

    [Fact]
    public void MainPutsSpawnsUnderTheCanvasAndDeliversQueuedMessages()
    {
        // Spawned objects are expected to be parented directly to the Canvas transform.
        Assert.Same(GameObject.Find("Canvas").transform, ResourceManager.Instance.Spawn<Star>("Star").transform.parent);
        int got = 0;
        Message.Main.AddListener("Ping", (object parm) => got += (int)parm);
        // A posted message is not delivered at once; the listener receives 2 only after two
        // frames.
        Message.Post("Ping", 2);
        Assert.Equal(0, got);
        SceneHost.Frame();
        SceneHost.Frame();
        Assert.Equal(2, got);
    }
}
