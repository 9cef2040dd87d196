/*
 * Starts the title animation by enabling its Animator when the player enters the trigger.
 */
using UnityEngine;

public class Title : MonoBehaviour
{
    [SerializeField] private Animator anim;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            anim.enabled = true;
        }
    }
}
