/*
 * Tests drive the office scene frame by frame through EngineHost, holding keys and running Runner
 * scripts, then check the countdown, screen sprite, happiness, icon, boss animator and messages.
 * Open rebuilds everything before each scenario: it resets the host, seeds its randomness, loads
 * scene 0 and runs one frame, so the assertions are repeatable. The lookup helpers search by
 * object name on every read, so after a reload they find the new objects. OfficeScenes values and
 * events carry the state that the tests read and raise.
 */
using System;
using System.Linq;
using GARTADOR.Character;
using GARTADOR.Utility;
using Sonity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OfficeTests
{
    /// <summary>
    /// The three messages are matched by prefix with StartsWith, never compared whole.
    /// </summary>
    const string WinText = "考虑到", CaughtText = "恭喜专业摸鱼", TimeoutText = "会议结束";

    // The office scene loaded and its first frame run, with happiness set before GameManager.Start.
    static void Open(float happiness = 0)
    {
        EngineHost.Reset();
        EngineHost.Seed(1);
        OfficeScenes.Register();
        SceneManager.LoadScene(0);
        OfficeScenes.Happiness.Value = happiness;
        EngineHost.Step();
    }

    static T Get<T>(string name) => Runner.FindAny(name).GetComponent<T>();
    static string Message => Get<Text>("Message").text;
    static string Countdown => Get<TMP_Text>("CountDown").text;
    static string Icon => Get<Image>("HappyIcon").sprite.name;
    static string Screen => Get<SpriteRenderer>("Computer").sprite.name;
    /// <summary>
    /// This animator flag is set first, and OfficeScenes.BossTurned follows it between 20 and 30
    /// frames later (see Boss), so slacking while only this is true still goes unnoticed.
    /// </summary>
    static bool BossTurning => Get<Animator>("Boss").GetBool("回头");

    static void StepUntil(Func<bool> done, int max = 4000)
    {
        // done is checked before each step, so nothing runs if it already holds; the assertion
        // fails once max steps have run with done still false, e.g. max 200 allows exactly 200
        // steps.
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < max, "never happened");
            EngineHost.Step();
        }
    }

    // Holds the slack key each frame the boss is not turning round, as a watchful player does.
    static void SlackSafely(Func<bool> done, Action each = null)
    {
        StepUntil(() =>
        {
            each?.Invoke();
            // each runs before the keys change, so it sees the state left by the previous frame;
            // an empty array releases space.
            EngineHost.Hold(BossTurning ? new string[0] : new[] { "space" });
            return done();
        });
    }

    [Fact]
    public void ARound()
    {
        Open();
        Assert.Equal("60", Countdown);
        Assert.StartsWith("工作画面", Screen);
        Assert.Equal(Color.black, Get<TMP_Text>("CountDown").color);
        EngineHost.Hold("space");
        EngineHost.Step(10);
        Assert.StartsWith("摸鱼画面", Screen);
        // Music is muted while slacking and back at volume 1 once working (checked below).
        Assert.Equal(0, Get<AudioSource>("BGM").volume);
        Assert.True(OfficeScenes.Happiness.Value > 0);
        StepUntil(() => Message.StartsWith(CaughtText));
        float happiness = OfficeScenes.Happiness.Value;
        string stopped = Countdown;
        // Sixty more frames leave the caught countdown frozen.
        EngineHost.Step(60);
        Assert.Equal(stopped, Countdown);

        // The reset event starts a new round: full countdown, happiness from zero.
        OfficeScenes.ResetRound.Raise();
        EngineHost.Step();
        Assert.Equal("60", Countdown);
        // Space is released only once the boss faces away again, so letting go is not seen.
        StepUntil(() => !OfficeScenes.BossTurned.Value);
        EngineHost.Hold();
        EngineHost.Step();
        Assert.StartsWith("工作画面", Screen);
        Assert.Equal(1, Get<AudioSource>("BGM").volume);
        EngineHost.Hold("space");
        EngineHost.Step(10);
        // The upper bound of half the earlier value shows happiness restarted from zero instead of
        // carrying over.
        Assert.InRange(OfficeScenes.Happiness.Value, 0.001f, happiness / 2);
        EngineHost.Step(40);
        Assert.Equal("59", Countdown);
    }

    [Fact]
    public void SlackKey()
    {
        Open();
        // The key sound plays from the InputManager object only while space is held.
        AudioSource sound = Get<AudioSource>("InputManager");
        EngineHost.Hold("space");
        EngineHost.Step();
        Assert.True(OfficeScenes.Slacking.Value);
        Assert.True(sound.isPlaying);
        EngineHost.Hold();
        EngineHost.Step();
        Assert.False(OfficeScenes.Slacking.Value);
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void Boss()
    {
        Open();
        StepUntil(() => BossTurning);
        EngineHost.Step(20);
        Assert.False(OfficeScenes.BossTurned.Value);
        EngineHost.Step(10);
        Assert.True(OfficeScenes.BossTurned.Value);
        StepUntil(() => !OfficeScenes.BossTurned.Value);
        // When BossTurned clears, the animator flag is off as well, and a new turn follows within
        // 200 frames.
        Assert.False(BossTurning);
        StepUntil(() => BossTurning, 200);
    }

    [Fact]
    public void Employee()
    {
        Open();
        Transform employee = Runner.FindAny("Employee").transform;
        // Timeline: still at the origin after 44 frames, partway to x 4 by frame 94, at (4,0,0) by
        // 154, back at the origin by 224 and moving out again by 274.
        EngineHost.Step(44);
        Assert.Equal(Vector3.zero, employee.position);
        EngineHost.Step(50);
        Assert.InRange(employee.position.x, 1f, 3.9f);
        EngineHost.Step(60);
        Assert.Equal(new Vector3(4, 0, 0), employee.position);
        EngineHost.Step(70);
        Assert.Equal(Vector3.zero, employee.position);
        EngineHost.Step(50);
        Assert.True(employee.position.x > 1);
        // One set to move from Start
        Employee late = null;
        // The fields are set by name on the new component, and ActiveType.Start makes it start
        // moving without waiting, so 10 frames already carry it past x 1.
        EngineHost.Build(() => late = SceneFields.Set(new GameObject("Late").AddComponent<Employee>(),
            "targetTransform", Runner.FindAny("EmployeeTarget").transform, "activeType", GARTADOR.Enum.ActiveType.Start));
        EngineHost.Step(10);
        Assert.InRange(late.transform.position.x, 1f, 3f);
    }

    [Fact]
    public void NameEntry()
    {
        Open();
        Runner.Run("1 type=NameField:Bob");
        // Any non-empty name shows the Next button and stores the name; typing again overwrites
        // it.
        Assert.True(Runner.FindAny("Next").activeSelf);
        Assert.Equal("Bob", OfficeScenes.PlayerName.Value);
        Runner.Run("1 type=NameField:Ann");
        Assert.Equal("Ann", OfficeScenes.PlayerName.Value);
    }

    [Fact]
    public void StartCloseButton()
    {
        Open();
        int raised = 0;
        OfficeScenes.ResetRound.OnRaised += () => raised++;
        Runner.Run("100 type=NameField:Bob");
        // After this script's 100 frames the countdown reads 58, so the round is already running
        // before Next is clicked.
        Assert.Equal("58", Countdown);
        Runner.Run("1 click=Next");
        Runner.Run("1 click=Close");
        Assert.Equal(1, raised);
        Assert.Equal("60", Countdown);
        // Close raises ResetRound once and hides itself, so the second click below raises nothing.
        Assert.False(Runner.FindAny("Close").activeSelf);
        Runner.Run("1 click=Close");
        Assert.Equal(1, raised);
    }

    [Fact]
    public void Utilities()
    {
        Open();
        // SetActive on Awake, without delay
        GameObject hidden = new GameObject("Hidden");
        // Adding the component deactivates the object right away, with no frame stepped.
        hidden.AddComponent<SetActive>();
        Assert.False(hidden.activeSelf);
        EngineHost.Step(140);
        // Tip appears by frame 140 and is hidden again 10 frames later.
        Assert.True(Runner.FindAny("Tip").activeSelf);
        EngineHost.Step(10);
        Assert.False(Runner.FindAny("Tip").activeSelf);

        Assert.Contains("Application.Quit called", Printed.By(() => Runner.Run("1 click=Quit")));

        GameObject manager = Runner.FindAny("GameManager");
        Runner.Run("1 click=Load");
        // Unity's == reports a destroyed object as null, so this shows Load destroyed the old
        // manager at once; Assert.Null would not see that.
        Assert.True(manager == null);
        Assert.Equal("Office", SceneManager.GetActiveScene().name);
        Assert.Equal("60", Countdown);
        foreach (string button in new[] { "LoadScene", "Restart" })
        {
            manager = Runner.FindAny("GameManager");
            // These two buttons act after a delay: the manager still exists after 5 frames and is
            // gone within 10 more, replaced by a new one.
            Runner.Run("5 click=" + button);
            Assert.True(manager != null);
            Runner.Run("10");
            Assert.True(manager == null);
            Assert.NotNull(Runner.FindAny("GameManager"));
        }
    }

    [Fact]
    public void Rules_RoundWonCaughtTimedOut()
    {
        // Won: a watchful player reaches full happiness once; the clock, the music and the boss stop.
        Open();
        int wins = 0;
        OfficeScenes.WinEvent.OnRaised += () => wins++;
        SlackSafely(() => OfficeScenes.Won.Value);
        Assert.StartsWith(WinText, Message);
        Assert.Equal("Happy", Icon);
        string stopped = Countdown;
        EngineHost.Step(200);
        // The win event is raised once, even with 200 further frames run.
        Assert.Equal(1, wins);
        Assert.Equal(stopped, Countdown);
        Assert.False(Get<AudioSource>("BGM").isPlaying);
        Assert.True(Get<Animator>("Player").GetBool("摸鱼成功"));
        Assert.Equal(0, Get<Animator>("Boss").speed);
        // The reset event after a win: the boss turns again and the new round can be won.
        EngineHost.Hold();
        OfficeScenes.ResetRound.Raise();
        StepUntil(() => BossTurning, 200);
        SlackSafely(() => OfficeScenes.Won.Value);
        Assert.Equal(2, wins);

        // Caught: starting to slack while the boss looks; letting go then does not hide it. The
        // happiness tween is null by then, and nothing fails on it.
        Open();
        // Waiting for BossTurned, not just the animator flag, makes the first press of space land
        // while the boss is looking.
        StepUntil(() => OfficeScenes.BossTurned.Value);
        string log = Printed.By(() =>
        {
            EngineHost.Hold("space");
            EngineHost.Step();
            Assert.StartsWith(CaughtText, Message);
            Assert.True(Get<Animator>("Boss").GetBool("发现摸鱼"));
            // Exactly one sound, the boss anger clip, plays on being caught.
            Assert.Equal(OfficeScenes.BossAnger, Get<SoundManager>("SoundManager").LastPlayed.Single());
            EngineHost.Hold();
            EngineHost.Step();
        });
        Assert.DoesNotContain("Error", log);
        Assert.True(OfficeScenes.Slacking.Value);
        // The key sound stops on release even though Slacking stays true.
        Assert.False(Get<AudioSource>("InputManager").isPlaying);

        // Timed out: red from 5, the timeout text at 0.
        Open();
        StepUntil(() => Countdown == "6");
        Assert.Equal(Color.black, Get<TMP_Text>("CountDown").color);
        StepUntil(() => Countdown == "5");
        // Red starts at 5, not 6.
        Assert.Equal(Color.red, Get<TMP_Text>("CountDown").color);
        StepUntil(() => Countdown == "0");
        // One more frame after 0 is needed before the timeout message shows.
        EngineHost.Step();
        Assert.StartsWith(TimeoutText, Message);
        Assert.True(Get<Animator>("Boss").GetBool("发现摸鱼"));
    }

    [Fact]
    public void Rules_HappinessIconBands()
    {
        // At exactly 0.5 the icon is Expressionless and at 0.45 it is Anger, so the band boundary
        // sits at 0.5 and 0.5 itself falls in the upper band.
        Open(0.5f);
        Assert.Equal("Expressionless", Icon);
        Open(0.45f);
        Assert.Equal("Anger", Icon);
        SlackSafely(() => OfficeScenes.Happiness.Value >= 0.55f, () =>
        {
            float h = OfficeScenes.Happiness.Value;
            // Checked each frame while happiness climbs from 0.45 to 0.55, so the icon follows the
            // band in both directions.
            Assert.Equal(h < 0.5f ? "Anger" : "Expressionless", Icon);
        });
        Assert.Equal("Expressionless", Icon);
    }

    [Fact]
    public void Rules_UniqueRandomNumbersOverACycle()
    {
        EngineHost.Seed(3);
        var numbers = new UniqueRandomNumber(5);
        var seen = Enumerable.Range(0, 15).Select(_ => numbers.GetRandomNumber()).ToArray();
        for (int cycle = 0; cycle < 3; cycle++)
        {
            // Each block of 5 draws is a permutation of 0 to 4.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, seen.Skip(cycle * 5).Take(5).OrderBy(n => n));
        }
        // With seed 3 the second cycle comes out in a different order from the first.
        Assert.NotEqual(seen.Take(5), seen.Skip(5).Take(5));
    }

    [Fact]
    public void Rules_EmptyNameField()
    {
        Open();
        Assert.False(Runner.FindAny("Next").activeSelf);
        Runner.Run("1 type=NameField:Bob");
        Runner.Run("1 type=NameField:");
        // An emptied field hides Next again but keeps the last non-empty name.
        Assert.False(Runner.FindAny("Next").activeSelf);
        Assert.Equal("Bob", OfficeScenes.PlayerName.Value);
    }
}
