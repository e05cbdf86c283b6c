/*
 * Each test plays the game a frame at a time through the Host and checks what the scripts did:
 * positions, animation states, sprite and text flags, sound lines and the printed screen. A frame
 * lasts 0.1 s, so each speed or rate becomes a per-frame amount, such as 0.3 per frame at maxVel
 * 3. The Play helper starts scenes, feeds input words and runs frames until a condition holds. The
 * expected numbers follow from the values Game.cs sets.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, played from Title.</summary>
public class JobTests
{
    [Fact]
    public void Title_action_starts_the_sample_scene()
    {
        // Register and Load repeat Main's start. Three empty frames leave the title up. Action2
        // loads SampleScene at the end of its own frame, since LoadScene only takes effect there.
        Game.Register();
        Host.Load("Title");
        Play.Run("", 3);
        Assert.NotNull(Play.Find("Title"));
        Play.Run("Action2");
        Assert.Null(Play.Find("Title"));
        Assert.NotNull(Play.Find("GameManager"));
    }

    [Fact]
    public void Walk_each_player_with_its_own_stick()
    {
        Play.Start();
        var p1 = Play.Find("Player1");
        var p2 = Play.Find("Player2");
        // Five frames first let Player1 reach its top speed, so the frame measured next is capped
        // even with a diagonal stick.
        Play.Run("Horizontal1=-1 Vertical1=1", 5);
        Vector2 before = p1.transform.position;
        Play.Run("Horizontal1=-1 Vertical1=1");
        Assert.InRange(((Vector2)p1.transform.position - before).magnitude, 0.29f, 0.301f); // maxVel 3 x 0.1 s
        Assert.True(p1.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal("player_0_walk", p1.GetComponent<SimpleAnimation>().playing);
        // Player2 had no input and stays at its build position (4, 0).
        Assert.Equal(new Vector2(4, 0), (Vector2)p2.transform.position);
        Assert.Equal("player_1_wait", p2.GetComponent<SimpleAnimation>().playing);

        Play.Run("Horizontal2=1", 2);
        Assert.Equal("player_0_wait", p1.GetComponent<SimpleAnimation>().playing);
        Assert.Equal("player_1_walk", p2.GetComponent<SimpleAnimation>().playing);
        Play.Run("Horizontal1=1");
        Assert.False(p1.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void Take_wood_once()
    {
        Play.Start();
        var p1 = Play.Player(1);
        var p2 = Play.Player(2);
        // Player2 is placed beside the wood at (-7, 0), so both players are in reach once Player1
        // has walked there.
        p2.transform.position = new Vector2(-7, 0.5f);
        Play.Until("Horizontal1=-1", () => p1.AButton.activeSelf);
        Assert.True(p2.AButton.activeSelf);

        // Both players press in turn, but only the first taker gets the wood. One of three woods
        // is gone, and Player2 ends with neither wood nor prompt.
        Play.Run("Action1");
        Play.Run("Action2");
        Assert.Equal(2, Host.Screen().Split('\n').Count(l => l.StartsWith("Wood ")));
        Assert.True(p1.CarryWoodSprite.gameObject.activeSelf);
        Assert.False(p2.CarryWoodSprite.gameObject.activeSelf);
        Assert.False(p2.AButton.activeSelf);
        Assert.True(Play.Heard("Player1TakeWoodSound"));
        Assert.False(Play.Heard("Player2TakeWoodSound"));
    }

    [Fact]
    public void Feed_the_fire()
    {
        Play.Start();
        var p1 = Play.Player(1);
        Play.Run("", 200);
        Play.TakeWood();
        Play.WalkToShrine();
        var before = Play.FireAngle;

        Play.Run("Action1");
        Play.Run("");
        Assert.InRange(Play.FireAngle - before, 14.7f, 14.9f); // BONFIRE_GAIN 15 less two frames of burning
        Assert.True(Play.Heard("FireBurnSound"));
        Assert.Contains("triggers=burn", Host.Screen());
        Assert.False(p1.CarryWoodSprite.gameObject.activeSelf);
    }

    [Fact]
    public void Carry_the_shrine_with_both_players()
    {
        Play.Start();
        var shrine = Play.Shrine;
        var p1 = Play.Player(1);
        var p2 = Play.Player(2);
        // With only the left slot taken, the carrier is hidden into the shrine and pushing moves
        // nothing; the shrine needs both slots filled.
        Play.TakeLeftSlot();
        Assert.False(p1.gameObject.activeSelf);
        Assert.Same(p1, shrine.playerLeft);
        Play.Run(Play.Push(new Vector2(1, 0)), 5);
        Assert.Equal(0, shrine.transform.position.x);

        Play.TakeRightSlot();
        Assert.Same(p2, shrine.playerRight);
        Play.Run(Play.Push(new Vector2(1, 0)), 10);
        var x = shrine.transform.position.x;
        Play.Run("Horizontal1=1 Horizontal2=1");
        Assert.InRange(shrine.transform.position.x - x, 0.19f, 0.201f); // maxVel 2 x 0.1 s
        Assert.Equal(1, shrine.GetComponent<Animator>().GetFloat("carrySpeed"));
        // The left slot lies 1.5 to the left of the shrine, where Game.cs built the left slot
        // sprite.
        Vector2 slot = shrine.transform.position + new Vector3(-1.5f, 0, 0);
        Assert.InRange(((Vector2)shrine.LeftPlayerSprite.transform.position - slot).magnitude, 0, 0.25f);

        // Releasing puts Player1 back at its slot. With one carrier left, the shrine stays put and
        // carrySpeed returns to 0.
        Play.Run("Release1");
        Assert.True(p1.gameObject.activeSelf);
        Assert.Null(shrine.playerLeft);
        Assert.InRange(((Vector2)p1.transform.position - slot).magnitude, 0, 0.3f);
        x = shrine.transform.position.x;
        Play.Run("Horizontal2=1", 3);
        Assert.Equal(x, shrine.transform.position.x);
        Assert.Equal(0, shrine.GetComponent<Animator>().GetFloat("carrySpeed"));
        Play.Run("Release2");
        Assert.True(p2.gameObject.activeSelf);
    }

    [Fact]
    public void Bonfire_burns_down_through_its_levels()
    {
        Play.Start();
        var bonfire = Object.FindObjectOfType<Bonfire>();
        var animator = Play.Shrine.GetComponent<Animator>();
        var seen = new System.Collections.Generic.List<Bonfire.BonfireState>();
        var strength = 1f; // the shrine reads the fire before the fire burns, so a frame late
        // 520 frames burn 52 units at 0.1 a frame, more than BONFIRE_MAX 50, enough to take a full
        // fire through every level.
        for (int i = 0; i < 520; i++)
        {
            var before = Play.FireAngle;
            Play.Run("");
            var hp = Play.FireAngle - 20; // MINIMUM_LIGHT_ANGLE 20, LIGHT_RATE 1
            var state = bonfire.GetBonfireState();
            if (!seen.Contains(state)) seen.Add(state);
            // The 0.1 drop is checked only while the angle was above the minimum of 20.
            if (before > 20) Assert.InRange(before - Play.FireAngle, 0.099f, 0.101f); // VANISH_SPEED 1 x 0.1 s
            Assert.Equal(strength, animator.GetFloat("FireStrength"));
            // Sets the strength expected one frame later: level 3 gives 1, level 2 gives 0.5, and
            // lower levels give 0.
            strength = (int)state == 3 ? 1f : (int)state == 2 ? 0.5f : 0f;
            // Frames that land exactly on a threshold are skipped, as float rounding could put
            // them on either side.
            if (new[] { 0f, 15f, 30f }.Any(t => System.Math.Abs(hp - t) < 1e-3f)) continue; // BONFIRE_THRESHOLD
            // For example, hp 20 is above 15 but not above 30, so level 2 is expected.
            Assert.Equal((Bonfire.BonfireState)(hp <= 0 ? 0 : hp <= 15 ? 1 : hp <= 30 ? 2 : 3), state);
        }
        // Each level turns up once, in falling order.
        Assert.Equal(new[] { 3, 2, 1, 0 }, seen.Select(s => (int)s));
    }

    [Fact]
    public void Lantern_lights_for_good()
    {
        Play.Start();
        Play.CarryBoth();
        var lantern = Play.Find("Lantern1").GetComponent<Lantern>();
        var light = lantern.GetComponentInChildren<Light>();
        // The light starts at 0, though Game.cs builds it with 2; it is at 2 once the lantern is
        // lit.
        Assert.Equal(0, light.intensity);
        Play.CarryTo("Lantern1");
        Assert.InRange((lantern.transform.position - Play.Shrine.transform.position).magnitude, 0, 2);
        Assert.True(Play.Heard("Lantern1"));
        Play.Run("", 5);
        // Five frames after lighting, the intensity is only part way up, and it still reaches 2
        // after the shrine has moved away.
        Assert.InRange(light.intensity, 0.4f, 0.7f);
        Play.Run(Play.Push(new Vector2(-1, 0)), 20);
        Assert.True(lantern.isLit);
        Assert.Equal(2, light.intensity);
    }

    [Fact]
    public void Antenna_blinks_faster_near_a_lantern()
    {
        Play.Start();
        var sprite = Play.Find("AntennaLight").GetComponent<SpriteRenderer>();
        Play.Run("", 5);
        Assert.False(sprite.enabled); // 12 m from Lantern1
        Play.CarryBoth();
        Play.Until(Play.Push(new Vector2(1, 0)), () => Play.Shrine.transform.position.x > 3);
        // Counted over 40 frames, or 4 s: far away the light changes 4 or 5 times, close to a
        // lantern 13 to 20 times.
        var far = Toggles(sprite, 40); // about 9 m
        Play.Until(Play.Push(new Vector2(1, 0)), () => Play.Shrine.transform.position.x > 7.5f);
        var near = Toggles(sprite, 40); // about 4.5 m
        Assert.InRange(far, 4, 5);
        Assert.InRange(near, 13, 20);
    }

    /// <summary>
    /// Counts the frames in which enabled changed, so a full blink, on and then off, counts twice.
    /// </summary>
    static int Toggles(SpriteRenderer sprite, int frames)
    {
        int toggles = 0;
        for (int i = 0; i < frames; i++)
        {
            var shown = sprite.enabled;
            Play.Run("");
            if (shown != sprite.enabled) toggles++;
        }
        return toggles;
    }

    [Fact]
    public void Monster_comes_for_the_shrine()
    {
        Play.Start(monsters: true);
        Play.Run("Vertical1=1 Vertical2=1", 30); // the players walk out of the way
        // Runs up to 40 more frames, until a copy of the monster template shows up.
        Play.Until("", () => Play.Find("Monster(Clone)") != null, 40);
        Assert.InRange(Play.SceneFrames, 60, 61); // the first after 6 s
        var monster = Play.Find("Monster(Clone)");
        Assert.InRange(((Vector2)monster.transform.position).magnitude, 0, 8); // Radius of the spawner at (0, 0)
        var gap = (monster.transform.position - Play.Shrine.transform.position).magnitude;
        Play.Run("", 2);
        Assert.True((monster.transform.position - Play.Shrine.transform.position).magnitude < gap);
        Assert.Equal("enemy_walk", monster.GetComponent<SimpleAnimation>().playing);

        var angle = 0f;
        // Records the fire angle each frame until the damage sound is heard, so angle holds the
        // last value before the hit.
        Play.Until("", () => { if (Play.Heard("FireDamageSound")) return true; angle = Play.FireAngle; return false; }, 80);
        Assert.InRange(angle - Play.FireAngle, 10, 10.2f); // BONFIRE_LOOSE 10
        Assert.Equal("enemy_dead", monster.GetComponent<SimpleAnimation>().playing);
        Play.Player(1).transform.position = monster.transform.position; // a player walks into the dying monster
        Play.Run("", 5);
        // The dying monster stuns nobody, and five frames on it is fading, with alpha between 0.3
        // and 0.6.
        Assert.False(Play.Heard("Player1StunSound"));
        Assert.InRange(monster.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.6f);
        // Within 10 more frames the monster is gone from the scene.
        Play.Until("", () => Play.Find("Monster(Clone)") == null, 10);
    }

    [Fact]
    public void Win_lose_restart_and_quit()
    {
        Play.Start();
        Play.CarryBoth();
        // After all four lanterns and one more frame, only the complete text shows.
        foreach (var lantern in new[] { "Lantern1", "Lantern2", "Lantern3", "Lantern4" }) Play.CarryTo(lantern);
        Play.Run("");
        Assert.True(Play.Find("GameCompleteText").GetComponent<Text>().enabled);
        Assert.False(Play.Find("GameOverText").GetComponent<Text>().enabled);
        // In this state Escape leaves Host.quit false; after Action1 and one more frame, the
        // complete text is hidden.
        Play.Run("Escape");
        Assert.False(Host.quit);
        Play.Run("Action1");
        Play.Run("");
        Assert.False(Play.Find("GameCompleteText").GetComponent<Text>().enabled);

        // Waits up to 600 frames, 60 s, for Game Over to show.
        Play.Until("", () => Play.Find("GameOverText").GetComponent<Text>().enabled, 600);
        Assert.False(Play.Find("GameCompleteText").GetComponent<Text>().enabled);
        Play.Run("Action2");
        Play.Run("");
        Assert.False(Play.Find("GameOverText").GetComponent<Text>().enabled);
        // A full fire reads 70 (MINIMUM_LIGHT_ANGLE 20 plus BONFIRE_MAX 50 at LIGHT_RATE 1), less
        // at most two frames of burning (0.2), which gives 69.8 to 70.
        Assert.InRange(Play.FireAngle, 69.8f, 70);

        // Here Escape does quit, through Application.Quit setting Host.quit.
        Play.Run("Escape");
        Assert.True(Host.quit);
    }

    [Fact]
    public void Floor_lays_staggered_rows_of_random_tiles()
    {
        Play.Start();
        // Each tile clone's screen line gives its kind and position, parsed from the Vector2 text
        // with two decimals.
        var tiles = Host.Screen().Split('\n')
            .Select(l => Regex.Match(l, @"^Tile(\d)\(Clone\) \((\S+), (\S+)\)")).Where(m => m.Success)
            .Select(m => (kind: m.Groups[1].Value, x: float.Parse(m.Groups[2].Value), y: float.Parse(m.Groups[3].Value)))
            .ToList();
        // The template tiles are not live; only clones are laid, with more than one kind among
        // them.
        Assert.Null(Play.Find("Tile1"));
        Assert.True(tiles.Select(t => t.kind).Distinct().Count() > 1);
        var rows = tiles.GroupBy(t => t.y).OrderByDescending(g => g.Key).ToList();
        // Rows run from leftCeil's y of 3.2 down by 1.6 per row to -1.6.
        Assert.Equal(new[] { 3.2f, 1.6f, 0f, -1.6f }, rows.Select(r => r.Key));
        for (int r = 0; r < rows.Count; r++)
        {
            var xs = rows[r].Select(t => t.x).ToList();
            var first = r % 2 == 0 ? -9.6f : -6.4f; // every other row shifted half a tile
            Assert.Equal(Enumerable.Range(0, xs.Count).Select(i => first + 6.4f * i), xs, (a, b) => System.Math.Abs(a - b) < 0.01f);
            // The last tile of each row starts at most at 9.6 and less than one tile short of it.
            Assert.InRange(xs.Last(), 9.5f - 6.4f, 9.61f);
        }
    }

    [Fact]
    public void Lower_sprites_draw_in_front()
    {
        Play.Start();
        var p1 = Play.Player(1);
        var p2 = Play.Player(2);
        Play.TakeWood();
        Play.Run("Vertical1=-1", 5);
        var order = p1.GetComponent<SpriteRenderer>().sortingOrder;
        // The sorting order is -1000 times the height, so y = -1.5 gives 1500 and the lower sprite
        // draws in front; the carried wood sits 100 above its carrier.
        Assert.Equal((int)-(p1.transform.position.y * 1000), order);
        Assert.True(order > p2.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(order + 100, p1.CarryWoodSprite.sortingOrder);
    }
}
