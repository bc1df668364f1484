/*
 * Builds the Office scene in code. Office first creates the Soap variables and events into the
 * static fields. It then passes those same instances by field name to Boss, InputManager,
 * GameManager and the UI components, which share state through them. BossTurnClip plays the boss's
 * turn-around timing from the Animator's 回头 bool and calls Boss.DoBossAlert and
 * Boss.ResetBossLater. CountdownLabel copies Countdown into the countdown text every frame.
 */
using System.Collections.Generic;
using GARTADOR.Character;
using GARTADOR.HUD;
using GARTADOR.Manager;
using GARTADOR.Utility;
using Obvious.Soap;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneFields;

// The office slacking game's scene, as its scene file would hold it: the managers and the boss sharing
// their Soap assets, the employee, the computer screen, the sounds and the HUD.
public static class OfficeScenes
{
    // The Soap assets of the loaded scene, one each, shared by every component that names them.
    public static BoolVariable Slacking, BossTurned, Won;
    public static FloatVariable Happiness;
    public static IntVariable Countdown;
    public static StringVariable PlayerName;
    public static ScriptableEventNoParam WinEvent, CaughtEvent, ResetRound, TimeUp, PauseEvent;
    public static SoundEvent BossAnger;

    public static void Register()
    {
        EngineHost.AddScene("Office", Office);
    }

    public static void Office()
    {
        // Asset only creates and names each ScriptableObject; the new instances replace whatever
        // an earlier Office build left in these fields.
        Slacking = Asset<BoolVariable>("Bool_玩家摸鱼");
        BossTurned = Asset<BoolVariable>("Bool_老板回头");
        Won = Asset<BoolVariable>("Bool_摸鱼成功");
        Happiness = Asset<FloatVariable>("Float_快乐数值");
        Countdown = Asset<IntVariable>("Int_游戏倒计时");
        PlayerName = Asset<StringVariable>("String_玩家名称");
        WinEvent = Asset<ScriptableEventNoParam>("Event_摸鱼成功");
        CaughtEvent = Asset<ScriptableEventNoParam>("Event_摸鱼失败");
        ResetRound = Asset<ScriptableEventNoParam>("Event_Reset游戏倒计时");
        TimeUp = Asset<ScriptableEventNoParam>("Event_游戏倒计时结束");
        PauseEvent = Asset<ScriptableEventNoParam>("Event_暂停游戏");
        BossAnger = Asset<SoundEvent>("SE_老板生气");

        // The Boss object carries Animator, BossTurnClip and Boss together, and the clip is wired
        // to the other two by hand.
        new GameObject("SoundManager").AddComponent<SoundManager>();
        AudioSource bgm = new GameObject("BGM").AddComponent<AudioSource>();
        bgm.clip = new AudioClip { name = "BGM" };
        Animator player = new GameObject("Player").AddComponent<Animator>();
        GameObject bossObject = new GameObject("Boss");
        Animator boss = bossObject.AddComponent<Animator>();
        BossTurnClip clip = bossObject.AddComponent<BossTurnClip>();
        clip.animator = boss;
        // Set returns the Boss, given BossTurned under the field name Bool_老板回头, so it can go
        // straight into clip.boss.
        clip.boss = Set(bossObject.AddComponent<Boss>(), "Bool_老板回头", BossTurned);
        SpriteRenderer screen = new GameObject("Computer").AddComponent<SpriteRenderer>();
        GameObject employee = new GameObject("Employee");
        Transform desk = new GameObject("EmployeeTarget").transform;
        desk.position = new Vector3(4, 0, 0);
        Set(employee.AddComponent<Employee>(), "targetTransform", desk, "TimerDuration", 2f, "m_FirstWaitTime", 1f, "m_SecondWaitTime", 1f);

        Transform canvas = new GameObject("Canvas").transform;
        // The countdown text gets a CountdownLabel bound to Countdown, and the same text also goes
        // to GameManager as m_CountDown_Text.
        TMP_Text countdown = UI<TextMeshProUGUI>("CountDown", canvas);
        CountdownLabel label = countdown.gameObject.AddComponent<CountdownLabel>();
        label.variable = Countdown;
        label.text = countdown;
        Image icon = UI<Image>("HappyIcon", canvas);
        Text message = UI<Text>("Message", canvas);
        Text tip = UI<Text>("Tip", canvas);
        tip.text = "按住空格摸鱼";
        Set(tip.gameObject.AddComponent<SetActive>(), "m_Active", false, "m_ActiveType", GARTADOR.Enum.ActiveType.Start, "m_Delay", 3f, "canDelay", true);

        Transform panel = new GameObject("NamePanel").transform;
        panel.SetParent(canvas, false);
        // Next and Close start hidden. Clicking Next hides the name panel and then shows Close,
        // and Close's StartCloseButton is given ResetRound.
        Button next = UI<Button>("Next", panel);
        next.gameObject.SetActive(false);
        Button close = UI<Button>("Close", canvas);
        close.gameObject.SetActive(false);
        // CheckInputField receives PlayerName, the NameField input and the Next button.
        Set(panel.gameObject.AddComponent<CheckInputField>(), "String_玩家名称", PlayerName, "InputField", UI<InputField>("NameField", panel), "NextButton", next);
        next.onClick.AddListener(() => panel.gameObject.SetActive(false));
        next.onClick.AddListener(() => close.gameObject.SetActive(true));
        Set(close.gameObject.AddComponent<StartCloseButton>(), "m_ScriptableEventNoParamOnGameStart", ResetRound, "m_Button", close);

        SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        UI<Button>("Load", canvas).onClick.AddListener(() => loader.Load("Office"));
        UI<Button>("LoadScene", canvas).onClick.AddListener(() => loader.LoadScene("Office"));
        UI<Button>("Restart", canvas).onClick.AddListener(loader.ReloadCurrentScene);
        Button quit = UI<Button>("Quit", canvas);
        // ExitGame is added to the Quit button's own object, and its Quit method becomes the click
        // listener.
        quit.onClick.AddListener(quit.gameObject.AddComponent<ExitGame>().Quit);

        AudioSource slackSound = new GameObject("InputManager").AddComponent<AudioSource>();
        slackSound.clip = new AudioClip { name = "摸鱼音效" };
        Set(slackSound.gameObject.AddComponent<InputManager>(), "Bool_玩家摸鱼", Slacking, "Bool_老板回头", BossTurned, "Bool_摸鱼成功", Won,
            "Event_暂停游戏", PauseEvent, "m_AudioSource", slackSound);
        // GameManager takes most of the shared assets plus the screen, the animators, the HUD
        // parts and the audio; single icons come from Art(...)[0], the only sprite of a one-name
        // list.
        Set(new GameObject("GameManager").AddComponent<GameManager>(),
            "List_摸鱼画面_Sprites", Art("摸鱼画面1", "摸鱼画面2"), "List_工作画面_Sprites", Art("工作画面1", "工作画面2"),
            "Bool_玩家摸鱼", Slacking, "Bool_老板回头", BossTurned, "Bool_摸鱼成功", Won, "Float_快乐数值", Happiness, "Int_游戏倒计时", Countdown,
            "Event_摸鱼成功", WinEvent, "Event_摸鱼失败", CaughtEvent, "Event_Reset游戏倒计时", ResetRound, "Event_游戏倒计时结束", TimeUp,
            "m_ComputerScreemSpriteRenderer", screen, "AngerIcon", Art("Anger")[0], "ExpressionlessIcon", Art("Expressionless")[0],
            "HappyIcon", Art("Happy")[0], "m_PlayerAnimator", player, "m_BossAnimator", boss, "m_CountDown_Text", countdown,
            "m_HappyStatusIcon", icon, "m_Text_文案", message, "m_BossAngerSE", BossAnger, "m_BGMAudioSource", bgm);
    }

