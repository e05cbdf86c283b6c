// The start: does Unity's part. It builds the game's two scenes in code, reads standard input one
// line a frame, steps the frames until the input ends or the game quits, then prints the screen.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Register has to run before Host.Load, which looks the scene up by name. The loop runs one
    /// frame per input line and stops at the end of input or once Application.Quit sets Host.quit.
    /// The screen is printed only once, after the last frame.
    /// </summary>
    public static void Main()
    {
        Register();
        Host.Load("Title");
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null) Host.Frame(line);
        Console.Write(Host.Screen());
    }

    public static void Register()
    {
        // The keys are the names Host.Load and SceneManager.LoadScene look up; a name with no
        // entry makes Host.Load's dictionary lookup throw.
        Host.Scenes["Title"] = BuildTitle;
        Host.Scenes["SampleScene"] = BuildSampleScene;
    }

    static void BuildTitle()
    {
        var title = Make("Title", 0, 0);
        title.AddComponent<Title>();
        title.AddComponent<Text>().text = "Press Action1 or Action2";
    }

    static void BuildSampleScene()
    {
        var manager = Make("GameManager", 0, 0).AddComponent<GameManager>();

        // The shrine: solid body, carry area, the two carry slots, the bonfire and the antenna.
        var shrine = Make("Mikoshi", 0, 0);
        // Kinematic, so AddForce leaves its velocity unchanged; the Host still moves it by any
        // velocity it has, and drag 10 damps that velocity.
        Body(shrine, 10).isKinematic = true;
        shrine.AddComponent<SpriteRenderer>();
        shrine.AddComponent<OrderedSprite>();
        shrine.AddComponent<Animator>();
        // A contact with the radius 2.5 circle always counts as a trigger, since the Host sends
        // trigger messages when either side is one. Only the radius 1 circle can give collision
        // messages. The Host never pairs two colliders of one object, so these two never touch.
        Circle(shrine, 1, false);
        Circle(shrine, 2.5f, true);
        var mikoshi = shrine.AddComponent<MikoshiMovement>();
        mikoshi.Force = 300;
        mikoshi.maxVel = 2;
        mikoshi.moveTowardsCarryPosSpeed = 0.5f;
        // The slot sprites sit 1.5 to each side of the shrine and start hidden; the tests expect
        // the left one near the shrine's position minus 1.5 while it is carried.
        mikoshi.LeftPlayerSprite = Make("LeftPlayerSprite", -1.5f, 0, shrine).AddComponent<SpriteRenderer>();
        mikoshi.RightPlayerSprite = Make("RightPlayerSprite", 1.5f, 0, shrine).AddComponent<SpriteRenderer>();
        mikoshi.LeftPlayerSprite.gameObject.SetActive(false);
        mikoshi.RightPlayerSprite.gameObject.SetActive(false);

        var fire = Make("Bonfire", 0, 0.5f, shrine);
        var bonfire = fire.AddComponent<Bonfire>();
        // Host.Set writes these by reflection, so each string must match a Bonfire field name
        // exactly; an unknown name makes GetField return null and the SetValue call throw.
        Host.Set(bonfire, "VANISH_SPEED", 1f);
        Host.Set(bonfire, "BONFIRE_MAX", 50f);
        Host.Set(bonfire, "BONFIRE_GAIN", 15f);
        Host.Set(bonfire, "BONFIRE_LOOSE", 10f);
        Host.Set(bonfire, "BONFIRE_THRESHOLD", new float[] { 0, 15, 30 });
        Host.Set(bonfire, "LIGHT_RATE", 1f);
        Host.Set(bonfire, "MINIMUM_LIGHT_ANGLE", 20f);
        Host.Set(bonfire, "refSpotLight", fire.AddComponent<Light>());
        Host.Set(bonfire, "refSoundDamage", Sound("FireDamageSound", fire));
        Host.Set(bonfire, "refSoundBurn", Sound("FireBurnSound", fire));

        var antenna = Make("AntennaLight", 0, 1.5f, shrine);
        antenna.AddComponent<SpriteRenderer>();

        for (int nr = 1; nr <= 2; nr++) Player(nr, nr == 1 ? -4 : 4);

        foreach (var (x, y) in new[] { (-7f, 0f), (7f, 0f), (0f, -5f) })
        {
            var wood = Make("Wood", x, y);
            wood.AddComponent<Wood>();
            wood.AddComponent<SpriteRenderer>();
            wood.AddComponent<OrderedSprite>();
            Circle(wood, 0.5f, true);
        }

        var lanterns = new Lantern[4];
        var spots = new[] { (12f, 0f), (0f, 12f), (-12f, 0f), (0f, -12f) };
        // Four lanterns stand 12 units from the origin, one on each axis. The tests find each
        // light with GetComponentInChildren, so it has to be a child of its lantern.
        for (int i = 0; i < 4; i++)
        {
            var go = Make("Lantern" + (i + 1), spots[i].Item1, spots[i].Item2);
            Make("LanternLight", 0, 1, go).AddComponent<Light>().intensity = 2;
            lanterns[i] = go.AddComponent<Lantern>();
            lanterns[i].MikoshiRadius = 2;
            Host.Set(lanterns[i], "refSoundLight", go.AddComponent<AudioSource>());
        }

        var spawner = Make("MonsterSpawner", 0, 0).AddComponent<MonsterSpawner>();
        spawner.Radius = 8;
        spawner.SpawnTimeRange = new Vector2(10, 20);
        var monster = Make("Monster", 0, 0);
        Body(monster, 0);
        monster.AddComponent<SpriteRenderer>();
        monster.AddComponent<SimpleAnimation>();
        Circle(monster, 0.5f, false);
        // Host.Prefab takes the monster out of the scene, so it neither updates nor shows; the
        // copies made from it appear as Monster(Clone).
        spawner.MonsterPrefab = Host.Prefab(monster.AddComponent<Monster>());
        // Setting Velocity after Prefab still reaches each copy, since Instantiate copies the
        // template's fields when it runs.
        spawner.MonsterPrefab.Velocity = 1.5f;

        var floor = Make("Floor", 0, 0).AddComponent<Floor>();
        // The tests expect rows at y = 3.2, 1.6, 0 and -1.6, with tiles from x = -9.6 every 6.4.
        floor.leftCeil = new Vector2(-9.6f, 3.2f);
        floor.rightFloor = new Vector2(9.6f, -3.2f);
        floor.tiles = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            floor.tiles[i] = Make("Tile" + (i + 1), 0, 0);
            floor.tiles[i].AddComponent<SpriteRenderer>().sortingOrder = -100000;
        }

        // The manager's references are set last, once every object they point at exists; the
        // AntennaLight component is only added here.
        Host.Set(manager, "refLantern", lanterns);
        Host.Set(manager, "refBonfire", bonfire);
        Host.Set(manager, "refAntenna", antenna.AddComponent<AntennaLight>());
        Host.Set(manager, "refGameOverUI", Label("GameOverText", "Game Over"));
        Host.Set(manager, "refGameCompleteUI", Label("GameCompleteText", "Game Complete"));
    }

    static void Player(int nr, float x)
    {
        var go = Make("Player" + nr, x, 0);
        Body(go, 10);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<SimpleAnimation>();
        go.AddComponent<OrderedSprite>();
        Circle(go, 0.5f, false);
        var player = go.AddComponent<PlayerController>();
        player.PlayerNR = nr;
        player.Force = 300;
        player.maxVel = 3;
        player.CarryWoodSprite = Make("CarryWoodSprite", 0, 0.8f, go).AddComponent<SpriteRenderer>();
        player.AButton = Make("AButton", 0, 1.6f, go);
        player.AButton.AddComponent<SpriteRenderer>();
        Host.Set(player, "refSoundStunned", Sound("Player" + nr + "StunSound", go));
        Host.Set(player, "refSoundTakeWood", Sound("Player" + nr + "TakeWoodSound", go));
    }

    /// <summary>
    /// SetParent keeps the world position, so the local position is set after parenting to make x
    /// and y relative to the parent; with no parent they are world coordinates.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// The Host divides the velocity by 1 + drag × 0.1 each frame, so drag 10 halves it every frame
    /// and drag 0 keeps it.
    /// </summary>
    static Rigidbody2D Body(GameObject go, float drag)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.drag = drag;
        return body;
    }

    static void Circle(GameObject go, float radius, bool trigger)
    {
        var circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
    }

    static AudioSource Sound(string name, GameObject parent) => Make(name, 0, 0, parent).AddComponent<AudioSource>();

    static Text Label(string name, string text)
    {
        var label = Make(name, 0, 0).AddComponent<Text>();
        label.text = text;
        return label;
    }
}
