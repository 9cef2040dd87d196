/*
 * Toggles an overlay with the Book button. When open, the overlay eases to y 0 and a black screen
 * darkens to 90% opacity. When closed, it eases to y -300 and the screen clears. The open state is
 * copied to Player every frame so its input is ignored while reading.
 */
using UnityEngine;

public class Book : MonoBehaviour
{
    [HideInInspector] public bool openBook;
    [HideInInspector] public bool canUse;
    [SerializeField] private SpriteRenderer blackScreen;
    [SerializeField] private Player player;
    private void Update()
    {
        // Each frame closes 10 × deltaTime of the remaining gap, so the motion eases out instead
        // of ending at a fixed time.
        float acl = 10;
        // Skeleton sets canUse, and canMove is false during cutscenes, so toggling stays blocked
        // until both allow it.
        if (Input.GetButtonDown("Book") && player.canMove && canUse)
        {
            openBook = !openBook;
            if (openBook)
            {
                FindObjectOfType<Music>().PlayAudio("OpenBook");
            } else {
                FindObjectOfType<Music>().PlayAudio("CloseBook");
            }
        }
        player.openBook = openBook;

        if (openBook)
        {
            transform.position = Vector2.Lerp(transform.position, new Vector2(transform.position.x, 0), acl * Time.deltaTime);
            blackScreen.color = Color.Lerp(blackScreen.color, new Color(0, 0, 0, 0.9f), acl * Time.deltaTime);
        } else {
            transform.position = Vector2.Lerp(transform.position, new Vector2(transform.position.x, -300), acl * Time.deltaTime);
            blackScreen.color = Color.Lerp(blackScreen.color, new Color(0, 0, 0, 0), acl * Time.deltaTime);
        }
    }
}
