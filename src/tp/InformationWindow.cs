/*
 * Parses a JSON list of boot entries into four parallel float lists when the object wakes. Each
 * time the window is enabled, it shows three of those lists at the currently selected bet index as
 * labels prefixed with a rupee sign. Index i in every list comes from the same result entry.
 * OnEnable therefore needs set_bets to have filled the lists and BetCoin.Instance.betIndex to be
 * within their range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class InformationWindow : MonoBehaviour
    {
        public List<float> bet;
        public List<float> entryFee;
        public List<float> potlimit;
        public List<float> chalLimit;
        public Text bootLimitTxt;
        public Text potLimitTxt;
        public Text chalLimitTxt;

        private void Awake()
        {
            set_bets(DataManager.Instance.bootsResponse);
        }

        public void set_bets(string data)
        {
            var res = JsonUtility.FromJson<BetCoin.responcebets>(data);
            // If the JSON parses to null or status is false, the lists are left unchanged.
            // OnEnable then indexes whatever they already held.
            if (res != null && res.status)
            {
                // Fresh lists are created on each successful call, so a repeated call replaces the
                // previous values instead of appending to them.
                bet = new List<float>();
                entryFee = new List<float>();
                potlimit = new List<float>();
                chalLimit = new List<float>();
                for (int i = 0; i < res.result.Count; i++)
                {
                    BetCoin.boot_data boot = res.result[i];
                    bet.Add(boot.bm_amount);
                    chalLimit.Add(boot.bm_maxchal);
                    // The entry fee is derived as ten times bm_amount; for example, an amount of 5
                    // gives a fee of 50.
                    entryFee.Add(boot.bm_amount * 10);
                    potlimit.Add(boot.bm_maxpot);
                }
            }
        }

        private void OnEnable()
        {
            // The same index is used for all three lists, which keeps the boot, pot and chal
            // labels describing one entry.
            int index = BetCoin.Instance.betIndex;
            bootLimitTxt.text = "₹" + bet[index].ToString();
            potLimitTxt.text = "₹" + potlimit[index].ToString();
            chalLimitTxt.text = "₹" + chalLimit[index].ToString();
        }
    }
}
