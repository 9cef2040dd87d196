/*
 * Moves the camera a screen at a time. When the player gets within bounds of an edge, the target
 * shifts by 350 minus bounds. The camera then eases toward that target, and Water's left edge
 * stays at a fixed offset from the camera.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    [SerializeField] private Transform player;
    [SerializeField] private float bounds;
    [SerializeField] private Water water;
    private float waterLeft;
    private Vector3 offset;

    private void Awake() {
        offset = transform.position;
        waterLeft = water.left;
    }

    private void FixedUpdate()
    {
        float size = 175;

        if (player.position.x > offset.x + size - bounds)
        {
            // With size 175 and bounds b, the new screen's left edge lands at the old centre plus
            // 175 - b, so consecutive screens overlap by b.
            offset += new Vector3(size * 2 - bounds, 0, 0);
        } else if (player.position.x < offset.x - size + bounds) {
            offset -= new Vector3(size * 2 - bounds, 0, 0);
        }
        
        transform.position = Vector3.Lerp(transform.position, offset, 8f * Time.fixedDeltaTime);

        water.left = transform.position.x + waterLeft;
    }
}
