/*
 * Pops a transform in or out: it snaps to the start scale, then tweens to full or zero scale over
 * animationTime.
 */
using DG.Tweening;
using UnityEngine;

public class AnimatableObject : MonoBehaviour
{
    public float animationTime = GameConstants.IN_ANIMATION_TIME;

    public void Animate(bool isShow)
    {
        transform.localScale = isShow ? Vector3.zero : Vector3.one;
        transform.DOScale(isShow ? Vector3.one : Vector3.zero, animationTime);
    }
}
