/// <summary>
/// Turn phases a player passes through: none, picking a card, putting a card.
/// </summary>
public enum PlayerAction
{
    NULL,
    PickCard,
    PutCard
}
