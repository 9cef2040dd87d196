/*
 * Drives a boat sideways with the wind read from weather on each physics step, smoothing its
 * horizontal speed toward that wind. Three linecasts against groundLayer check for ground below,
 * left and right, and ground below freezes horizontal position and zeroes the target. A player on
 * board gets the boat's speed plus their own horizontal value. The sail animator is flipped and
 * fed the wind strength after movement.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{
    private Rigidbody2D rb;
    [SerializeField]
    private WeatherControl weather;
    private bool isOnGround;
    private bool groundLeft;
    private bool groundRight;

    [SerializeField]
    private LayerMask groundLayer;
    [SerializeField]
    private LayerMask waterLayer;
    [SerializeField]
    private Transform pointA;
    [SerializeField]
    private Transform pointB;
    [SerializeField]
    private Transform pointRA;
    [SerializeField]
    private Transform pointRB;
    [SerializeField]
    private Transform pointLA;
    [SerializeField]
    private Transform pointLB;
    [SerializeField]
    private Animator velaAnim;
    [HideInInspector]
    public bool canTurnVela;
    [SerializeField]
    private Player player;
    private float move;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Movement()
    {
        float whereToMove = weather.wind;
        whereToMove = isOnGround ? 0f : whereToMove;
        // The blend factor is fixedDeltaTime times 8, so with a 0.02 s step, move goes from 0
        // toward a wind of 5 by 0.16 of the gap, reaching 0.8.
        move = Mathf.Lerp(move, whereToMove, Time.fixedDeltaTime * 8f);

        // When grounded, or when ground lies on the side the wind pushes toward, the physics
        // velocity is kept instead of the blended wind speed.
        if (isOnGround || (whereToMove > 0 && groundRight) || (whereToMove < 0 && groundLeft))
        {
            move = rb.velocity.x;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(move, rb.velocity.y);

        if (player.isOnBoat)
        {
            player.GetComponent<Rigidbody2D>().velocity = new Vector2(move + player.horizontal, player.GetComponent<Rigidbody2D>().velocity.y);
        }
    }
    private void FixedUpdate()
    {
        isOnGround = IsOnGround(pointA.position, pointB.position);
        groundLeft = IsOnGround(pointLA.position, pointLB.position);
        groundRight = IsOnGround(pointRA.position, pointRB.position);

        if (isOnGround)
        {
            rb.constraints = RigidbodyConstraints2D.FreezePositionX;
        }
        else
        {
            rb.constraints = RigidbodyConstraints2D.None;
        }

        // Assigning the constraints replaces the earlier value, so farther than 175 units from the
        // main camera only Y is frozen.
        if(Mathf.Abs(transform.position.x - Camera.main.transform.position.x) >= 175)
        {
            rb.constraints = RigidbodyConstraints2D.FreezePositionY;
        }

        Movement();

        if (canTurnVela)
        {
            // A wind of exactly zero leaves the sail's facing unchanged.
            if (weather.wind < 0f)
            {
                velaAnim.transform.localScale = new Vector2(1f, 1f);
            }
            else if (weather.wind > 0f)
            {
                velaAnim.transform.localScale = new Vector2(-1f, 1f);
            }
        }

        velaAnim.SetBool("CanTurnVela", canTurnVela);
        velaAnim.SetFloat("WindMagnitude", Mathf.Abs(weather.wind));
    }

    private bool IsOnGround(Vector2 a, Vector2 b)
    {
        // The hit result converts to true only when a collider on groundLayer lies between the two
        // points.
        return Physics2D.Linecast(a, b, groundLayer);
    }


}
