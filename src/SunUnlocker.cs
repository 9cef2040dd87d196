/*
 * Allows unlocking only while the weather is cloudy, checked again every frame.
 */
using UnityEngine;

public class SunUnlocker : MonoBehaviour
{
    [SerializeField] private UnlockWeather unlock;
    [SerializeField] private WeatherControl weather;

    private void Update() {
        unlock.canUnlock = weather.weather == WeatherControl.Weather.cloudy;
    }
}
