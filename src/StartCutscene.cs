/*
 * Runs the opening. The player sits through a 4 second cutscene, then left wind blows while the
 * boat is past x 73. Once the boat is at 73 or less, the wind stops, control returns and the
 * player stands. The ended flag makes that happen only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartCutscene : MonoBehaviour
{
    [SerializeField] private WeatherControl weather;
    [SerializeField] private Transform boat;
    [SerializeField] private Cutscene cutscene;
    [SerializeField] private Animator player;
    private bool ended;
    private bool canStart;

    private void Start() {
        StartCoroutine(BeginCutscene());
    }

    private void Update()
    {
        if (boat.position.x > 73 && !ended && canStart)
        {
            weather.SetLeftWind();
        } else if(canStart && !ended) {
            weather.SetNoWind();
            cutscene.onCutscene = false;
            player.SetBool("Sitting", false);
            ended = true;
        }
    }

    private IEnumerator BeginCutscene()
    {
        cutscene.onCutscene = true;
        player.SetBool("Sitting", true);
        yield return new WaitForSeconds(4);
        canStart = true;
    }
}
