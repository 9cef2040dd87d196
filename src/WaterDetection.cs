/*
 * Water adds this to each trigger column. A rigidbody entering sends a splash to the parent Water
 * at this column's x, and while inside it gets an upward push and slight slowing.
 */
using UnityEngine;

public class WaterDetection : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Rigidbody2D body = collision.GetComponent<Rigidbody2D>();
        if(body != null)
        {
            // Mass times vertical velocity is divided by 100, so a mass-2 body falling at -50 sets
            // node speed -1.
            transform.parent.GetComponent<Water>().Splash(transform.position.x, (body.velocity.y * body.mass) / 100);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        Rigidbody2D body = collision.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            if(body.velocity.y < 100f)
            {
                body.AddForceAtPosition(Vector2.up * 12 * body.mass, new Vector2(transform.position.x, body.position.y));
                body.velocity *= 0.996f;
            }
        }
    }
}
