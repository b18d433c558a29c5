/*
 * Shrinks or restores a set of UI images with DOTween when the A or S key is pressed. It also
 * wipes saved preferences once, while no marker key exists.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public Image[] childImages;
    public bool status;
    public float minSpeed, maxSpeed;
    public void Awake()
    {
        // The marker key is written right after the wipe, so later launches skip it unless the
        // marker is removed.
        if (!PlayerPrefs.HasKey("firsttime4"))
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("firsttime4", 1);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            this.StartCoroutine(ScaleDown());
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            this.StartCoroutine(ScaleUp());
        }
    }


    IEnumerator ScaleDown()
    {
        for (int i = 0; i < childImages.Length; i++)
        {
            // Each image gets its own duration drawn between minSpeed and maxSpeed, so the images
            // finish at different times.
            childImages[i].transform.DOScale(0, Random.Range(minSpeed, maxSpeed));
        }
        yield return new WaitForSeconds(0.1f);

    }


    IEnumerator ScaleUp()
    {
        for (int i = 0; i < childImages.Length; i++)
        {
            childImages[i].transform.DOScale(1, Random.Range(minSpeed, maxSpeed));
        }
        yield return new WaitForSeconds(0.1f);

    }
}
