/*
 * Stops the main camera from following once the boat enters this trigger.
 */
using UnityEngine;

public class Creditos : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Boat"))
        {
            Camera.main.GetComponent<CameraManager>().enabled = false;
        }
    }
}
