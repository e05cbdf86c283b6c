/*
 * Checks game rules that the normal play-throughs would not expose: the bonfire's upper and lower
 * limits, the antenna blink restarting when the shrine changes distance band, carry slots chosen
 * by side and refused when already taken, and a stun that blocks steering and pickup until it
 * wears off. Each test starts a fresh game through Play.Start and advances it frame by frame,
 * moving objects directly to force each situation. The tests share the static host, so they depend
 * on the assembly-wide setting that runs them one at a time.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, where a fault would hide inside a working job.</summary>
public class RuleTests
{
    [Fact]
    public void Bonfire_is_capped_at_max_and_never_below_zero()
    {
        // Monsters are enabled here because the lower limit is reached by a monster touching the
        // shrine.
        Play.Start(monsters: true);
        Play.TakeWood();
        Play.WalkToShrine();
        Play.Run("Action1");
        Play.Run("");
        Assert.InRange(Play.FireAngle, 69.85f, 69.95f); // fed near full: back at BONFIRE_MAX 50

        Play.Run("Vertical1=-1", 20); // out of the monster's way
        Play.Until("", () => Play.Find("Monster(Clone)") != null, 100);
        var monster = Play.Find("Monster(Clone)");
        // Spawning is stopped so that no second monster reaches the fire while it burns low.
        Object.FindObjectOfType<MonsterSpawner>().enabled = false;
        monster.transform.position = new Vector2(0, 100); // held back while the fire burns low
        Play.Until("", () => Play.FireAngle < 25, 500);
        monster.transform.position = Play.Shrine.transform.position;
        Play.Run("");
        Assert.Equal(20, Play.FireAngle); // HP 0, not below: the spotlight's minimum
        Assert.Equal(Bonfire.BonfireState.BONFIRE_STATE_VANISHED, Object.FindObjectOfType<Bonfire>().GetBonfireState());
    }

    [Fact]
    public void Antenna_band_change_cuts_the_running_countdown()
    {
        Play.Start();
        var sprite = Play.Find("AntennaLight").GetComponent<SpriteRenderer>();
        Play.Shrine.transform.position = new Vector2(3, 0); // band 1: 0.8 s a blink
        Play.Run("");
        var shown = sprite.enabled;
        Play.Until("", () => sprite.enabled != shown, 10);
        Play.Run("");
        Play.Shrine.transform.position = new Vector2(8, 0); // band 3: 0.2 s a blink
        shown = sprite.enabled;
        // Only 3 frames are allowed, so this passes only if the band change replaces the longer
        // band 1 countdown instead of waiting for it to end.
        Play.Until("", () => sprite.enabled != shown, 3);
    }

    [Fact]
    public void Carry_slot_follows_the_side_and_a_taken_slot_is_refused()
    {
        Play.Start();
        var shrine = Play.Shrine;
        var p1 = Play.Player(1);
        var p2 = Play.Player(2);
        Play.TakeLeftSlot();
        // This is the left side, where player 1 already holds the slot, so player 2 gets no prompt
        // and Action2 is ignored.
        p2.transform.position = new Vector2(-2.5f, 0.5f);
        Play.Run("", 2);
        Assert.False(p2.AButton.activeSelf);
        Play.Run("Action2");
        Assert.True(p2.gameObject.activeSelf);
        Assert.Null(shrine.playerRight);

        Play.Until("Horizontal2=1", () => p2.AButton.activeSelf);
        Assert.True(p2.transform.position.x > shrine.transform.position.x);
        Play.Run("Action2");
        Assert.Same(p1, shrine.playerLeft);
        Assert.Same(p2, shrine.playerRight);
    }

    [Fact]
    public void Stunned_player_can_neither_steer_nor_take_wood()
    {
        Play.Start(monsters: true);
        var p1 = Play.Player(1);
        Play.Until("Horizontal1=-1", () => p1.AButton.activeSelf);
        Play.Until("", () => Play.Find("Monster(Clone)") != null, 100);
        // Player 1 is standing by the wood with its prompt shown when the monster is dropped onto
        // it.
        Play.Find("Monster(Clone)").transform.position = p1.transform.position;
        Play.Run("");
        Assert.True(Play.Heard("Player1StunSound"));
        Assert.Equal("player_0_damage", p1.GetComponent<SimpleAnimation>().playing);

        Vector2 at = p1.transform.position;
        Play.Run("Horizontal1=1 Vertical1=1", 5);
        Play.Run("Action1");
        Assert.InRange(((Vector2)p1.transform.position - at).magnitude, 0, 0.01f);
        Assert.False(p1.CarryWoodSprite.gameObject.activeSelf);

        Play.Run("", 14); // 2 s after the hit
        Play.Run("Action1");
        Assert.True(p1.CarryWoodSprite.gameObject.activeSelf);
        Assert.Equal("player_0_wait", p1.GetComponent<SimpleAnimation>().playing);
    }
}
