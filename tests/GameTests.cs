/*
 * Checks the game from outside, mostly by starting it through Program.Main with a scene name and
 * steps such as press, click and wait, then reading what it printed and the objects left behind.
 * Console output is redirected into a StringWriter, and Printed cuts out only the text written
 * during one action, so each assertion sees just that step. Engine.Run moves the clock on after
 * Main returns, and Field reads private fields through reflection. The prefs file is deleted
 * before each test, and tests run one at a time because they share the console, that file and the
 * objects found through Object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELRAVAN;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the scenes that the start builds and the steps of its command line.</summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own writer and starts with
    /// no saved level.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
    }

    private string Printed(Action action)
    {
        // The length before the action is the start offset; if 40 characters were already written
        // and the action writes "quit\n", only "quit\n" is returned.
        var from = output.GetStringBuilder().Length;
        action();
        return output.ToString()[from..];
    }

    /// <summary>Runs the start with these arguments; returns what it printed.</summary>
    private string Play(params string[] args) => Printed(() => Program.Main(args));

    /// <summary>
    /// Continues the game already started by Play, returning only what these extra seconds print.
    /// </summary>
    private string Run(float seconds) => Printed(() => Engine.Run(seconds));

    /// <summary>
    /// A misspelled name makes GetField return null, so GetValue throws; a wrong T fails on the
    /// cast.
    /// </summary>
    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    /// <summary>
    /// Only x and y are compared, because the Vector3 converts implicitly to a Vector2 and drops z.
    /// </summary>
    private static void Near(float x, float y, Vector3 position, float within = 0.05f) =>
        Assert.True(Vector2.Distance(position, new Vector2(x, y)) < within, $"{position} is not near ({x}, {y})");

    private static void InOrder(string shown, params string[] parts)
    {
        // A missing part gives -1. Only the first index is checked against -1, but a later -1
        // still fails because every index must be greater than the one before it: indexes 10, 25,
        // 40 pass, and 10, -1 fails.
        var at = parts.Select(p => shown.IndexOf(p)).ToList();
        Assert.True(at[0] >= 0 && at.Zip(at.Skip(1)).All(p => p.First < p.Second), string.Join(" < ", parts));
    }

    /// <summary>
    /// The object is found again on each use, so after a reload this gives the new hero. Bubble
    /// below is null once no bullet exists.
    /// </summary>
    private static Player Hero => Object.FindObjectOfType<Player>();
    private static Bullet Bubble => Object.FindObjectOfType<Bullet>();

    [Fact]
    public void ProgressIsSavedAndLoadedBackWithOneAtFirst()
    {
        // The level is saved through one DataManager and read through another, which shows the
        // value is kept in PlayerPrefs and not on the instance.
        var data = new GameObject().AddComponent<DataManager>();
        Assert.Equal(1, data.LoadCurrentLevel());
        data.SaveCurrentLevel(3);
        Assert.Equal(3, new GameObject().AddComponent<DataManager>().LoadCurrentLevel());
    }

    [Fact]
    public void StartButtonLoadsGameAndQuitEndsTheProgram()
    {
        Play("press:start");
        Assert.Equal(0.9f, Object.FindObjectOfType<Image>().color.r);
        // The Game scene is not loaded by press:start itself; its line appears only once the clock
        // runs on.
        Assert.Contains("scene: Game", Run(0.1f));
        Assert.Equal("scene: Loading\nquit\n", Play("press:quit", "wait:1"));
    }

    [Fact]
    public void StoryWalksShakesAndRaisesTheNpc()
    {
        // After 2 s the walker is at (0, -1). The next 0.5 s prints nothing while the camera is
        // off centre. The two notices follow 1.2 s and 1 s later, and by then the NPC sprite
        // stands at (3, 0.86) and the camera is back at the origin.
        Play("Story", "wait:2");
        Near(0, -1, Object.FindObjectOfType<PlayerMoveStory>().transform.position);
        Assert.True(Run(0.5f) == "" && Camera.main.transform.position.magnitude > 0);
        Assert.Equal("text Notice: What's going on?\n", Run(1.2f));
        Assert.Equal("text Notice: I have to find a way to escape\n", Run(1));
        Near(3, 0.86f, Object.FindObjectOfType<SpriteRenderer>().transform.position);
        Near(0, 0, Camera.main.transform.position);
    }

    [Fact]
    public void LevelStartsAfterTheCountdownAndIgnoresEarlierClicks()
    {
        // Each wait prints one status line, and the clock adds up to 0.90, 1.90, 2.90, 3.40 and
        // 3.60. Both clicks fall while the state is still None, and bullets stay at 7, so neither
        // click fired.
        var shown = Play("Game", "click:1,1", "wait:0.9", "wait:1", "wait:1", "wait:0.5", "click:1,1", "wait:0.2");
        Assert.Equal(@"scene: Game
text LevelText: 1
text CountdownText: 3
sound: ting
t=0.90 scene=Game state=None level=1 player=(0.00,0.00) bullets=7 room=0
text CountdownText: 2
sound: ting
t=1.90 scene=Game state=None level=1 player=(0.00,0.00) bullets=7 room=0
text CountdownText: 1
sound: ting
t=2.90 scene=Game state=None level=1 player=(0.00,0.00) bullets=7 room=0
sound: ting
t=3.40 scene=Game state=None level=1 player=(0.00,0.00) bullets=7 room=0
t=3.60 scene=Game state=Playing level=1 player=(0.00,0.20) bullets=7 room=0
", shown);
        // canvasNoti is private, so it is read through Field; it must be hidden once play begins.
        Assert.False(Field<GameObject>(Object.FindObjectOfType<GameSceneController>(), "canvasNoti").activeSelf);
    }

    [Fact]
    public void CompletedGameShowsCongratulationsAndNoLayout()
    {
        // Saving level 4 starts the game as completed, with no ting, a Destroyed state and every
        // layout inactive.
        PlayerPrefs.SetInt("currentLevel", 4);
        var shown = Play("Game", "wait:4");
        Assert.Contains("text CountdownText: Congratulations! You have completed the game!\nsound: winGame\n", shown);
        Assert.DoesNotContain("ting", shown);
        Assert.Contains("state=Destroyed", shown);
        Assert.All(Field<List<GameObject>>(Object.FindObjectOfType<Room>(), "levels"), l => Assert.False(l.activeSelf));
    }

    [Fact]
    public void RoomTurnsThroughItsListUntilTheLevelEnds()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        // On level 3 the room value goes from 315 to 51 while the hero falls from 0.88 to -3.12
        // and then to -6.04. At that point the state is Destroyed with level 4, only the third
        // layout is active and only the third icon is at full alpha.
        var shown = Play("Game", "wait:6.1", "wait:2", "wait:2.5");
        var room = Object.FindObjectOfType<Room>();
        Assert.Equal(new[] { false, false, true }, Field<List<GameObject>>(room, "levels").Select(l => l.activeSelf));
        Assert.Contains("state=Playing level=3 player=(0.00,0.88) bullets=7 room=315\n", shown);
        Assert.Contains("state=Playing level=3 player=(0.00,-3.12) bullets=7 room=51\n", shown);
        Assert.EndsWith("state=Destroyed level=4 player=(0.00,-6.04) bullets=7 room=51\n", shown);
        Assert.Equal(new[] { 0.1f, 0.1f, 1, 0.1f }, Field<List<Image>>(room, "iconRotate").Select(i => i.color.a));
        Assert.True(Object.FindObjectOfType<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ClickDuringPlayFiresABubbleAndShrinksTheHero()
    {
        // A click after play has started costs one bullet, taking the weight from 7 to 6. The
        // avatar's x scale follows the bullets left: 0.5 + 0.5 * 6 / 7 ≈ 0.929.
        var shown = Play("Game", "wait:3.6", "click:2,2", "wait:0.3");
        Assert.Contains("sound: shoot_1", shown);
        Assert.Equal(6, Hero.Weight);
        Assert.Equal(0.5f + 0.5f * 6 / 7, Field<Transform>(Hero, "avatar").localScale.x, 3);
        Assert.True(Bubble.transform.position.x > 1);
    }

    [Fact]
    public void BubbleStopsAsAStoneAtTheClickedPoint()
    {
        // One second after the click, the bubble is within 0.25 of the clicked point and has
        // turned to the Stone layer.
        Play("Game", "wait:3.6", "click:2,2", "wait:1");
        Near(2, 2, Bubble.transform.position, 0.25f);
        Assert.Equal(LayerMask.NameToLayer("Stone"), Bubble.gameObject.layer);
    }

    [Fact]
    public void BubbleBouncesOnceOffAnObstacleAndBreaksOnATrap()
    {
        // Split gives one more piece than there are matches, so a single element after [1..] means
        // exactly one "reach obstacle!" line.
        Assert.Single(Play("Game", "wait:3.6", "click:-3,4", "wait:1.5").Split("reach obstacle!")[1..]);
        // The bubble ends between 0.95 and 1.05 from (-3, 4): close to the click but not on it,
        // because of the bounce.
        Near(-3, 4, Bubble.transform.position, 1.05f);
        Assert.True(Vector2.Distance(Bubble.transform.position, new Vector2(-3, 4)) > 0.95f);
        Assert.Equal(LayerMask.NameToLayer("Stone"), Bubble.gameObject.layer);
        // Bubble is looked up after this second run, which must leave no bubble.
        Assert.Contains("sound: breakBubble_", Play("Game", "wait:3.6", "click:3,4", "wait:1.5"));
        Assert.Null(Bubble);
    }

    [Fact]
    public void StoneBouncesTheHeroAndGivesTheBulletBack()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        // On level 3 a shot down at (0, -2) first sends the hero downward with one bullet spent.
        // Within 2 more seconds the bubble breaks, the hero moves up, the weight is back to 7 and
        // the avatar scale is back to 1.
        Play("Game", "wait:3.6", "click:0,-2", "wait:2");
        Assert.True(Hero.rb2D.velocity.y < 0, "bounced off the obstacle");
        Assert.Equal(6, Hero.Weight);
        Assert.Contains("sound: breakBubble_", Run(2));
        Assert.True(Hero.rb2D.velocity.y > 0, "bounced off the stone");
        Assert.Equal(7, Hero.Weight);
        Assert.Equal(1, Field<Transform>(Hero, "avatar").localScale.x, 3);
        Assert.Null(Bubble);
    }

    /// <summary>
    /// Builds seven shots once play has begun: six clicks at (5, 0), then last, each followed by
    /// wait. Shots("click:0,-2") gives Game, wait:3.6, six pairs of click:5,0 and wait:0.1, then
    /// click:0,-2 and wait:0.1, which makes 16 entries.
    /// </summary>
    private static string[] Shots(string last, string wait = "wait:0.1") =>
        new[] { "Game", "wait:3.6" }.Concat(Enumerable.Range(0, 7).SelectMany(i => new[] { i < 6 ? "click:5,0" : last, wait })).ToArray();

    [Fact]
    public void EmptyGunCountsDownAndKillsTheHero()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        // An eighth click follows the seven shots. The bullet-shortage log and the warnings 3, 2,
        // 1 must appear, the hero must still be alive after the 2.8 s wait, and death comes in the
        // next half second.
        var shown = Play(Shots("click:5,0").Append("click:5,0").Append("wait:2.8").ToArray());
        Assert.Contains("log: Not enought bullet!", shown);
        InOrder(shown, "text WarningText: 3", "text WarningText: 2", "text WarningText: 1");
        Assert.DoesNotContain("Died", shown);
        Assert.Contains("log: Player Died!!!\nsound: loseLevel\n", Run(0.5f));
        Assert.Equal(GameStates.Destroyed, Singleton<GameController>.Instance.GameStates);
    }

    [Fact]
    public void StoneCollectedBeforeTheEndStopsTheCountdown()
    {
        PlayerPrefs.SetInt("currentLevel", 3);
        // Here the seventh shot goes to (0, -2), and its stone returns before the countdown ends.
        // The warning reaches 2, the hero survives and the countdown text is hidden.
        var shown = Play(Shots("click:0,-2").Append("wait:3.5").ToArray());
        Assert.Contains("text WarningText: 2", shown);
        Assert.DoesNotContain("Died", shown);
        Assert.False(Field<Gun>(Hero, "gun").countdownText.gameObject.activeSelf);
    }

    [Fact]
    public void SpikeKillsTheHeroAndTheLevelIsPlayedAgain()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        // On level 2 the hero is damaged and dies within 5.2 s with health 0. The same level loads
        // again 1.2 to 1.4 s later with a fresh countdown.
        InOrder(Play("Game", "wait:5.2"), "log: Player take 1 damage!", "log: Player Died!!!", "sound: loseLevel", "state=Destroyed level=2");
        Assert.Equal(0, Hero.health);
        Assert.DoesNotContain("scene", Run(1.2f));
        Assert.Contains("scene: Game\ntext LevelText: 2\ntext CountdownText: 3\nsound: ting", Run(0.2f));
    }

    [Fact]
    public void DoorPullsTheHeroInAndTheNextLevelLoads()
    {
        // By 5.1 s on level 1 the hero cannot fly and has stopped, but winLevel sounds only in the
        // next 0.7 s. About 0.2 s after that the hero is near (0, 4), level 2 is saved, and Game
        // reloads 1.5 to 1.7 s after the win sound.
        Assert.DoesNotContain("winLevel", Play("Game", "wait:5.1"));
        Assert.False(Hero.CanFly);
        Assert.Equal(0, Hero.rb2D.velocity.magnitude);
        Assert.Equal("sound: winLevel\n", Run(0.7f));
        Run(0.2f);
        Near(0, 4, Hero.transform.position, 0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        Assert.DoesNotContain("scene", Run(1.3f));
        Assert.Contains("scene: Game\ntext LevelText: 2", Run(0.2f));
        PlayerPrefs.DeleteAll();
        // With prefs cleared, level 1 is replayed with all seven shots fired 0.02 s apart, and it
        // must not be lost. Split on "scene: Game" leaving one piece after [2..] means the scene
        // loaded exactly twice.
        var emptied = Play(Shots("click:5,0", "wait:0.02").Append("wait:3.5").ToArray());
        Assert.DoesNotContain("loseLevel", emptied);
        Assert.Single(emptied.Split("scene: Game")[2..]);
    }

    [Fact]
    public void SecondStartContinuesAtTheSavedLevel()
    {
        // Six seconds of level 1 are enough to save level 2, so the next Play starts there.
        Play("Game", "wait:6");
        Assert.Contains("text LevelText: 2", Play("Game", "wait:0.1"));
    }

    [Fact]
    public void WinSceneJumpsTheHeroIntoTheDoorAndLoadsGame()
    {
        // Win scene timeline: the hero has scale 1 at 0.3 s. By 1.3 s the hero is at the origin,
        // the camera is away from it and the door has scale 0. The door has grown to 1 by 3.9 s,
        // the hero is shrinking by 5.6 s, and Game loads within 0.1 s more with the hero hidden.
        Play("Win", "wait:0.3");
        var win = Object.FindObjectOfType<WinUI>();
        Transform hero = Field<Transform>(win, "playerTransform"), door = Field<Transform>(win, "doorTransform");
        Assert.Equal(1, hero.localScale.x, 3);
        Run(1);
        Near(0, 0, hero.position);
        Assert.True(Camera.main.transform.position.magnitude > 0);
        Assert.Equal(0, door.localScale.x);
        Run(2.6f);
        Assert.Equal(1, door.localScale.x, 3);
        Run(1.7f);
        Assert.True(hero.localScale.x < 1);
        Assert.Contains("scene: Game", Run(0.1f));
        Assert.False(hero.gameObject.activeSelf);
    }

    [Fact]
    public void MaskSlidesTheBarsInRunsTheCallbackAndResets()
    {
        Play("Game", "wait:0.1");
        var mask = Singleton<MaskCtrl>.Instance;
        var called = false;
        // Halfway through, both bars lie between their ends and the callback has not run yet. By
        // 1.02 s it has run, both bars are hidden, and they are back at 400 and -400.
        mask.PlayAnim(() => called = true);
        Run(0.5f);
        Assert.False(called);
        Assert.InRange(mask.top.anchoredPosition.y, -250, 390);
        Assert.InRange(mask.bot.anchoredPosition.y, -390, 250);
        Run(0.52f);
        Assert.True(called);
        Assert.False(mask.top.gameObject.activeSelf || mask.bot.gameObject.activeSelf);
        Assert.Equal(400, mask.top.anchoredPosition.y);
        Assert.Equal(-400, mask.bot.anchoredPosition.y);
    }

    [Fact]
    public void SoundsOverlapMusicPlaysAndNoSourceIsSilent()
    {
        Play("Game", "wait:0.1");
        var sound = Singleton<SoundManagerCustom>.Instance;
        // Two identical sounds both print, so a second one does not cut off the first.
        Assert.Equal("sound: shoot_1\nsound: shoot_1\nmusic: background\n", Printed(() =>
        {
            sound.PlaySound(sound.shoot_1);
            sound.PlaySound(sound.shoot_1);
            sound.PlayMusic(sound.background);
        }));
        // A fresh manager built outside the scene prints nothing, even when given the loaded
        // manager's clips.
        var silent = new GameObject().AddComponent<SoundManagerCustom>();
        Assert.Equal("", Printed(() =>
        {
            silent.PlaySound(sound.ting);
            silent.PlayMusic(sound.background);
        }));
    }
}
