/*
 * View component for one card: it holds the card's CardData and drives its sprite, sorting layer
 * and DOTween movement. targetPos records where the card rests. Move updates it, and selection and
 * spacing offsets are measured from it, so raising and then lowering a card returns it to where it
 * started. Init must run before any other call because it caches the SpriteRenderer.
 */
using DG.Tweening;
using UnityEngine;

public class Card : MonoBehaviour
{
    public GameObject jokerIcon;

    CardData cardData;
    SpriteRenderer cardRenderer;
    /// <summary>
    /// targetPos is the last destination given to Move, not the card's live position during a
    /// tween.
    /// </summary>
    Vector3 initialScale, targetPos;
    int groupId;
    /// <summary>
    /// isSpaceShown tells whether the card is shifted right to open a gap; every Move clears it.
    /// </summary>
    bool isSelected, isSubmited, isSpaceShown;

    /// <summary>
    /// isShowCard false shows the back side of the card.
    /// </summary>
    public void Init(CardData data, bool isShowCard)
    {
        cardData = data;
        cardRenderer = GetComponent<SpriteRenderer>();
        initialScale = transform.localScale;
        targetPos = transform.position;
        jokerIcon.SetActive(false);
        ShowCardPicture(!isShowCard);
    }

    public CardData GetCardData()
    {
        return cardData;
    }

    public int GetGroupId()
    {
        return groupId;
    }

    public void SetGroupId(int id)
    {
        groupId = id;
    }

    public bool ISSubmited()
    {
        return isSubmited;
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    public void Move(Vector3 pos, float duration)
    {
        isSpaceShown = false;
        targetPos = pos;
        transform.DOMove(pos, duration);
    }

    public void Scale(float scale, float duration)
    {
        transform.DOScale(scale, duration);
    }

    public void ResetScale()
    {
        transform.localScale = initialScale;
    }

    public void SetLayer(int layer)
    {
        cardRenderer.sortingOrder = layer;
    }

    public void ShowCardPicture(bool isShowBackSide)
    {
        cardRenderer.sprite = isShowBackSide ? CardsManager.GetCardBackSideSprite() : cardData.cardsSprite;
    }

    /// <summary>
    /// Clears the selection flag without moving the card back down.
    /// </summary>
    public void SubmitCard()
    {
        isSubmited = true;
        isSelected = false;
    }

    /// <summary>
    /// Raises or lowers the card by SELECTED_CARD_UPWARD_POS from its last target, so repeated
    /// toggles alternate between the two heights.
    /// </summary>
    public void ToggleCardSelection()
    {
        isSelected = !isSelected;
        Vector3 pos = targetPos;
        pos.y += isSelected ? GameConstants.SELECTED_CARD_UPWARD_POS : -GameConstants.SELECTED_CARD_UPWARD_POS;
        Move(pos, GameConstants.CARD_MOVE_ANIMATION_DURATION);
    }

    public void ToggleCardSpace(bool isShow)
    {
        if (isSpaceShown == isShow)
        {
            return;
        }

        Vector3 pos = targetPos;
        // The shift is one card spacing scaled by the group scale factor; isShow false moves the
        // card back left by the same amount.
        pos.x += (isShow ? 1 : -1) * GameConstants.DISTANCE_BETWEEN_CARDS * GameConstants.CARD_GROUP_SCALE_FACTOR;
        Move(pos, GameConstants.CARD_MOVE_ANIMATION_DURATION);
        // Set after Move, because Move resets this flag.
        isSpaceShown = isShow;
    }

    public void ToggleJokerIcon(bool isShow)
    {
        jokerIcon.SetActive(isShow);
    }

    /// <summary>
    /// Lowers the card only when it is selected and isMove is true; otherwise it just clears the
    /// flag.
    /// </summary>
    public void UnSelectCard(bool isMove, bool isResetScale)
    {
        if (isSelected && isMove)
        {
            Vector3 pos = targetPos;
            pos.y -= GameConstants.SELECTED_CARD_UPWARD_POS;
            Move(pos, GameConstants.CARD_MOVE_ANIMATION_DURATION);
        }

        isSelected = false;
        if (isResetScale)
        {
            ResetScale();
        }
    }
}
