/*
 * Cycles a banner image through the sprites held by GlobalGameManager. It waits until the expected
 * number of banners has loaded, then repeats without end: a three-second pause, a hide animation,
 * half a second, a sprite swap and a show animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase;
using Firebase.Messaging;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using SocketIO_tp;
using tp;
using UnityEngine.Events;
using UnityEngine.Networking;
public class autoscroll_banner_ad : MonoBehaviour
{
    public List<Sprite> targets;
    public  Image images;
    public ScrollRect scrollRect;
    public RectTransform contentPanel;
    private int currunt_index = 1;
    void Start()
    {
        currunt_index = 1;
        StartCoroutine(change_target_start());
    }
    private IEnumerator change_target_start()
    {
        Debug.Log("calling from change target"+GlobalGameManager.instance.all_banner);
        // Needs a positive banner count and a fully filled list, so targets is never partly
        // loaded.
        yield return new WaitUntil(() => GlobalGameManager.instance.all_banner > 0 && GlobalGameManager.instance.banner_imageList.Count == GlobalGameManager.instance.all_banner);
        targets = GlobalGameManager.instance.banner_imageList;
        StartCoroutine(change_target());
    }
    public IEnumerator change_target()
    {
        yield return new WaitForSeconds(3f);
        // The index wraps once it reaches the count, so three banners show in the order 1, 2, 0, 1
        // and so on.
        if (currunt_index == targets.Count)
        {
            currunt_index = 0;
        }

        var posistions = images.transform.position;
        gameObject.GetComponent<AnimatableObject>().Animate(false);
        yield return new WaitForSeconds(0.5f);
        // The position saved before the hide animation is restored before the new sprite is shown.
        images.transform.position = posistions;
        images.sprite = targets[currunt_index];
       
        gameObject.GetComponent<AnimatableObject>().Animate(true);
        currunt_index++;
        // Each cycle starts the next one as a new coroutine.
        StartCoroutine(change_target());
    }
    /// <summary>
    /// Offsets the content so the target lands at the scroll rect's local origin. Canvases are
    /// updated first so the positions read are current.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();

        contentPanel.anchoredPosition = ((Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)- (Vector2)scrollRect.transform.InverseTransformPoint(target.position));
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
