/*
 * Per-player record for a deal: the player's cards and profile, points, round status flags and
 * animation targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllPlayersCard
{
    public List<Card> cardData;
    public PlayerData playerData;
    public int points;
    public bool isBlock, isOut, isLeft, isLost, isDealer, isFirstDrop, isMiddleDrop;
    public string profileUrl;
    public Vector3 cardTargetPos;
    public Sprite cardSpriteForTossAnimation;
}
