/*
 * Sets or clears the boat's canTurnVela flag through two public methods.
 */
using UnityEngine;

public class Vela : MonoBehaviour
{
    [SerializeField] Boat boat;

    public void CanTurnVela()
    {
        boat.canTurnVela = true;
    }

    public void CannotTurnVela()
    {
        boat.canTurnVela = false;
    }
}
