// The start: does Unity's part and nothing else. It builds the scene Unity would load (objects,
// components and their wiring, prefabs handed to Resources, the "Like" states' AnimDone event),
// then reads commands from standard input, one a line, each followed by one frame and a print of
// the screen: click NAME [N], key K, wait S.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneHost
{
    /// <summary>
    /// One frame's Time.deltaTime; Wait turns seconds into a count of frames of this length.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Host.Clear empties the scene first, so a repeated Build starts from nothing. AddComponent
    /// sends Awake at once to a MonoBehaviour on an active object, so each view's Awake runs before
    /// the fields below are filled in; Start comes only on the first frame, after all of them are
    /// set.
    /// </summary>
    public static void Build()
    {
        Host.Clear();
        GameObject canvas = new GameObject("Canvas");

        GameObject guestInfo = Node("GuestInfo", canvas);
        GuestInfoView view = guestInfo.AddComponent<GuestInfoView>();
        view.游戏开始按钮 = Clickable("游戏开始按钮", guestInfo, "开始游戏", view.StartGame);
        view.历史最高 = Label("历史最高", guestInfo);
        GameObject ui = view.用户界面 = Node("用户界面", guestInfo);
        view.姓名 = Label("姓名", ui);
        view.性别 = Node("性别", ui).AddComponent<Image>();
        view.sex = new[] { new Sprite { name = "男" }, new Sprite { name = "女" } };
        view.余额文本 = Label("余额", ui);
        view.个人签名文本 = Label("个人签名", ui);
        view.单次结算的钱 = Label("单次结算的钱", ui);
        GameObject history = Node("购物历史", ui), picks = Node("猜你喜欢", ui);
        for (int i = 0; i < 3; i++)
        {
            // A copy made on each pass: the lambdas would otherwise all capture i, which is 3 once
            // the loop ends.
            int index = i;
            view.购物历史列表.Add(Icon(i.ToString(), history));
            ItemIconView pick = Icon(i.ToString(), picks);
            pick.gameObject.AddComponent<Button>().onClick.AddListener(() => view.ClickLike(index));
            view.猜你喜欢图标列表.Add(pick);
            // Each pick gets its own checkout animation, a child named 结算 under that pick's icon.
            view.settleAnimList.Add(Settle(Node("结算", pick.gameObject)));
        }
        view.提交按钮 = Clickable("提交按钮", ui, "提交", view.Push).GetComponent<Button>();
        view.备选栏 = Node("备选栏", guestInfo);
        for (int i = 0; i < 8; i++)
        {
            int index = i;
            ItemIconView offer = Icon(i.ToString(), view.备选栏);
            offer.gameObject.AddComponent<Button>().onClick.AddListener(() => view.ClickItem(index));
            view.当前备选商品列表.Add(offer);
        }
        view.buttonParent = Node("buttonParent", guestInfo).transform;
        view.mask = Node("mask", guestInfo).AddComponent<Image>();
        view.mask.sprite = new Sprite { name = "mask" };
        // The mask starts hidden, so Screen lists neither it nor its sprite until something
        // activates it.
        view.mask.gameObject.SetActive(false);

        GameObject playerInfo = Node("PlayerInfo", canvas);
        GameObject root = Node("Root", playerInfo);
        PlayerInfoView player = playerInfo.AddComponent<PlayerInfoView>();
        player.level = Label("关卡", root);
        player.time = Label("时间", root);
        GameObject score = Node("分数", Node("Image", root));
        player.score = score.AddComponent<Text>();
        Node("GameObject", score);

        // Each prefab is an inactive root handed to Resources by name. Being inactive, its
        // components get no Awake, Start or Update, and Screen skips it. ResourceManager.Spawn
        // copies it with Instantiate and then activates the copy.
        GameObject guestButton = Prefab("GuestButton");
        GameObject image = Node("Image", guestButton);
        image.AddComponent<Image>().sprite = new Sprite { name = "客人" };
        image.AddComponent<Button>();
        GameObject frame = Node("选择框", guestButton);
        frame.AddComponent<Image>().sprite = new Sprite { name = "选中" };
        guestButton.AddComponent<GuestButton>().选择框 = frame.GetRectTransform();
        GameObject star = Prefab("Star");
        star.AddComponent<Image>().sprite = new Sprite { name = "星星" };
        star.AddComponent<Star>();
        // The pooled checkout animation is built the same way as the per-pick ones above.
        Settle(Prefab("SettleAnim"));

        // Main and MyAds are added last, so the rest of the scene and every prefab already exist
        // when their Awake runs on AddComponent.
        GameObject main = new GameObject("Main");
        main.AddComponent<Main>();
        main.AddComponent<MyAds>();
    }

    public static void Frame()
    {
        Host.Frame(FrameTime);
    }

    public static void Wait(float seconds)
    {
        // Math.Round rounds halves to even. So wait 1 gives 50 frames, wait 0.03 gives 2 (1.5
        // rounds up), and wait 0.01 gives none (0.5 rounds down). Main still adds its one frame
        // after the command.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Frame();
        }
    }

    /// <summary>
    /// Invokes onClick of the n-th active Button whose path ends with name.
    /// </summary>
    public static void Click(string name, int n = 0)
    {
        // All is rebuilt on each call, so buttons activated by an earlier command are found.
        foreach (GameObject go in Host.All())
        {
            string path = Path(go);
            Button button = go.GetComponent<Button>();
            // The || short-circuits, so n is counted down only for active buttons whose path
            // matches. For example, when both are active, click 0 hits 用户界面/猜你喜欢/0, which comes
            // first in scene order, and click 0 1 hits 备选栏/0.
            if (button == null || !go.activeInHierarchy || (path != name && !path.EndsWith("/" + name)) || n-- > 0)
            {
                continue;
            }
            // A throwing listener is logged instead of ending the read loop, and the command is
            // still followed by its frame and print.
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return;
        }
        // Reached when fewer than n + 1 active buttons match.
        Console.WriteLine("no such button: " + name);
    }

    /// <summary>
    /// A line per active Text with text and per active Image with a sprite, in scene order.
    /// </summary>
    public static List<string> Screen()
    {
        List<string> lines = new List<string>();
        foreach (GameObject go in Host.All())
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            // An object with both components gives two lines, the sprite first. An empty text or a
            // missing sprite gives none.
            Image image = go.GetComponent<Image>();
            Text text = go.GetComponent<Text>();
            if (image != null && image.sprite != null)
            {
                lines.Add(Path(go) + ": " + image.sprite.name);
            }
            if (text != null && text.text != "")
            {
                lines.Add(Path(go) + ": " + text.text);
            }
        }
        return lines;
    }

    /// <summary>
    /// Root name first, joined by slashes, for example Canvas/GuestInfo/用户界面/姓名.
    /// </summary>
    public static string Path(GameObject go)
    {
        Transform parent = go.transform.parent;
        return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
    }

    private static GameObject Node(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        Resources.Add(name, go);
        return go;
    }

    private static Text Label(string name, GameObject parent)
    {
        return Node(name, parent).AddComponent<Text>();
    }

    private static GameObject Clickable(string name, GameObject parent, string sprite, UnityAction action)
    {
        GameObject go = Node(name, parent);
        go.AddComponent<Image>().sprite = new Sprite { name = sprite };
        go.AddComponent<Button>().onClick.AddListener(action);
        return go;
    }

    private static ItemIconView Icon(string name, GameObject parent)
    {
        GameObject go = Node(name, parent);
        ItemIconView icon = go.AddComponent<ItemIconView>();
        icon.img = go.AddComponent<Image>();
        icon.text = go.AddComponent<Text>();
        return icon;
    }

    /// <summary>
    /// The event fires about 0.3 s, some 15 frames, after Play("Like"), and AnimDone is sent to
    /// every MonoBehaviour on this object. The three markers are added in order, so SetPosAndStart
    /// shows the first index + 1 of them.
    /// </summary>
    private static SettleAnimation Settle(GameObject go)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.AddEvent("Like", 0.3f, "AnimDone");
        StarAnim starAnim = go.AddComponent<StarAnim>();
        starAnim.anim = animator;
        for (int i = 0; i < 3; i++)
        {
            starAnim.list.Add(Node("星" + i, go).GetRectTransform());
        }
        SettleAnimation settle = go.AddComponent<SettleAnimation>();
        settle.starAnim = starAnim;
        return settle;
    }
}

public static class Program
{
    public static void Main()
    {
        // The first frame runs every Start before the first print.
        SceneHost.Build();
        SceneHost.Frame();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces count as one, so extra blanks between words do no harm.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "key")
            {
                // The key counts for the next frame only, because Host.Frame clears it at the end.
                Host.Press(words[1]);
            }
            else if (words.Length == 2 && words[0] == "wait")
            {
                SceneHost.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words.Length >= 2 && words[0] == "click")
            {
                SceneHost.Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
            }
            else
            {
                // An unknown or malformed command only prints the usage line; no frame runs and
                // nothing is printed.
                Console.WriteLine("commands: click NAME [N], key K, wait S");
                continue;
            }
            // Every accepted command is followed by exactly one frame, so wait S runs one frame
            // more than S / FrameTime.
            SceneHost.Frame();
            Print();
        }
    }

    private static void Print()
    {
        // A separator before each screen, so consecutive prints can be told apart.
        Console.WriteLine("----");
        foreach (string line in SceneHost.Screen())
        {
            Console.WriteLine(line);
        }
    }
}
