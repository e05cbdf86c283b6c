/*
 * Moves the shrine that two players carry together and keeps the carriers' sprites and the
 * animation in step. PlayerController hands itself over through Carry, which hides the player's
 * object and shows a matching carry sprite. TryRelease, driven here by the Release1 and Release2
 * buttons, restores the player where its sprite stands. The body moves only while both slots are
 * filled. Each frame the animator also gets the bonfire's level as FireStrength.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MikoshiMovement : MonoBehaviour
{
    public SpriteRenderer LeftPlayerSprite;
    public SpriteRenderer RightPlayerSprite;
    public float Force = 1;
    public float maxVel = 1;
    [Range(0.01f, 1f)]
    public float moveTowardsCarryPosSpeed;

    private Vector3 relativeCarryPosLeft;
    private Vector3 relativeCarryPosRight;

    public PlayerController playerLeft, playerRight;
    private Rigidbody2D rbody;

    private SpriteRenderer spriteRenderer;
    private Animator animator;

    // Use this for initialization
    void Awake()
    {
        rbody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        animator = GetComponentInChildren<Animator>();
    }

    void Start()
    {
        // Offsets are taken from where the carry sprites sit in the scene at start; they stay
        // fixed and are the spots the sprites drift toward each frame.
        relativeCarryPosLeft = LeftPlayerSprite.transform.position - this.transform.position;
        relativeCarryPosRight = RightPlayerSprite.transform.position - this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Release1"))
        {
            TryRelease(1);
        }
        if (Input.GetButtonDown("Release2"))
        {
            TryRelease(2);
        }


        bool controlEnabled = playerLeft != null && playerRight != null;
        // With a slot empty the body turns kinematic and its velocity is zeroed, so collisions
        // cannot push it while nobody carries it.
        rbody.isKinematic = !controlEnabled;

        if (controlEnabled)
        {
            Vector2 dir1 = new Vector2(Input.GetAxis("Horizontal1"), Input.GetAxis("Vertical1"));
            Vector2 dir2 = new Vector2(Input.GetAxis("Horizontal2"), Input.GetAxis("Vertical2"));

            Vector2 dir = dir1 + dir2;
            // Averaging means one player alone moves it at half force: both pushing fully right
            // give (1, 0), one alone gives (0.5, 0).
            dir /= 2;

            rbody.AddForce(dir * Force * Time.deltaTime);
            if (rbody.velocity.magnitude > maxVel)
            {
                // Speed is capped at maxVel while the direction is kept.
                rbody.velocity = rbody.velocity.normalized * maxVel;
            }
            animator.SetFloat("carrySpeed", dir.magnitude);
        }
        else
        {
            rbody.velocity = Vector2.zero;
            animator.SetFloat("carrySpeed", 0.0f);
        }

        // Carriers are drawn 100 orders below the shrine sprite, so they appear behind it.
        LeftPlayerSprite.sortingOrder = spriteRenderer.sortingOrder - 100;
        RightPlayerSprite.sortingOrder = spriteRenderer.sortingOrder - 100;
        // The lerp covers this fraction of the remaining gap each frame, so a sprite eases from
        // the pickup spot to its slot; at 1 it snaps.
        RightPlayerSprite.transform.position = Vector2.Lerp(RightPlayerSprite.transform.position, this.transform.position + relativeCarryPosRight, moveTowardsCarryPosSpeed);
        LeftPlayerSprite.transform.position = Vector2.Lerp(LeftPlayerSprite.transform.position, this.transform.position + relativeCarryPosLeft, moveTowardsCarryPosSpeed);


        Bonfire bonfire = GetComponentInChildren<Bonfire>();
        switch(bonfire.GetBonfireState())
        {
            case Bonfire.BonfireState.BONFIRE_STATE_VANISHED:
            // An out fire and level 1 share the same animation value.
            case Bonfire.BonfireState.BONFIRE_STATE_LV1:
                animator.SetFloat("FireStrength", 0.0f);
                break;
            case Bonfire.BonfireState.BONFIRE_STATE_LV2:
                animator.SetFloat("FireStrength", 0.5f);
                break;
            case Bonfire.BonfireState.BONFIRE_STATE_LV3:
                animator.SetFloat("FireStrength", 1.0f);
                break;
        }
    }

    public void Carry(bool onTheLeft, PlayerController player)
    {
        if (onTheLeft)
        {
            playerLeft = player;
            LeftPlayerSprite.gameObject.SetActive(true);
            // The sprite starts where the player stood and then eases to its slot in Update.
            LeftPlayerSprite.transform.position = player.transform.position;
        }
        else
        {
            playerRight = player;
            RightPlayerSprite.gameObject.SetActive(true);
            RightPlayerSprite.transform.position = player.transform.position;
        }

        player.gameObject.SetActive(false);
    }

    public void TryRelease(int playerID)
    {
        // IDs are compared with PlayerNR, so each button releases only its own player from
        // whichever slot it holds; the player reappears at the sprite's current spot.
        if (playerLeft != null && playerLeft.PlayerNR == playerID)
        {
            playerLeft.transform.position = LeftPlayerSprite.transform.position;
            playerLeft.gameObject.SetActive(true);
            LeftPlayerSprite.gameObject.SetActive(false);
            playerLeft = null;
        }

        if (playerRight != null && playerRight.PlayerNR == playerID)
        {
            playerRight.transform.position = RightPlayerSprite.transform.position;
            playerRight.gameObject.SetActive(true);
            RightPlayerSprite.gameObject.SetActive(false);
            playerRight = null;
        }
    }

    public void PlayBurnAnimation()
    {
        animator.SetTrigger("burn");
    }
}
