/*
 * Controls the side-view character. Update reads input, zeroing it while canMove is false or the
 * book is open. It then applies horizontal velocity, checks ground and boat with linecasts between
 * two points, handles buffered jumps, sets animator parameters and plays step sounds. FixedUpdate
 * reapplies the movement. Head writes isOnWater and speedMult, and trigger tags toggle temple and
 * fullMusic.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private float axis;
    /// <summary>
    /// This is the run speed in units per second. Axis ±1 × 60 × speedMult gives 60, or 30 while
    /// wading at speedMult 0.5.
    /// </summary>
    private float acl = 60f;
    private float jumpSpeed = 100f;
    private float jumpPressed;
    private float jumpGrounded;
    private bool isWalking;
    private bool isDown;
    [HideInInspector] public float speedMult = 1;
    [SerializeField] private LayerMask layerGround;
    [SerializeField] private LayerMask boatLayer;
    [SerializeField] private Transform pointA;
    [SerializeField] private Transform pointB;
    private bool wasGrounded;
    [HideInInspector] public bool isOnGround;
    [HideInInspector] public bool isOnBoat;
    [HideInInspector] public bool isOnWater;
    [HideInInspector] public bool openBook;
    [HideInInspector] public bool temple;
    [HideInInspector] public bool fullMusic;
    private Rigidbody2D rb;
    private Animator anim;
    private Music music;
    [SerializeField] private Rigidbody2D boat;
    [HideInInspector] public float horizontal;
    public bool canMove;

    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        music = FindObjectOfType<Music>();
    }

    private void Update()
    {
        axis = Input.GetAxisRaw("Horizontal");
        axis = canMove && !openBook? axis : 0;

        isDown = Input.GetButton("Down") && canMove && !openBook;

        Movement();
        // Standing on the boat also counts as grounded, so jumps, landings and step sounds work on
        // deck.
        isOnBoat = IsOnBoat();
        isOnGround = IsOnGround() || isOnBoat;

        Jump();
        Animation();
        
        if (!isOnGround)
        {
            wasGrounded = false;
        }
        // A step plays while walking, or on the first grounded frame after being airborne.
        // wasGrounded is cleared on every airborne frame so each landing triggers it again.
        if ((isWalking || (!wasGrounded && isOnGround)))
        {
            if (isOnBoat)
            {
                music.PlaySfxRandom("Wood");
            } else if (isOnGround) {
                if (isOnWater)
                {
                    music.PlaySfxRandom("SandWater");
                } else {
                    music.PlaySfxRandom("Sand");
                }
            }
            wasGrounded = true;
        }

        // Gravity scale is 4 normally and 2 when Head halves speedMult in water.
        rb.gravityScale = 4 * speedMult;
    }

    private void FixedUpdate()
    {
        Movement();
    }

    private void Movement()
    {
        horizontal = axis * acl * speedMult;
        isWalking = Mathf.Abs(horizontal) > 0.01f;

        if(horizontal > 0)
        {
            transform.localScale = new Vector2(1, 1);
        }

        if(horizontal < 0)
        {
            transform.localScale = new Vector2(-1, 1);
        }

        // On the boat, horizontal velocity is not overwritten, so input changes only the facing
        // and the horizontal value.
        if (!isOnBoat)
        {
            rb.velocity = new Vector2(horizontal, rb.velocity.y);
        }
        
        isDown = Input.GetButton("Down") && canMove && !openBook;
    }

    private bool IsOnGround()
    {
        return Physics2D.Linecast(pointA.position, pointB.position, layerGround);
    }

    private bool IsOnBoat()
    {
        return Physics2D.Linecast(pointA.position, pointB.position, boatLayer);
    }

    /// <summary>
    /// Jump presses and ground contact are each remembered for 0.15 s. Pressing slightly before
    /// landing, or just after leaving an edge, still jumps. Both timers are zeroed on a jump so one
    /// press gives one jump.
    /// </summary>
    private void Jump()
    {
        jumpPressed -= Time.deltaTime;
        jumpGrounded -= Time.deltaTime;

        if (Input.GetButtonDown("Jump") && canMove && !openBook)
        {
            jumpPressed = 0.15f;
        }
        if (isOnGround)
        {
            jumpGrounded = 0.15f;
        }
        if (jumpPressed > 0 && jumpGrounded > 0)
        {
            jumpGrounded = 0;
            jumpPressed = 0;
            rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
            if (isOnBoat)
            {
                music.PlaySfxRandom("Wood");
            } else if(isOnGround) {
                music.PlaySfxRandom("Sand");
            }
        }

        // Releasing Jump while rising halves the upward speed, for example 100 to 50, which gives
        // a shorter hop.
        if(Input.GetButtonUp("Jump") && rb.velocity.y > 0f)
        {
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * 0.5f);
        }
    }

    private void Animation()
    {
        // The walking animation also needs control enabled and the book closed, matching the
        // zeroed input.
        anim.SetBool("Walking", isWalking && canMove && !openBook);
        anim.SetBool("Grounded", isOnGround);
        anim.SetFloat("Vertical", rb.velocity.y);
        anim.SetBool("Down", isDown);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Temple"))
        {
            temple = true;
        }
        if (collision.CompareTag("FullMusic"))
        {
            fullMusic = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Temple"))
        {
            temple = false;
        }
        if (collision.CompareTag("FullMusic"))
        {
            fullMusic = false;
        }
    }
}