    static T Asset<T>(string name) where T : ScriptableObject
    {
        // The instance is only created and named here.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static List<Sprite> Art(params string[] names)
    {
        // Each name becomes a new Sprite with that name, kept in the same order.
        return new List<string>(names).ConvertAll(n => new Sprite { name = n });
    }

    static T UI<T>(string name, Transform parent) where T : Component
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent, false);
        return o.AddComponent<T>();
    }
}

// The boss's turn-around clip as its Animator plays it, at the Animator's speed: the alert event a moment
// after 回头 turns on, the reset event and 回头 off as the clip ends.
public class BossTurnClip : MonoBehaviour
{
    public Animator animator;
    public Boss boss;
    public float alertAt = 0.5f, endAt = 2f;
    /// <summary>
    /// t is the clip time, and -1 means the clip is not playing.
    /// </summary>
    float t = -1;

    void Update()
    {
        // While idle, a frame that finds 回头 set only starts the clock at 0 without advancing it,
        // so the timing counts from the next frame.
        if (t < 0)
        {
            t = animator.GetBool("回头") ? 0 : -1;
            return;
        }
        float was = t;
        // Time advances scaled by animator.speed. At speed 1 the alert comes 0.5 after timing
        // starts and the end at 2; at speed 2 they come at 0.25 and 1; at speed 0 the clip never
        // ends.
        t += Time.deltaTime * animator.speed;
        // The alert fires only on the frame where t crosses alertAt, so once per play. A long
        // frame that crosses both marks fires the alert first and then the end.
        if (was < alertAt && t >= alertAt)
        {
            boss.DoBossAlert();
        }
        if (t >= endAt)
        {
            // Ending resets t and clears 回头, so later frames stay idle until the bool is set
            // again.
            t = -1;
            animator.SetBool("回头", false);
            boss.ResetBossLater();
        }
    }
}

// The countdown label bound to its IntVariable, as a Soap text binding does.
public class CountdownLabel : MonoBehaviour
{
    public IntVariable variable;
    public TMP_Text text;

    void Update()
    {
        // The value is read every frame, so the label follows Countdown without subscribing to
        // changes.
        text.text = variable.Value.ToString();
    }
}
