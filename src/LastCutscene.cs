/*
 * Runs the ending. When the boat enters, wind stops, the sky turns cloudy, unlocking is allowed
 * and WeatherDance is marked as the last. StartCutscene then runs a timed coroutine that strikes
 * the player with lightning, swaps in a skeleton sprite, turns the wind left and finally reloads
 * the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LastCutscene : MonoBehaviour
{
    [SerializeField] private WeatherControl weather;
    [SerializeField] private UnlockWeather unlock;
    [SerializeField] private WeatherDance weatherDance;
    [SerializeField] private Cutscene cutscene;
    [SerializeField] private GameObject lightning;
    [SerializeField] private Transform player;
    [SerializeField] private Sprite skeleton;
    [SerializeField] private Animator verticalBarAnim;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Boat"))
        {
            weather.SetNoWind();
            weather.SetCloudy();
            unlock.canUnlock = true;
            weatherDance.isLast = true;
        }
    }

    public void StartCutscene()
    {
        StartCoroutine(BeginCutscene());
    }

    private IEnumerator BeginCutscene()
    {
        cutscene.onCutscene = true;
        yield return new WaitForSeconds(4);

        lightning.transform.position = player.position;
        lightning.SetActive(true);
        yield return new WaitForSeconds(.2f);
        FindObjectOfType<Music>().PlayAudio("Thunder");
        // Disabling movement and animation keeps them from overwriting the skeleton sprite and
        // moving the body.
        player.GetComponent<Player>().enabled = false;
        player.GetComponent<Animator>().enabled = false;
        player.GetComponent<SpriteRenderer>().sprite = skeleton;
        yield return new WaitForSeconds(2);
        weather.SetLeftWind();
        yield return new WaitForSeconds(30);

        verticalBarAnim.SetTrigger("In");
        yield return new WaitForSeconds(5);
        
        // Reloads the same build index, about 41.2 seconds after the cutscene starts (4 + 0.2 + 2
        // + 30 + 5).
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
