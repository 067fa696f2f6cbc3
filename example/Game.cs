// The engine's part: builds the scene that the scripts look up, starts it, runs its frames and
// turns each line typed on standard input into what a player does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the built scene's parts in static fields so that Run and Screen can reach them after Load;
/// each Load replaces them all, so they always refer to the latest scene.
/// </summary>
public static class Game
{
    public static InitScene init;
    public static JLTiaozhanBtn tzBtn;
    public static KnifePanel panel;
    public static KnifeItem[] slots;
    public static Crops[] crops;
    public static Knife knife;
    public static UICanvas canvas;
    /// <summary>
    /// These buttons have no script of their own: Run passes them to the handlers, and Tap checks
    /// their interactable flag.
    /// </summary>
    static Transform openBtn, closeBtn, okBtn;

    /// <summary>
    /// The GameObject constructor registers the object with the engine; with a null parent it sits
    /// at the root, and an inactive object gets no Awake or Start until it and its parents are
    /// active.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        o.SetActive(active);
        return o;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Transform Btn(string name, Transform parent)
    {
        GameObject o = Obj(name, parent);
        o.AddComponent<Button>();
        return o.transform;
    }

    /// <summary>
    /// Names count up from name plus "0", so Sprites("knife", 5) gives knife0 to knife4, the names
    /// Screen prints for the equipped knife.
    /// </summary>
    static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>Unloads the scene before, builds this one as the scene file would, and starts it.</summary>
    public static void Load(bool clearData = false)
    {
        // Clears the previous scene first, including its subscriptions and running tweens, so old
        // components stop receiving frames once a new scene is built.
        Engine.Unload();
        init = Obj("InitScene", null).AddComponent<InitScene>();
        init.clearData = clearData;
        init.unityAds = Obj("unityAds", null);
        init.unityAds.AddComponent<UnityAdsScripte>();
        init.umeng = Obj("umeng", null);
        init.umeng.AddComponent<UmengManager>();
        init.iconList = Sprites("icon", 3);
        init.icon = Obj("icon", null, false).AddComponent<Image>();
        init.icon.color = new Color(1, 1, 1, 0);

        GameObject sound = Obj("SoundManager", null);
        sound.AddComponent<AudioSource>();
        // Eighteen clips give indices 0 to 17, which covers the button sound at 17; each clip is
        // named "sound" plus its index.
        sound.AddComponent<SoundManager>().soundList = Enumerable.Range(0, 18).Select(i => new AudioClip { name = "sound" + i }).ToArray();

        Transform ui = Obj("UICanvas", null).transform;
        canvas = ui.gameObject.AddComponent<UICanvas>();
        canvas.playerText = Label("CoinText", ui);
        canvas.noconnectDialog = Obj("NoConnectDialog", ui, false).transform;
        Transform noNet = Obj("NoNetBg", canvas.noconnectDialog).transform;
        noNet.localScale = Vector3.zero;
        Label("Text", noNet, "网络错误");
        Label("Text (1)", noNet, "广告加载失败，请稍后再试。");
        Label("Text (2)", noNet, "提示：请检查网络是否正常连接");
        Label("Text", Obj("BtnGo", noNet).transform, "确定");
        canvas.normalTiaozhanPanel = Obj("NormalTiaozhanPanel", ui, false);

        Transform btn = Btn("JLTiaozhanBtn", ui);
        tzBtn = canvas.tiaozhanBtn = btn.gameObject.AddComponent<JLTiaozhanBtn>();
        Label("Count", btn);
        Label("Text (1)", btn, "免费奖励");
        Label("Text", Obj("Image (1)", btn).transform, "领取");
        tzBtn.dialog = Obj("JLDialog", ui, false).transform;
        Transform bg = Obj("Bg", tzBtn.dialog).transform;
        bg.localScale = Vector3.zero;
        Label("TitleText", bg, "免费奖励挑战");
        Label("ContentText", bg, "次数用完了？别担心！");
        Transform items = Obj("Items", bg).transform;
        // One label is made for each way to earn an attempt, and each label gets an inactive child
        // named Image.
        string[] sources = { "每天观看3次视频", "首次进入游戏", "完成免费奖励挑战" };
        for (int i = 0; i < 3; i++)
            Obj("Image", Label("Text" + (i + 1), items, sources[i]).transform, false);
        okBtn = Btn("OkBtn", bg);
        Label("Text", okBtn, "确定");
        Label("Text", bg, "每天最多3次");

        openBtn = Btn("KnifeBtn", ui);
        panel = Obj("KnifePanel", ui, false).AddComponent<KnifePanel>();
        Transform content = Obj("Content", panel.transform).transform;
        content.localScale = Vector3.zero;
        closeBtn = Btn("CloseBtn", content);
        Transform holder = Obj("Knifes", content).transform;
        // Slot 0 is in use from the start; then by level, by videos, by challenge wins, by coins.
        (global::GetType type, int number)[] kinds = { (global::GetType.LV, 0), (global::GetType.LV, 5), (global::GetType.WATCHVIDEO, 3), (global::GetType.JLTZ, 10), (global::GetType.LV, 50) };
        // The index i becomes knifeIndex, so a slot's position in slots matches the number typed
        // after select, watch and buy.
        slots = kinds.Select((k, i) =>
        {
            Transform s = Btn("Knife" + i, holder);
            KnifeItem item = s.gameObject.AddComponent<KnifeItem>();
            item.knifeIndex = i;
            item.getType = k.type;
            // The one number is written to all three thresholds whatever the kind; slot 3, for
            // example, gets 10 in getLevel, watchVideoTimes and jltzTimes alike.
            item.getLevel = item.watchVideoTimes = item.jltzTimes = k.number;
            item.lockObj = Obj("Lock", s);
            item.unLockObj = Label("UnLock", s).gameObject;
            item.lockIcon = Obj("LockIcon", s);
            item.icon = Obj("Icon", s).AddComponent<Image>();
            item.text = Label("Text", s);
            Obj("Image", s);
            // Only level slots get an "N级解锁" label; slot 1 reads 5级解锁, while slot 2 has none.
            if (k.type == global::GetType.LV)
                Label("PlayerLevel", s, k.number + "级解锁");
            return item;
        }).ToArray();

        GameObject knifeObj = Obj("Knife", null);
        knifeObj.AddComponent<Image>();
        knifeObj.AddComponent<AudioSource>();
        knifeObj.AddComponent<Collider2D>();
        knife = knifeObj.AddComponent<Knife>();
        knife.cropsSoundList = new[] { new AudioClip { name = "crop" } };
        // The four crops alternate by index: 0 and 2 start ripe, 1 and 3 start growing.
        crops = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject c = Obj("Crop" + i, null);
            c.AddComponent<Collider2D>();
            Crops crop = c.AddComponent<Crops>();
            // At the engine's 0.05 seconds per frame, a growing crop needs about 20 / 0.05 = 400
            // frames, that is roughly 20 seconds of waiting, to ripen.
            crop.growTime = 20;
            crop.state = i % 2 == 0 ? State.Finish : State.Start;
            return crop;
        }).ToArray();

        GameManager gm = Obj("GameManager", null).AddComponent<GameManager>();
        gm.uiCanvas = ui.gameObject;
        gm.knife = knifeObj;
        // There is one sprite per slot, so a stored currKnifeIndex from 0 to 4 picks knife0 to
        // knife4 in GameManager.Start.
        gm.knifeSpriteList = Sprites("knife", slots.Length).ToList();
        gm.csj = Obj("csj", null);
        gm.csj.AddComponent<CSJManager>();
        // One frame wakes and starts every active component, so GameManager.Instance and the coin
        // text are set before Screen first runs; components under the inactive panel and dialog
        // wait for their first active frame.
        Engine.Frame();
    }

    /// <summary>
    /// A press calls the handler directly, and a button whose interactable flag is off ignores it,
    /// as a disabled button would.
    /// </summary>
    static void Tap(Transform button, Action press)
    {
        if (button.GetComponent<Button>().interactable)
            press();
    }

    /// <summary>Does what one typed line says and lets its animations finish; false once the player quits.</summary>
    public static bool Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // slot is set only while the tool panel is open and the index lies within slots; otherwise
        // select, watch and buy fall through to the help text, as "select 7" does, or "select 1"
        // with the panel shut.
        KnifeItem slot = panel.gameObject.activeSelf && w.Length > 1 && int.TryParse(w[1], out int n) && n >= 0 && n < slots.Length ? slots[n] : null;
        // An empty line gives no words, so FirstOrDefault returns null and the switch prints the
        // help text.
        switch (w.FirstOrDefault())
        {
            case "challenge": Tap(tzBtn.transform, tzBtn.GotoNormalTiaozhan); break;
            case "ok": Tap(okBtn, () => tzBtn.CloseDialog(okBtn)); break;
            case "outside":
                // One outside tap closes the reward dialog if it is open, and otherwise asks the
                // tool panel to close.
                if (tzBtn.dialog.gameObject.activeSelf) tzBtn.JLPanelClickClose();
                else panel.KnifePanelClickClose();
                break;
            case "tools": Tap(openBtn, () => panel.OpenKnifePanel(openBtn)); break;
            case "close": Tap(closeBtn, () => panel.CloseDialogPanel(closeBtn)); break;
            case "select" when slot != null: Tap(slot.transform, slot.SelectKnife); break;
            case "watch" when slot != null: Tap(slot.transform, slot.WatchVideo); break;
            case "buy" when slot != null: Tap(slot.transform, slot.BuyByCoin); break;
            case "swipe":
                // Each crop, ripe or not, is sent to the knife as if it had entered the knife's
                // trigger.
                foreach (Crops c in crops) Engine.Send(knife, "OnTriggerEnter2D", c.GetComponent<Collider2D>());
                break;
            // The number is parsed with the invariant culture, so "wait 2.5" means two and a half
            // seconds whatever the locale; text that is not a number makes float.Parse throw.
            case "wait" when w.Length > 1: Engine.Seconds(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            // Only a final word "off" cuts the network; "net on", and even a bare "net" (whose
            // last word is "net"), make it reachable.
            case "net": Application.internetReachability = w.Last() == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            // Quit sends OnApplicationQuit, which stores the leaving time, and then saves the
            // prefs file; Run returns at once, without the extra second.
            case "quit": Engine.Quit(); return false;
            default: Console.WriteLine("commands: challenge, ok, outside, tools, close, select N, watch N, buy N, swipe, wait S, net on|off, quit"); break;
        }
        // Every command, the help text included, is followed by one second of frames so that
        // animations and timers move on.
        Engine.Seconds(1);
        return true;
    }

    /// <summary>
    /// Depth first: the object itself comes before its children, which follow in order.
    /// </summary>
    static IEnumerable<Transform> Walk(Transform t) => new[] { t }.Concat(t.Cast<Transform>().SelectMany(Walk));

    /// <summary>
    /// Only labels whose own object is active and whose text is not empty are joined; a label with
    /// alpha below 1 is marked claimed, and its line breaks become spaces.
    /// </summary>
    static string Texts(Transform t) => string.Join(" / ", Walk(t).Select(x => x.GetComponent<Text>()).Where(x => x != null && x.gameObject.activeSelf && x.text != "")
        .Select(x => (x.color.a < 1 ? "(claimed) " : "") + x.text.Replace("\n", " ")));

    /// <summary>What the screen shows: coins, knife, challenge button, crops, and the open dialogs and panels.</summary>
    public static string Screen()
    {
        // The coin figure is the label that SetPlayerText fills, rounded to a whole number by its
        // "0" format.
        List<string> s = new List<string>
        {
            "coins " + canvas.playerText.text + " | knife " + GameManager.Instance.knife.GetComponent<Image>().sprite.name + " | " + Texts(tzBtn.transform),
            "crops: " + string.Join(", ", crops.Select(c => c.state == State.Finish ? "ripe" : "growing")),
        };
        if (canvas.normalTiaozhanPanel.activeSelf) s.Add("the free-reward challenge is open");
        if (tzBtn.dialog.gameObject.activeSelf) s.Add("dialog: " + Texts(tzBtn.dialog));
        // Slots are listed only while the tool panel is open, each with its state and its visible
        // labels.
        if (panel.gameObject.activeSelf)
            s.AddRange(slots.Select(k => "slot " + k.knifeIndex + " " + k.state + ": " + Texts(k.transform)));
        if (canvas.noconnectDialog.gameObject.activeSelf) s.Add("no network: " + Texts(canvas.noconnectDialog));
        return string.Join("\n", s) + "\n";
    }

    static void Main(string[] args)
    {
        // Passing --clear sets InitScene.clearData before the first frame, so that its Awake and
        // Start already see it.
        Load(args.Contains("--clear"));
        Console.Write(Screen());
        // End of input reads as quit, so closing standard input still sends the quit messages and
        // saves the prefs.
        while (Run(Console.ReadLine() ?? "quit"))
            Console.Write(Screen());
    }
}
