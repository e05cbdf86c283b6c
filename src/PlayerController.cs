/*
 * Drives one player, whose PlayerNR picks the input axes and buttons it reads. Each frame it
 * pushes its body unless stunned, steps an animation state machine, then performs at most one
 * context action and shows a prompt for it. The actions are lifting the shrine, feeding carried
 * wood to the bonfire, or picking up wood. Trigger overlaps track the shrine and wood in reach,
 * while solid contact tracks the shrine for feeding. Monster calls Stun, and MikoshiMovement takes
 * the player over while carrying.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーキャラクタのクラス
/// </summary>
public class PlayerController : MonoBehaviour
{
    public int PlayerNR = 1;
    public float Force = 1;
    public float maxVel = 1;

    private Rigidbody2D rbody;

    private MikoshiMovement carryableMikoshi;
    private Wood carriableWood;

    private bool isCarryingWood;
    private MikoshiMovement touchedMikoshi;

    private SimpleAnimation refAnimation; 
    [SerializeField]
    private AudioSource refSoundStunned;        // 気絶時に流れるサウンド
    [SerializeField]
    private AudioSource refSoundTakeWood;       // 燃料を運ぶときに流れるサウンド

    public SpriteRenderer CarryWoodSprite;
    public GameObject AButton;

    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        refAnimation = GetComponent<SimpleAnimation>();
    }

    void Update()
    {


        // PlayerNR 1 or 2 selects names such as Horizontal1, and the same numbers select the
        // release buttons in MikoshiMovement.
        Vector2 dir = new Vector2(Input.GetAxis("Horizontal" + PlayerNR), Input.GetAxis("Vertical" + PlayerNR));
        bool pressedAction = Input.GetButtonDown("Action" + PlayerNR);

        // While the stun timer runs there is no push and no facing change; the timer counts down
        // only in the stunned state.
        if (timeUntilStunFinishes <= 0)
        {
            rbody.AddForce(dir * Force * Time.deltaTime);
            // The small dead zone keeps the last facing while the stick is idle.
            if (dir.x > 0.01)
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
            else if (dir.x < -0.01)
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
        }

        switch (m_state)
        {
            // Each START state plays its animation once and falls straight into its steady state
            // in the same frame.
            case PlayerState.PLAYER_STATE_WAIT_START:
                switchAnimation("wait");
                m_state = PlayerState.PLAYER_STATE_WAIT;
                goto case PlayerState.PLAYER_STATE_WAIT;
            case PlayerState.PLAYER_STATE_WAIT:
                // Walking and waiting switch at the same 0.1 input length in both directions.
                if (dir.magnitude > 0.1)
                {
                    m_state = PlayerState.PLAYER_STATE_WALK_START;
                }
                break;

            case PlayerState.PLAYER_STATE_WALK_START:
                switchAnimation("walk");
                m_state = PlayerState.PLAYER_STATE_WALK;
                goto case PlayerState.PLAYER_STATE_WALK;
            case PlayerState.PLAYER_STATE_WALK:
                if (dir.magnitude < 0.1)
                {
                    m_state = PlayerState.PLAYER_STATE_WAIT_START;
                }
                break;

            case PlayerState.PLAYER_STATE_STUNNED_START:
                refSoundStunned.Play(); // 気絶時サウンド
                switchAnimation("damage");
                m_state = PlayerState.PLAYER_STATE_STUNNED;
                goto case PlayerState.PLAYER_STATE_STUNNED;
            case PlayerState.PLAYER_STATE_STUNNED:
                timeUntilStunFinishes -= Time.deltaTime;
                if (timeUntilStunFinishes <= 0.0f)
                {
                    m_state = PlayerState.PLAYER_STATE_WAIT_START;
                }
                else
                {
                    // Returning here skips the speed cap and the action block while stunned, so
                    // the prompt and the wood sprite keep their last state.
                    return;
                }
                break;

            case PlayerState.PLAYER_STATE_LIFT_START:
                    m_state = PlayerState.PLAYER_STATE_LIFT;
                    break;
            case PlayerState.PLAYER_STATE_LIFT:
            default:
                break;
        }

        if (rbody.velocity.magnitude > maxVel)
        {
            rbody.velocity = rbody.velocity.normalized * maxVel;
        }

        // The branch order sets priority: lifting wins when hands are empty, feeding needs wood
        // plus solid contact, and picking up needs empty hands plus wood in reach.
        if (carryableMikoshi != null && !isCarryingWood)
        {
            // A player standing left of the shrine takes the left slot.
            var isOnTheLeft = carryableMikoshi.transform.position.x > transform.position.x;
            // The prompt appears only if that side is free; a player at x 2 with the shrine at 5
            // wants the left slot and gets nothing while playerLeft is set.
            var isCarryPositionFree = isOnTheLeft ? carryableMikoshi.playerLeft == null : carryableMikoshi.playerRight == null;

            AButton.SetActive(isCarryPositionFree);
            if (isCarryPositionFree && pressedAction)
            {
                // Carry deactivates this object, so this Update stops running until TryRelease
                // reactivates it.
                carryableMikoshi.Carry(isOnTheLeft, this);
            }
        }
        else if (isCarryingWood && touchedMikoshi != null)
        {
            AButton.SetActive(true);
            if (pressedAction)
            {
                // Feeding consumes the wood: the bonfire gains its fixed amount and the shrine
                // plays its burn animation.
                touchedMikoshi.GetComponentInChildren<Bonfire>().GainBonfire();
                touchedMikoshi.PlayBurnAnimation();
                isCarryingWood = false;
            }
        }
        else if (!isCarryingWood && carriableWood != null)
        {
            AButton.SetActive(true);
            if (pressedAction)
            {
                isCarryingWood = true;
                Destroy(carriableWood.gameObject);
                // The reference is cleared at once, so the next frame sees nothing in reach rather
                // than the destroyed wood.
                carriableWood = null;
                refSoundTakeWood.Play();    // 燃料運搬サウンド
            }
        }
        else
        {
            AButton.SetActive(false);
        }

        CarryWoodSprite.gameObject.SetActive(isCarryingWood);
        // Carried wood is drawn 100 orders above the player.
        CarryWoodSprite.sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 100;
    }

    /// <summary>
    /// Trigger overlap is the reach for lifting the shrine and taking wood; leaving the trigger
    /// clears the matching reference.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MikoshiMovement>() != null)
        {
            carryableMikoshi = collision.gameObject.GetComponent<MikoshiMovement>();
        }

        if (collision.gameObject.GetComponent<Wood>() != null)
        {
            carriableWood = collision.gameObject.GetComponent<Wood>();
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<MikoshiMovement>() != null)
        {
            carryableMikoshi = null;
        }

        if (collision.gameObject.GetComponent<Wood>() != null)
        {
            carriableWood = null;
        }
    }

    /// <summary>
    /// Solid contact with the shrine is needed to feed it.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<MikoshiMovement>() != null)
        {
            touchedMikoshi = collision.gameObject.GetComponent<MikoshiMovement>();
        }
    }
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.GetComponent<MikoshiMovement>() != null)
        {
            touchedMikoshi = null;
        }
    }

    enum PlayerState
    {
        PLAYER_STATE_WAIT_START = 0,
        PLAYER_STATE_WAIT,
        PLAYER_STATE_WALK_START,
        PLAYER_STATE_WALK,
        PLAYER_STATE_STUNNED_START,
        PLAYER_STATE_STUNNED,
        PLAYER_STATE_LIFT_START,
        PLAYER_STATE_LIFT,

    }

    public void Stun()
    {
        // A new hit restarts the full 2 s and replays the stun sound and animation.
        timeUntilStunFinishes = STUN_TIME;
        m_state = PlayerState.PLAYER_STATE_STUNNED_START;
    }

    private float timeUntilStunFinishes;

    private void switchAnimation( string name )
    {
        // PlayerNR 1 plays clips named player_0_..., so the clip numbers are zero-based.
        refAnimation.Play("player_" + (PlayerNR - 1) + "_" + name );
    }

    private PlayerState m_state;
    const float STUN_TIME = 2.0f;
}
