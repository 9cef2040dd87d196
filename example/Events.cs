using System.Collections;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part of an animation: while the object's animator has WindMagnitude above the
    /// threshold, its wind clip calls CanTurnVela on the target once, and CannotTurnVela once it
    /// falls back.
    /// </summary>
    public class WindEvents : MonoBehaviour
    {
        [SerializeField] private MonoBehaviour target;
        [SerializeField] private float threshold = 10f;
        private bool raised;

        private void Update()
        {
            bool strong = GetComponent<Animator>().GetFloat("WindMagnitude") > threshold;
            if (strong != raised)
            {
                raised = strong;
                target.GetType().GetMethod(strong ? "CanTurnVela" : "CannotTurnVela").Invoke(target, null);
            }
        }
    }

    /// <summary>
    /// The host's part of the intro animation: its end event calls Intro.NextScene.
    /// </summary>
    public class IntroEnd : MonoBehaviour
    {
        [SerializeField] private float length = 3f;

        private void Start()
        {
            StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            yield return new WaitForSeconds(length);
            GetComponent<Intro>().NextScene();
        }
    }
}
