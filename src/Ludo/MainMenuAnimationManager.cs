/*
 * Makes each object in animations blink on its own. One coroutine per object shows it for a random
 * 2–4 seconds, hides it for a random 2–5 seconds, and repeats for as long as the coroutine runs.
 */
using System.Collections;
using UnityEngine;

namespace Ludo
{
    public class MainMenuAnimationManager : MonoBehaviour
    {
        public GameObject[] animations;

        private const float MINIMUM_ANIMATION_DURATION = 2f;
        private const float MAXIMUM_ANIMATION_DURATION = 4f;

        private const float MINIMUM_WAITING_TIME = 2f;
        private const float MAX_WAITING_TIME = 5f;

        void Start()
        {
            // Each coroutine draws its own random times, so the objects drift out of step.
            foreach (GameObject gm in animations)
            {
                StartCoroutine(WaitAndAnimateScreen(gm));
            }
        }
        IEnumerator WaitAndAnimateScreen(GameObject gm)
        {
            yield return new WaitForEndOfFrame();
            while (true)
            {
                gm.SetActive(true);
                yield return new WaitForSeconds(UnityEngine.Random.Range(MINIMUM_ANIMATION_DURATION, MAXIMUM_ANIMATION_DURATION));
                gm.SetActive(false);
                yield return new WaitForSeconds(UnityEngine.Random.Range(MINIMUM_WAITING_TIME, MAX_WAITING_TIME));
            }
        }

    }
}
