/*
 * Serializable card model: server fields, sprite, id, deck index, rank, suit and a discard flag.
 */
using UnityEngine;

[System.Serializable]
public class CardData
{
    public ServerCardObject serverCardObject;
    public Sprite cardsSprite;
    public int cardId;
    public int cardIndex;
    public CardNumber cardNumber;
    public CardIcon cardIcon;
    public bool isDiscarded;
}
