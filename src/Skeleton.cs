/*
 * On first contact with the player, a short cutscene shows the intro book, then enables the Book
 * and the E prompt. Meanwhile Update detaches this object, clears its parent's sprite, activates
 * its children and plays a bone sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skeleton : MonoBehaviour
{
    [SerializeField] private GameObject e;
    [SerializeField] private Cutscene cutscene;
    [SerializeField] private GameObject introBook;
    [SerializeField] private Book book;
    public bool destroy;
    public bool canDestroy = true;

    private void Update()
    {
        // destroy stays true, so canDestroy is what limits this teardown to a single run.
        if (destroy && canDestroy)
        {
            transform.parent.GetComponent<SpriteRenderer>().sprite = null;
            transform.parent = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
            FindObjectOfType<Music>().PlayAudio("Bones", true);
            canDestroy = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Checking destroy keeps a second contact from starting the cutscene again.
        if (collision.gameObject.CompareTag("Player") && !destroy)
        {
            destroy = true;
            StartCoroutine(Cutscene());   
        }
    }

    private IEnumerator Cutscene()
    {
        cutscene.onCutscene = true;
        yield return new WaitForSeconds(1);
        introBook.SetActive(true);
        yield return new WaitForSeconds(3);
        book.canUse = true;
        cutscene.onCutscene = false;
        e.SetActive(true);
    }
}
