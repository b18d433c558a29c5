/// <summary>
/// Group kinds; their int values index CardsGroupPoint.cardGroupCounts.
/// </summary>
public enum CardsGroupType
{
    NORMAL,
    PURE_SEQUENCE,
    IMPURE_SEQUENCE,
    SET
}
