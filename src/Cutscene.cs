/*
 * Holds the shared cutscene flag. While it is set, the black bars show and player movement is
 * disabled, and both are updated every frame.
 */
using UnityEngine;

public class Cutscene : MonoBehaviour
{
    [SerializeField] private Animator blackBar;
    public bool onCutscene;
    [SerializeField] private Player player;

    private void Update() {
        blackBar.SetBool("In", onCutscene);
        player.canMove = !onCutscene;
    }
}
