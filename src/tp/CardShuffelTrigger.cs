/*
 * Reveals the next card slot each time a dealt card hits this collider, then removes the dealt
 * card.
 */
using UnityEngine;

namespace tp
{
public class CardShuffelTrigger : MonoBehaviour
{
    public int cnt;
    public GameObject[] card;
    public GameObject[] card2patti;
    public static CardShuffelTrigger instance;

    private void Awake()
    {
        instance = this;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Uses Contains rather than equality, so instantiated copies whose names end in (Clone)
        // still match.
        if (collision.gameObject.name.Contains("cardshuffel"))
        {
            // BetCoin.start_game writes game_mode 1 or 2; the value 3 picks the card2patti slots.
            // cnt must stay below the length of the chosen array.
            if (PlayerPrefs.GetInt("game_mode") == 3)
            {
                print(cnt);
                card2patti[cnt].SetActive(true);
            }
            else
            {
                card[cnt].SetActive(true);
            }
            cnt++;
            Destroy(collision.gameObject);
        }

        if (collision.gameObject.name.Contains("win"))
        {
            Destroy(collision.gameObject);
        }
    }
}
}
