/*
 * Deactivates this prompt object the first frame the Book button is pressed.
 */
using UnityEngine;

public class E : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetButtonDown("Book"))
        {
            gameObject.SetActive(false);
        }
    }
}
