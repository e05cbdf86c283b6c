/*
 * Walks straight at its target at a constant speed until it touches the shrine or a player. It
 * then drains the fire or stuns the player, plays its death animation and fades out before
 * destroying itself.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Monster : MonoBehaviour
{
    public Transform target;
    public float Velocity;
    public float speedToDie = 1.0f;
    private Rigidbody2D rbody;
    private SimpleAnimation refAnimation;
    private bool startedToDie;

	void Awake ()
    {
        rbody = GetComponent<Rigidbody2D>();
	}

    void Start()
    {
        refAnimation = GetComponent<SimpleAnimation>();
        refAnimation.Play("enemy_walk");
    }

    void Update ()
    {
        if (startedToDie)
        {
            // Held still while fading.
            rbody.velocity = Vector2.zero;
            Color c = GetComponent<SpriteRenderer>().color;
            // Alpha drops by speedToDie per second; from full alpha at 1.0 the fade takes about
            // one second.
            c.a -= speedToDie * Time.deltaTime;
            GetComponent<SpriteRenderer>().color = c;
            if (c.a <= 0)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Velocity is set rather than added, so the speed stays at Velocity toward the
            // target's current position unless the monster sits exactly on it.
            Vector2 dir = target.position - transform.position;
            rbody.velocity = dir.normalized * Velocity;
        }
	}

    /// <summary>
    /// A hit on the shrine drains the fire and a hit on a player stuns them. Either way the monster
    /// starts dying. A dying monster hits nothing.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (startedToDie) return;
        MikoshiMovement mikoshi = collision.collider.GetComponent<MikoshiMovement>();
        if (mikoshi != null)
        {
            // Touch Fire
            mikoshi.GetComponentInChildren<Bonfire>().AttackBonfire();
            Kill();
        }

        PlayerController player = collision.collider.GetComponent<PlayerController>();
        if (player != null)
        {
            player.Stun();
            Kill();
        }
    }

    public void Kill()
    {
        startedToDie = true;
        refAnimation.Play("enemy_dead");
    }
}
