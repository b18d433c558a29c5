/*
 * Plays the card deal animation after the server starts a round. ShuffelCardViaServer takes the
 * player count from the number of keys in the server JSON, points toTarget at each user's target,
 * and starts StartCardDistribution on a timer. Each tick spawns one card at fromTaget, tweens it
 * to the next player in turn, and advances the static cnt. Update watches cnt and, once three
 * cards per player are out, stops the timer and shows the See button.
 */
using UnityEngine;

namespace tp
{
public class CardShuffel : MonoBehaviour {

    /// <summary>
    /// Static, so every CardShuffel shares the deal counter and the player count; selection picks
    /// which shuffelcards_N runs.
    /// </summary>
    public static int cnt = 0;
    public GameObject img;
    public GameObject fromTaget;
    public GameObject[] toTarget;
    public AudioSource Asrc;
    public AudioClip shuffelMusic;
    public static int selection = 2;

    public static CardShuffel Instance;

    private void Awake(){

        Instance = this;
    }

    void Start () {
       
    }

    /// <summary>
    /// toTarget must have at least as many slots as AllUsers, or the copy loop throws. The first
    /// card leaves after 3 seconds, then one follows every 0.35 seconds.
    /// </summary>
    public void ShuffelCardViaServer(JSONObject jobj)
    {
        cnt=0;
        selection = 0;
        // The zero set just above is overwritten at once; with 4 keys, for example, the deal runs
        // shuffelcards_4.
        selection = jobj.keys.Count;

        for (int i = 0; i < GameManage.Instance.AllUsers.Count; i++)
        {
            GameObject user = GameManage.Instance.AllUsers[i];
            toTarget[i] = user.GetComponent<PlayerDataList>().toTarget;
        }

        InvokeRepeating("StartCardDistribution", 3.0f, 0.35f);
    }

    public void StartCardDistribution()
    {
        // Only 2 to 5 players are handled; with any other count nothing is dealt, cnt never moves
        // and the timer keeps firing.
        switch (selection)
        {
            case 2:
                shuffelcards_2(cnt);
                break;
            case 3:
                shuffelcards_3(cnt);
                break;
            case 4:
                shuffelcards_4(cnt);
                break;
            case 5:
                shuffelcards_5(cnt);
                break;
        
        }
    }

    /// <summary>
    /// Cards go round-robin by position mod 2: positions 0, 2 and 4 go to player 0, and 1, 3 and 5
    /// go to player 1.
    /// </summary>
    public void shuffelcards_2(int postion)
    {
        // When sound is on, reassigning the clip and calling Play restarts the shuffle sound for
        // each card.
        if (MusicManager.Instance.IsSound==1)
        {
            Asrc.clip = shuffelMusic;
            Asrc.Play();
        }
        
        GameObject card = Instantiate(img, fromTaget.transform);
        switch (postion)
        {
            case 0:
            case 2:
            case 4:
                iTween.MoveTo(card, toTarget[0].transform.position, 0.5f);
                break;
            case 1:
            case 3:
            case 5:
                iTween.MoveTo(card, toTarget[1].transform.position, 0.5f);
                break;
        }
        cnt++;
    }

    /// <summary>
    /// Same round-robin for three players: the target is position mod 3, so position 7 lands on
    /// toTarget[1].
    /// </summary>
    public void shuffelcards_3(int postion)
    {
        if (MusicManager.Instance.IsSound == 1)
        {
            Asrc.clip = shuffelMusic;
            Asrc.Play();
        }
        GameObject card = Instantiate(img, fromTaget.transform);
        switch (postion)
        {
            case 0:
            case 3:
            case 6:

                iTween.MoveTo(card, toTarget[0].transform.position, 0.5f);
                break;
            case 1:
            case 4:
            case 7:
                iTween.MoveTo(card, toTarget[1].transform.position, 0.5f);
                break;

            case 2:
            case 5:
            case 8:
                iTween.MoveTo(card, toTarget[2].transform.position, 0.5f);
                break;

        }
        cnt++;
    }
    /// <summary>
    /// Four players: the target is position mod 4 over twelve cards.
    /// </summary>
    public void shuffelcards_4(int postion)
    {
        if (MusicManager.Instance.IsSound == 1)
        {
            Asrc.clip = shuffelMusic;
            Asrc.Play();
        }
        GameObject card = Instantiate(img, fromTaget.transform);
        switch (postion)
        {
            case 0:
            case 4:
            case 8:
                iTween.MoveTo(card, toTarget[0].transform.position, 0.5f);
                break;
            case 1:
            case 5:
            case 9:
                iTween.MoveTo(card, toTarget[1].transform.position, 0.5f);
                break;

            case 2:
            case 6:
            case 10:
                iTween.MoveTo(card, toTarget[2].transform.position, 0.5f);
                break;

            case 3:
            case 7:
            case 11:
                iTween.MoveTo(card, toTarget[3].transform.position, 0.5f);
                break;
        }
        cnt++;
    }
    /// <summary>
    /// Five players: position mod 5 over fifteen cards; for example, position 13 goes to
    /// toTarget[3].
    /// </summary>
    public void shuffelcards_5(int postion)
    {
        if (MusicManager.Instance.IsSound == 1)
        {
            Asrc.clip = shuffelMusic;
            Asrc.Play();
        }
        GameObject card = Instantiate(img, fromTaget.transform);
        switch (postion)
        {
            case 0:
            case 5:
            case 10:
                iTween.MoveTo(card, toTarget[0].transform.position, 0.5f);
                break;
            case 1:
            case 6:
            case 11:
                iTween.MoveTo(card, toTarget[1].transform.position, 0.5f);
                break;

            case 2:
            case 7:
            case 12:
                iTween.MoveTo(card, toTarget[2].transform.position, 0.5f);
                break;

            case 3:
            case 8:
            case 13:
                iTween.MoveTo(card, toTarget[3].transform.position, 0.5f);
                break;
            case 4:
            case 9:
            case 14:
                iTween.MoveTo(card, toTarget[4].transform.position, 0.5f);
                break;
        }
        cnt++;
    }


    /// <summary>
    /// Each branch fires when cnt reaches three times the player count (6, 9, 12 or 15). Bumping
    /// cnt one past that keeps the branch from firing again, so FindObjectOfType runs once per
    /// deal.
    /// </summary>
    void Update () {

        switch (selection)
        {
            case 2:
                if (cnt == 6)
                {
                    CancelInvoke("StartCardDistribution");
                    FindObjectOfType<GameManager>().SeeBtn.SetActive(true);
                    cnt = 7;
                }
                break;
            case 3:
               
                if (cnt == 9)
                {
                    CancelInvoke("StartCardDistribution");
                    FindObjectOfType<GameManager>().SeeBtn.SetActive(true);
                    cnt = 10;
                }
                break;
            case 4:
                if (cnt == 12)
                {
                    CancelInvoke("StartCardDistribution");
                    FindObjectOfType<GameManager>().SeeBtn.SetActive(true);
                    cnt = 13;
                }
                break;
            case 5:
                if (cnt == 15)
                {
                    CancelInvoke("StartCardDistribution");
                    FindObjectOfType<GameManager>().SeeBtn.SetActive(true);
                    cnt = 16;
                }
                break;
        }        
    }
}
}
