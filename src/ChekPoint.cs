/*
 * Holds data only: Head compares vaule with its x position, and boatPos is where the boat
 * respawns.
 */
using UnityEngine;

public class ChekPoint : MonoBehaviour
{
    public float vaule;
    public Transform boatPos;
}
