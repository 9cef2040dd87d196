/*
 * Plays an unlock cutscene once the camera is within 175 units horizontally of this object and
 * canUnlock is set, then sets one entry of the dance's unlocked array. Update starts the Cutscene
 * coroutine only once. The coroutine steps the cutscene, book and target multiplier at fixed
 * delays, while Update eases the music's unlockMult toward that target until the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockWeather : MonoBehaviour
{
    [SerializeField] WeatherDance dance;
    [SerializeField] int index;
    [SerializeField] Cutscene cutscene;

    [SerializeField] Book book;

    bool cutsceneStarted = false;
    bool cutsceneEnded = false;

    Music music;
    float currentMult = 1f;

    public bool canUnlock = false;

    // Start is called before the first frame update
    void Start()
    {
        music = FindObjectOfType<Music>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) < 175f && !cutsceneStarted && canUnlock)
        {
            StartCoroutine(Cutscene());
            cutsceneStarted = true;
        }

        if (!cutsceneEnded)
        {
            // A lerp factor of Time.deltaTime covers part of the gap each frame, so dropping
            // currentMult to 0 fades the music rather than cutting it.
            music.unlockMult = Mathf.Lerp(music.unlockMult, currentMult, Time.deltaTime);
        }
    }

    IEnumerator Cutscene()
    {
        cutscene.onCutscene = true;
        currentMult = 0;
        book.openBook = false;
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<Music>().PlayAudio("Unlock", true);
        yield return new WaitForSeconds(2f);
        book.openBook = true;
        yield return new WaitForSeconds(1f);
        dance.unlocked[index] = true;
        yield return new WaitForSeconds(2f);
        cutscene.onCutscene = false;
        currentMult = 1;
        yield return new WaitForSeconds(2f);
        // The per-frame lerp only approaches 1, so the value is snapped to 1 before easing stops.
        music.unlockMult = 1f;
        cutsceneEnded = true;
    }
}
