/*
 * Each frame it feeds the absolute wind from WeatherControl to the animator. After CanTurnVela it
 * also mirrors to face the wind and lets UnlockWeather unlock, until CannotTurnVela turns both
 * off.
 */
using UnityEngine;

public class Banner : MonoBehaviour
{
    [SerializeField] private WeatherControl weather;
    [SerializeField] private UnlockWeather unlock;
    private bool canTurn;

    private void Update()
    {
        GetComponent<Animator>().SetFloat("WindMagnitude", Mathf.Abs(weather.wind));
        if (canTurn)
        {
            transform.localScale = new Vector2(Mathf.Sign(weather.wind), 1);
        }
        unlock.canUnlock = canTurn;
    }

    public void CanTurnVela()
    {
        GetComponent<Animator>().SetBool("CanTurn", true);
        canTurn = true;
    }

    public void CannotTurnVela()
    {
        GetComponent<Animator>().SetBool("CanTurn", false);
        canTurn = false;
    }
}
