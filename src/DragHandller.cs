/*
 * Turns mouse input on the local player's hand into taps, drags that rearrange the hand, and drops
 * onto the table piles. Update sends each frame to OnPointerDown, OnPointerDrag or OnPointerUp
 * while dragging is enabled. Those three share the held card, its start position and layer, and
 * the hand card that last opened a gap. A press that moves less than MAX_MOVEMENT_FOR_DRAG is a
 * tap and becomes a selection on release. Farther movement lifts the card so it follows the
 * pointer, and the release either completes a put on a pile or reflows the hand.
 */
using UnityEngine;

public class DragHandller : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the handler only after it has woken; a second
    /// instance replaces the first.
    /// </summary>
    public static DragHandller instance;

    /// <summary>
    /// Decides whether a drop on a pile completes a put and whether a press on a pile picks a card.
    /// </summary>
    PlayerAction playerAction = PlayerAction.NULL;
    /// <summary>
    /// isDraggingEnabled gates Update. isDragging turns true once the pointer passes the threshold,
    /// which is what separates a drag from a tap.
    /// </summary>
    bool isDraggingEnabled, isDragging;
    /// <summary>
    /// selectedCard is non-null only between a press on a hand card and its release. nearestCard is
    /// the hand card given a gap most recently.
    /// </summary>
    Card selectedCard, nearestCard;
    Vector2 cardInitialPos;
    /// <summary>
    /// Sorting layer to restore, taken as the hand index plus one; for example, the third card
    /// (index 2) gets layer 3.
    /// </summary>
    int cardInitialLayer;
    /// <summary>
    /// Kept in screen pixels to compare with Input.mousePosition, while cardInitialPos is in world
    /// units.
    /// </summary>
    Vector3 pointerDownPos;

    private void Awake()
    {
        instance = this;
    }

    public void SetPlayerAction(PlayerAction action)
    {
        playerAction = action;
    }

    public void ToggleDragging(bool isEnable)
    {
        isDraggingEnabled = isEnable;
        // Disabling mid-drag restores the held card's layer and snaps the hand back, so no card is
        // left floating at the pointer.
        if (!isEnable && selectedCard != null)
        {
            selectedCard.SetLayer(cardInitialLayer);
            selectedCard = null;
            InGameManager.instance.GetMyPlayerObject().SetCardGroupPos(true);
        }
    }

    private void Update()
    {
        if (!isDraggingEnabled)
        {
            return;
        }

        // A new press is checked first and replaces any held card. A release is noticed by
        // polling, on the first frame the button is no longer held.
        if (Input.GetMouseButtonDown(0))
        {
            OnPointerDown();
        }
        else if (selectedCard != null)
        {
            if (Input.GetMouseButton(0))
            {
                OnPointerDrag();
            }
            else
            {
                OnPointerUp();
            }
        }
    }

    Vector3 GetPointerPos()
    {
        Vector3 pointerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Zeroing z keeps the point in the cards' plane for Physics2D and for distance checks.
        pointerPos.z = 0;
        return pointerPos;
    }

    /// <summary>
    /// Checks the discard pile before the finish pile and returns the first whose centre lies
    /// within DISTANCE_BETWEEN_CARDS of the card in x and y, so the discard pile wins when both are
    /// close. Returns NULL when neither is close.
    /// </summary>
    CardType GetTableCardUnderCard(Card card)
    {
        CardType[] tableCardTypes = {CardType.DiscardedCard, CardType.FinishCard};
        for (int i = 0; i < tableCardTypes.Length; i++)
        {
            if (Vector2.Distance(card.transform.position, InGameManager.instance.GetTableCards(tableCardTypes[i]).transform.position) <
                GameConstants.DISTANCE_BETWEEN_CARDS)
            {
                return tableCardTypes[i];
            }
        }

        return CardType.NULL;
    }

    void OnPointerDown()
    {
        Collider2D hit = Physics2D.OverlapPoint(GetPointerPos());
        if (hit == null)
        {
            return;
        }

        Card card = hit.GetComponent<Card>();
        Player myPlayer = InGameManager.instance.GetMyPlayerObject();
        // Only cards in the local player's hand can be held; any other hit falls through to the
        // pile checks.
        if (card != null && myPlayer.GetCards().Contains(card))
        {
            selectedCard = card;
            nearestCard = null;
            isDragging = false;
            pointerDownPos = Input.mousePosition;
            cardInitialPos = card.transform.position;
            cardInitialLayer = myPlayer.GetCards().IndexOf(card) + 1;
            return;
        }

        // Presses on the stack or the discard pile count only while the player must pick a card.
        if (playerAction == PlayerAction.PickCard)
        {
            if (hit.gameObject == InGameManager.instance.GetTableCards(CardType.Stack))
            {
                InGameManager.instance.OnPlayerActionCompleted(PlayerAction.PickCard, CardType.Stack);
            }
            else if (hit.gameObject == InGameManager.instance.GetTableCards(CardType.DiscardedCard))
            {
                InGameManager.instance.OnPlayerActionCompleted(PlayerAction.PickCard, CardType.DiscardedCard);
            }
        }
    }

    void OnPointerDrag()
    {
        if (!isDragging)
        {
            // Pointer jitter below the threshold keeps the press a tap, and the card does not
            // move.
            if (Vector3.Distance(Input.mousePosition, pointerDownPos) < GameConstants.MAX_MOVEMENT_FOR_DRAG)
            {
                return;
            }

            isDragging = true;
            // The card is lifted to the top layer once, when the drag starts.
            selectedCard.SetLayer(GameConstants.TOP_CARD_LAYER);
        }

        selectedCard.transform.position = GetPointerPos();
        // While putting, hovering over a pile highlights that pile and skips the hand reflow.
        if (playerAction == PlayerAction.PutCard && GetTableCardUnderCard(selectedCard) != CardType.NULL)
        {
            InGameManager.instance.ToggleCardHighLight(true, GetTableCardUnderCard(selectedCard));
            return;
        }

        InGameManager.instance.ToggleCardHighLight(false, CardType.DiscardedCard, true);
        // No gap opens until the card has moved one card spacing at the hand's scale from its
        // start spot.
        if (Vector2.Distance(selectedCard.transform.position, cardInitialPos) < GameConstants.DISTANCE_BETWEEN_CARDS * GameConstants.CARD_GROUP_SCALE_FACTOR)
        {
            return;
        }

        Card card = InGameManager.instance.MakeSpaceForCard(selectedCard, cardInitialPos, cardInitialLayer, nearestCard);
        // The layer is set again after MakeSpaceForCard so the dragged card stays above the hand.
        selectedCard.SetLayer(GameConstants.TOP_CARD_LAYER);
        // The gap is toggled only when the nearest card changes, not on every frame.
        if (card != nearestCard)
        {
            nearestCard = card;
            if (nearestCard != null)
            {
                nearestCard.ToggleCardSpace(true);
            }
        }
    }

    void OnPointerUp()
    {
        Card card = selectedCard;
        // Cleared before the calls below so the next Update does not release the card a second
        // time.
        selectedCard = null;
        if (!isDragging)
        {
            InGameManager.instance.OnSelectCard(card, playerAction);
            return;
        }

        CardType tableCardType = GetTableCardUnderCard(card);
        InGameManager.instance.ToggleCardHighLight(false, CardType.DiscardedCard, true);
        // A drop on a pile counts only during PutCard. Any other drop returns the card to the hand
        // at its new place.
        if (playerAction == PlayerAction.PutCard && tableCardType != CardType.NULL)
        {
            InGameManager.instance.OnPlayerActionCompleted(PlayerAction.PutCard, tableCardType, card);
            return;
        }

        // Passes the start position and layer to OnCardDragComplete, then resets the layers and
        // repositions the hand.
        InGameManager.instance.OnCardDragComplete(card, cardInitialPos, cardInitialLayer);
        InGameManager.instance.GetMyPlayerObject().ResetCardLayer();
        InGameManager.instance.GetMyPlayerObject().SetCardGroupPos(true);
    }
}
