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

    public GameTests()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
    }

    /// <summary>Runs the start with these arguments; returns what it printed.</summary>
    private string Play(params string[] args)
    {
        var from = output.GetStringBuilder().Length;
        Program.Main(args);
        return output.ToString()[from..];
    }

    private string Run(float seconds)
    {
        var from = output.GetStringBuilder().Length;
        Engine.Run(seconds);
        return output.ToString()[from..];
    }

    private static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    private static void Near(float x, float y, Vector3 position, float within = 0.05f) =>
        Assert.True(Vector2.Distance(position, new Vector2(x, y)) < within, $"{position} is not near ({x}, {y})");

    private static Player Hero => Object.FindObjectOfType<Player>();
    private static Bullet Bubble => Object.FindObjectOfType<Bullet>();

    [Fact]
    public void ProgressIsSavedAndLoadedBackWithOneAtFirst()
    {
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
        Assert.Contains("scene: Game", Run(0.1f));
        Assert.Equal("scene: Loading\nquit\n", Play("press:quit", "wait:1").Replace("\r", ""));
    }

    [Fact]
    public void StoryWalksShakesAndRaisesTheNpc()
    {
        Play("Story", "wait:2");
        Near(0, -1, Object.FindObjectOfType<PlayerMoveStory>().transform.position);
        Assert.True(Run(0.5f) == "" && Camera.main.transform.position.magnitude > 0);
        Assert.Equal("text Notice: What's going on?\n", Run(1.2f));
        Assert.Equal("text Notice: I have to find a way to escape\n", Run(1));
        Near(3, 0.86f, Object.FindObjectOfType<SpriteRenderer>().transform.position);
        Near(0, 0, Camera.main.transform.position);
    }
}
