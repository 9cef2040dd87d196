/*
 * Clamps the z rotation every physics step. eulerAngles.z runs 0–360, so values above 90 count as
 * one tilt direction and are floored at upLimit. Values below 90 count as the other direction and
 * are capped at downLimit.
 */
using UnityEngine;

public class RotationBounds : MonoBehaviour
{
    [SerializeField] private float downLimit;
    [SerializeField] private float upLimit;

    private void FixedUpdate()
    {
        if (transform.eulerAngles.z < upLimit && transform.eulerAngles.z > 90)
        {
            transform.eulerAngles = new Vector3(0, 0, upLimit);
        }

        if (transform.eulerAngles.z > downLimit && transform.eulerAngles.z < 90)
        {
            transform.eulerAngles = new Vector3(0, 0, downLimit);
        }
    }
}
