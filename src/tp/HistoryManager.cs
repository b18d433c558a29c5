/*
 * Shows the signed-in user's deposit and withdrawal history in two tabbed panels. Start and
 * PanelButtonClick switch the visible panel, tint the tab buttons, and start a coroutine that GETs
 * the list from the server address held by TestSocketIO, sending DataManager's token as a bearer
 * header. After the response, each coroutine empties its scroll content and hides the loading
 * panel. When the JSON reports success, it instantiates one prefab row per entry, fills child Text
 * slots and colours the status. GameData and AddAmountData describe a payment record and a
 * success-flagged list of such records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using DG.Tweening;

namespace tp
{
    /// <summary>
    /// One payment record with status, order id, amount and timestamps; status, orderId, amount and
    /// createdAt match the JSON keys the coroutines read.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public string status;
        public string _id;
        public string user;
        public int amount;
        public string orderId;
        public DateTime createdAt;
        public DateTime updatedAt;
        public int __v;
    }

    [Serializable]
    public class AddAmountData
    {
        public bool success;
        public List<GameData> gameData;

    }


    public class HistoryManager : MonoBehaviour
    {
        public GameObject paneldeposite, panelwithdraw;
        public GameObject btnDeposite, btnWithdraw;
        public GameObject LoadingPanel;

        public GameObject depositePrefab;
        public GameObject withdrawPrefab;
        /// <summary>
        /// Collects the rows created by the deposit and withdraw coroutines.
        /// </summary>
        public List<GameObject> gamelist;
        public Transform depositeContent,withdrawcontent;

        public GameObject Nodatadepositetxt, Nodatawithtxt;


        public List<GameData> gameData;

        void Start()
        {
            paneldeposite.SetActive(true);
            btnDeposite.GetComponent<Image>().color = Color.white;
            btnWithdraw.GetComponent<Image>().color = Color.gray;
            panelwithdraw.SetActive(false);
            StartCoroutine(GETDepositeData());
        }

        /// <summary>
        /// Passing 1 opens the deposit tab and 2 opens the withdraw tab, and each refetches its
        /// list; other values do nothing. Each click starts a new request, and rows are replaced
        /// only when that request completes.
        /// </summary>
        public void PanelButtonClick(int i)
        {
            if (i == 1)
            {
                paneldeposite.SetActive(true);
                btnDeposite.GetComponent<Image>().color = Color.white;
                btnWithdraw.GetComponent<Image>().color = Color.gray;
                panelwithdraw.SetActive(false);
                StartCoroutine(GETDepositeData());
            }
           if (i == 2)
            {
                paneldeposite.SetActive(false);
                btnDeposite.GetComponent<Image>().color = Color.gray;
                btnWithdraw.GetComponent<Image>().color = Color.white;
                panelwithdraw.SetActive(true);
                StartCoroutine(GETWithdrawData());
            }
        }



        /// <summary>
        /// Replaces gamelist with a new empty list, then requests /api/history and, on success,
        /// parses the userHistory field; failures are only logged.
        /// </summary>
        IEnumerator GETGameHistory()
        {
            gamelist = new List<GameObject>();
            for (int i = 0; i < gamelist.Count; i++)
            {
                Destroy(gamelist[i]);
            }
            gamelist.Clear();
            LoadingPanel.SetActive(true);

            UnityWebRequest www = UnityWebRequest.Get(TestSocketIO.Instance.getMyIp + "/api/history");
            www.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);

            yield return www.SendWebRequest();

            LoadingPanel.SetActive(false);

            if (www.error != null)

            {

                Debug.Log("Erro: " + www.error);
                Debug.Log("Text: " + www.downloadHandler.text);
            }
            else
            {
                print("data==" + www.downloadHandler.text);
                var getData = new JSONObject(www.downloadHandler.text);
                print("succ==" + getData.GetField("success"));
                print("user data==" + getData.GetField("userHistory").ToString());
                var Json = new JSONObject(getData.GetField("userHistory").ToString());
            }
        }

        IEnumerator GETDepositeData()
        {
            LoadingPanel.SetActive(true);

            UnityWebRequest www = UnityWebRequest.Get(TestSocketIO.Instance.getMyIp + "/api/payment/view");
            www.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);

            yield return www.SendWebRequest();

            // Existing rows are destroyed only after the response arrives, walking children from
            // last to first. This happens on both success and failure, so a failed request leaves
            // the list empty.
            int childs = depositeContent.childCount;
            for (int i = childs - 1; i >= 0; i--)
            {
                Destroy(depositeContent.transform.GetChild(i).gameObject);
            }

            LoadingPanel.SetActive(false);

            // Errors are logged together with the response body, and the no-data text keeps its
            // previous state.
            if (www.error != null)

            {

                Debug.Log("Erro: " + www.error);
                Debug.Log("Text: " + www.downloadHandler.text);
            }
            else
            {
                print("data==" + www.downloadHandler.text);
                var getData = new JSONObject(www.downloadHandler.text);
                print("succ==" + getData.GetField("success"));
                // Rows are built only when success is true. A false success leaves the cleared
                // panel empty and the no-data text as it was.
                if (getData.GetField("success").b)
                {
                    var entries = new JSONObject(getData.GetField("data").ToString());
                    if (entries.Count == 0)
                    {
                        Nodatadepositetxt.SetActive(true);
                    }
                    else
                    {
                        Nodatadepositetxt.SetActive(false);
                        for (int i = 0; i < entries.Count; i++)
                        {
                            // Each entry becomes one row parented to the content transform. The
                            // scale is reset to 1 because SetParent keeps world scale by default,
                            // which can alter local scale.
                            GameObject row = Instantiate(depositePrefab);
                            row.transform.SetParent(depositeContent);
                            row.transform.localScale = new Vector3(1, 1, 1);
                            // ToString keeps the JSON quotes, so the first 11 characters are the
                            // opening quote plus ten characters, such as YYYY-MM-DD for an ISO
                            // timestamp; Trim then drops the quote. A value shorter than 11
                            // characters makes Substring throw.
                            string dt = entries[i].GetField("createdAt").ToString().Substring(0, 11).Trim('"');
                            // The prefab's children 1, 3, 5 and 7 hold the date, order id, amount
                            // and status texts.
                            row.transform.GetChild(1).GetComponent<Text>().text = dt + "";
                            row.transform.GetChild(3).GetComponent<Text>().text = entries[i].GetField("orderId").ToString().Trim('"');
                            row.transform.GetChild(5).GetComponent<Text>().text = entries[i].GetField("amount").ToString().Trim('"');
                            // Any status containing "pending" is shown in red; others keep the
                            // prefab's text colour.
                            if (entries[i].GetField("status").ToString().Trim('"').Contains("pending"))
                            {
                                row.transform.GetChild(7).GetComponent<Text>().color = Color.red;
                                row.transform.GetChild(7).GetComponent<Text>().text = entries[i].GetField("status").ToString().Trim('"');
                            }
                            else
                            {
                                row.transform.GetChild(7).GetComponent<Text>().text = entries[i].GetField("status").ToString().Trim('"');
                            }
                            gamelist.Add(row);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as GETDepositeData, but against /api/withdraw and using the withdraw panel,
        /// prefab and no-data text.
        /// </summary>
        IEnumerator GETWithdrawData()
        {
            LoadingPanel.SetActive(true);

            UnityWebRequest www = UnityWebRequest.Get(TestSocketIO.Instance.getMyIp + "/api/withdraw");
            www.SetRequestHeader("Authorization", "Bearer " + DataManager.Instance.token);

            yield return www.SendWebRequest();

            int childs = withdrawcontent.childCount;
            for (int i = childs - 1; i >= 0; i--)
            {
                Destroy(withdrawcontent.transform.GetChild(i).gameObject);
            }

            LoadingPanel.SetActive(false);

            if (www.error != null)

            {

                Debug.Log("Erro: " + www.error);
                Debug.Log("Text: " + www.downloadHandler.text);
            }
            else
            {
                print("data==" + www.downloadHandler.text);
                var getData = new JSONObject(www.downloadHandler.text);
                print("succ==" + getData.GetField("success"));
                if (getData.GetField("success").b)
                {
                    var entries = new JSONObject(getData.GetField("data").ToString());
                    if (entries.Count == 0)
                    {
                        Nodatawithtxt.SetActive(true);
                    }
                    else
                    {
                        Nodatawithtxt.SetActive(false);
                        for (int i = 0; i < entries.Count; i++)
                        {
                            GameObject row = Instantiate(withdrawPrefab);
                            row.transform.SetParent(withdrawcontent);
                            row.transform.localScale = new Vector3(1, 1, 1);
                            string dt = entries[i].GetField("createdAt").ToString().Substring(0, 11).Trim('"');
                            row.transform.GetChild(1).GetComponent<Text>().text = dt + "";
                            // Withdraw rows fill only the date, amount and status slots; child 3
                            // keeps the prefab's text.
                            row.transform.GetChild(5).GetComponent<Text>().text = entries[i].GetField("amount").ToString().Trim('"');
                            // Statuses containing "pending" are yellow and those containing
                            // "cancel" are red, checked in that order; others keep the prefab
                            // colour. Rows are freshly instantiated, so no colour carries over
                            // between refreshes.
                            if (entries[i].GetField("status").ToString().Trim('"').Contains("pending"))
                            {
                                row.transform.GetChild(7).GetComponent<Text>().color = Color.yellow;
                                row.transform.GetChild(7).GetComponent<Text>().text = entries[i].GetField("status").ToString().Trim('"');
                            }
                            else if(entries[i].GetField("status").ToString().Trim('"').Contains("cancel"))
                            {
                                row.transform.GetChild(7).GetComponent<Text>().color = Color.red;
                                row.transform.GetChild(7).GetComponent<Text>().text = entries[i].GetField("status").ToString().Trim('"');
                            }
                            else
                            {
                                row.transform.GetChild(7).GetComponent<Text>().text = entries[i].GetField("status").ToString().Trim('"');
                            }
                            gamelist.Add(row);
                        }
                    }
                }
            }
        }
    }
}
