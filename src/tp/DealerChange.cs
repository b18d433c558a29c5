/*
 * Lets the player pick a dealer sprite and pay for it. ChangeDealerOnClick records the index and
 * shows a confirmation panel with a preview. SetGirlButton either closes that panel or, on
 * confirm, takes 10 from the shared balance, updates the first user's amount text and sends the
 * chosen name over the socket. ChangeDealerOnClick should run first, since selectedGirl otherwise
 * stays 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using DG.Tweening;
namespace tp
{
    public class DealerChange : MonoBehaviour
    {

        public Sprite[] dealerGirls;
        public Image buttonImage;
        public Image setWinGirl;
        public GameObject mainpanel;
        public GameObject setgirlPanel;
        public GameObject errorPanel;
        /// <summary>
        /// Index shared by dealerGirls and girlnames, so both arrays need the same order and
        /// length.
        /// </summary>
        int selectedGirl;
        public Animator anim;
        public void SetGirlButton(int i)
        {
            if (i == 1)
                setgirlPanel.SetActive(false);

            if (i == 2)
            {

                // Confirm only succeeds if 10 can be paid and the remaining balance still covers
                // the entry fee. With amount 50 and fee 40, 50 - 10 = 40 passes; with fee 41 it
                // fails and the error panel opens.
                if (DataManager.Instance.amount - 10 >= GameManage.Instance.EntryFee() && DataManager.Instance.amount > 1)
                {
                    setgirlPanel.SetActive(false);
                    FindObjectOfType<TableScreenManager>().girlShopCanvas.SetActive(false);
                    mainpanel.SetActive(false);
                    buttonImage.sprite = dealerGirls[selectedGirl];
                    print(selectedGirl);
                    DataManager.Instance.amount -= 10;
                    GameManage.Instance.AllUsers[0].GetComponent<PlayerDataList>().AmountTxt.text = DataManager.Instance.amount.ToString();
                    JSONObject jsonvals = new JSONObject();
                    jsonvals.AddField("userId", DataManager.Instance.userId);
                    jsonvals.AddField("amount", 10);
                    jsonvals.AddField("ladies", girlnames[selectedGirl]);
                    TestSocketIO.Instance.SendData("ladies", jsonvals, "");
                }
                else
                {
                    setgirlPanel.SetActive(false);
                    FindObjectOfType<TableScreenManager>().girlShopCanvas.SetActive(false);
                    mainpanel.SetActive(false);

                    errorPanel.SetActive(true);
                }
            }



        }

        public string[] girlnames = { "Deise", "Tansy", "Tulip", "Rose", "Liea", "Marigold", "Lotus", "Lily", "Iris" };
        public void ChangeDealerOnClick(int i)
        {
            selectedGirl = i;

            setgirlPanel.SetActive(true);
            setWinGirl.sprite = dealerGirls[selectedGirl];

        }
    }


}
