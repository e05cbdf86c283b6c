using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The host is one static engine: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game from Title as the example does and plays it a frame at a time.</summary>
static class Play
{
    /// <summary>Title, Action1, then SampleScene's first frame. Monsters stay away unless asked for.</summary>
    public static void Start(bool monsters = false)
    {
        Host.quit = false;
        UnityEngine.Random.InitState(1);
        Game.Register();
        Host.Load("Title");
        Run("Action1");
        loaded = Host.frame;
        Run("");
        UnityEngine.Object.FindObjectOfType<MonsterSpawner>().enabled = monsters;
        Host.Said.Clear();
    }

    static int loaded;

    /// <summary>Frames run since SampleScene was loaded.</summary>
    public static int SceneFrames => Host.frame - loaded;

    public static void Run(string input, int frames = 1)
    {
        for (int i = 0; i < frames; i++) Host.Frame(input);
    }

    /// <summary>Feeds the input until the condition holds; fails after the limit.</summary>
    public static void Until(string input, Func<bool> done, int limit = 300)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < limit, "did not happen within " + limit + " frames");
            Host.Frame(input);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name);

    public static PlayerController Player(int nr) => Find("Player" + nr).GetComponent<PlayerController>();

    public static MikoshiMovement Shrine => UnityEngine.Object.FindObjectOfType<MikoshiMovement>();

    public static float FireAngle => Find("Bonfire").GetComponent<Light>().spotAngle;

    public static bool Heard(string sound) => Host.Said.Any(l => l.EndsWith("sound " + sound));

    /// <summary>Both sticks pushed the same way.</summary>
    public static string Push(Vector2 dir) =>
        $"Horizontal1={dir.x} Vertical1={dir.y} Horizontal2={dir.x} Vertical2={dir.y}";

    /// <summary>Player 1 walks left to the first piece of wood and takes it.</summary>
    public static void TakeWood()
    {
        var p1 = Player(1);
        Until("Horizontal1=-1", () => p1.AButton.activeSelf);
        Run("Action1");
    }

    /// <summary>Player 1, holding wood, walks right until it touches the shrine.</summary>
    public static void WalkToShrine()
    {
        Run("Horizontal1=1");
        Until("Horizontal1=1", () => Player(1).AButton.activeSelf);
    }

    /// <summary>Player 1 walks right into the carry area and takes the slot on its side.</summary>
    public static void TakeLeftSlot()
    {
        var p1 = Player(1);
        Until("Horizontal1=1", () => p1.AButton.activeSelf);
        Run("Action1");
    }

    /// <summary>Player 2 walks left into the carry area and takes the slot on its side.</summary>
    public static void TakeRightSlot()
    {
        var p2 = Player(2);
        Until("Horizontal2=-1", () => p2.AButton.activeSelf);
        Run("Action2");
    }

    public static void CarryBoth()
    {
        TakeLeftSlot();
        TakeRightSlot();
    }

    /// <summary>The carried shrine is pushed straight at the lantern until it is lit.</summary>
    public static void CarryTo(string lanternName)
    {
        var lantern = Find(lanternName).GetComponent<Lantern>();
        for (int i = 0; !lantern.isLit; i++)
        {
            Assert.True(i < 300, lanternName + " was not reached");
            Run(Push(((Vector2)lantern.transform.position - (Vector2)Shrine.transform.position).normalized));
        }
    }
}
