/*
 * Reports whether a line between two points hits any collider on the given layer mask.
 */
using UnityEngine;

public class LineCollision : MonoBehaviour
{
    private static bool isOnLayer(LayerMask layer, Vector2 pointA, Vector2 pointB)
    {
        return Physics2D.Linecast(pointA, pointB, layer);
    }
}
