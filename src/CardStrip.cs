/*
 * Shows the coloured strip and label under one group of cards. SetStrip places and stretches the
 * strip, records the group kind and its sort order, and resets the label to "Not Correct".
 * SetGroupMessage then uses that stored kind and the group counts passed in to choose the label
 * text and one tint for every child sprite. The tint comes from CardsManager.instance.colors,
 * using indices 0 to 3. SetStrip must run first; until then the stored kind stays NORMAL.
 */
using UnityEngine;

public class CardStrip : MonoBehaviour
{
    public SpriteRenderer[] childObjects;
    public Transform middleTransform;
    public Transform rightTransform;
    public Transform leftTransform;
    public TextMesh text;
    /// <summary>
    /// These static counters are shared by every strip. SetGroupMessage increments them, and
    /// nothing in this class resets them, so calling it twice for one strip counts that strip
    /// twice.
    /// </summary>
    public static int totalPureSequenceCount;
    public static int totalImpureSequenceCount;

    CardsGroupType cardGroupType = CardsGroupType.NORMAL;
    /// <summary>
    /// Stays -1 until SetStrip runs. SetStrip then sets 0 for pure, 1 for impure, 2 for set and 3
    /// for anything else.
    /// </summary>
    public int cardGroupOrder = -1;


    /// <summary>
    /// Reads cardGroupCounts[1], and for SET also cardGroupCounts[2], so the array needs at least
    /// three entries. Each branch writes the label and then tints all childObjects with one colour.
    /// </summary>
    public void SetGroupMessage(int[] cardGroupCounts, int totalSequenceCount)
    {
        switch (cardGroupType)
        {
            case CardsGroupType.SET:
                // For example, counts[1]=1 and counts[2]=1 give a sum of 2 and show "Set".
                // Counts[1]=1 and counts[2]=0 give 1 and show "2nd Life Needed". Counts[1]=0 shows
                // "Needed Life".
                if (cardGroupCounts[1] > 0 && (cardGroupCounts[1] + cardGroupCounts[2]) > 1)
                {
                    text.text = "Set";
                    for (int i = 0; i < childObjects.Length; i++)
                    {
                        childObjects[i].color = CardsManager.instance.colors[0];
                    }
                }
                else if(cardGroupCounts[1] > 0)
                {

                    text.text = "2nd Life Needed";
                    for (int i = 0; i < childObjects.Length; i++)
                    {
                        childObjects[i].color = CardsManager.instance.colors[3];
                    }

                }
                else
                {
                   
                    text.text = "Needed Life";
                    for (int i = 0; i < childObjects.Length; i++)
                    {
                        childObjects[i].color = CardsManager.instance.colors[3];
                    }

                }
                break;
            case CardsGroupType.PURE_SEQUENCE:
                // This runs on every call for a pure sequence, with no check of the counts.
                totalPureSequenceCount++;
                text.text = "Pure Life";
                for (int i = 0; i < childObjects.Length; i++)
                {
                    childObjects[i].color = CardsManager.instance.colors[1];
                }
                break;
            case CardsGroupType.IMPURE_SEQUENCE:
                // An impure sequence counts only when counts[1] is above zero. Otherwise it is
                // shown as needing a first life and is not counted.
                if (cardGroupCounts[1] <= 0)
                {
                    text.text = "1st Life Needed";
                    for (int i = 0; i < childObjects.Length; i++)
                    {
                        childObjects[i].color = CardsManager.instance.colors[3];
                    }

                }
                else
                {
                    totalImpureSequenceCount++;
                    text.text = "ImPure Life";
                    for (int i = 0; i < childObjects.Length; i++)
                    {
                        childObjects[i].color = CardsManager.instance.colors[2];
                    }

                }
                break;
            case CardsGroupType.NORMAL:
                text.text = "Not Correct";
                for (int i = 0; i < childObjects.Length; i++)
                {
                    childObjects[i].color = CardsManager.instance.colors[3];
                }
                break;
            default:
                Debug.LogError("Unhandled Strip Color found in CardStrip");
                break;

        }
    }

    /// <summary>
    /// Applies the layout. The root moves to parentPos, the middle piece is stretched on x by
    /// scale, and the end pieces move only along world x while keeping their own y and z.
    /// </summary>
    public void SetStrip(Vector3 parentPos, float scale, float leftCardPos, float rightCardPos, CardsGroupType groupType)
    {
        switch (groupType)
        {
            case CardsGroupType.SET:
                cardGroupOrder = 2;
                break;
            case CardsGroupType.PURE_SEQUENCE:
                cardGroupOrder = 0;
                break;
            case CardsGroupType.IMPURE_SEQUENCE:
                cardGroupOrder = 1;
                break;
            default:
                cardGroupOrder = 3;
                break;
        }

        cardGroupType = groupType;
        transform.position = parentPos;
        middleTransform.localScale = new Vector3(scale, 1, 1);
        leftTransform.position = new Vector3(leftCardPos, leftTransform.position.y, leftTransform.position.z);
        rightTransform.position = new Vector3(rightCardPos, rightTransform.position.y, rightTransform.position.z);
        // The label stays "Not Correct" until SetGroupMessage replaces it.
        text.text = "Not Correct";
    }
}
