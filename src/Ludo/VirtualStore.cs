/*
 * Builds a two-tab store list. Each tab button rebuilds the Container from its own StoreData list,
 * one StorePrefab row per entry, and passes the ButtonManager an index for the tab background to
 * highlight. Start wires both tabs and opens the gold tab first, so the list is never empty on
 * arrival.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Ludo
{
    public class VirtualStore : MonoBehaviour
    {
        [SerializeField]
        public ButtonManager _buttonManager = new ButtonManager();
        public ButtonManager ButtonManager { get { return _buttonManager; } }
        public List<StoreData> GoldStoreData;
        
        public List<StoreData> GemeStoreData;

        public Button GemSToreButton;
        public Button GoldStoreButton;

        public GameObject StorePrefab;

        public Transform Container;

        // Start is called before the first frame update
        void Start()
        {
            // The gem tab passes index 1 to the button manager and the gold tab passes index 0.
            GemSToreButton.onClick.AddListener(() => {
                InitSTore(GemeStoreData);
                _buttonManager.OnClickChangeButtonBg(1);
            });
            GoldStoreButton.onClick.AddListener(() => {
                InitSTore(GoldStoreData);
                _buttonManager.OnClickChangeButtonBg(0);

            });

            // Invoking the listener from code makes gold the default tab and fills the list before
            // the player taps anything.
            GoldStoreButton.onClick.Invoke();
        }

      

        public void OnClickBackButton()
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so childCount stays fixed during the loop
        /// and every old row is removed.
        /// </summary>
        private void ClearContainer()
        {
            for (int i = 0; i < Container.childCount; i++)
            {
                Destroy(Container.GetChild(i).gameObject);
            }
        }

        private void InitSTore(List<StoreData> storeList)
        {
            ClearContainer();
            for (int i = 0; i < storeList.Count; i++)
            {
                var go = Instantiate(StorePrefab, Container);
                StoreData data = storeList[i];
                // Rows alternate backgrounds: even indices (0, 2, 4) are transparent and odd ones
                // white, giving a striped list.
                go.GetComponent<Image>().color = i % 2 == 0 ? Color.clear : Color.white;
                InitiatPrefab(go, data);
            }

        }


        /// <summary>
        /// Expects the prefab to have direct children named Image, Button and Text, because Find
        /// only searches immediate children by name.
        /// </summary>
        private void InitiatPrefab(GameObject gm, StoreData dt)
        {
            gm.transform.Find("Image").GetComponent<Image>().sprite = dt.Asset;
            gm.transform.Find("Button").GetComponent<Image>().sprite = dt.ButtonAsset;
            gm.transform.Find("Text").GetComponent<Text>().text = dt.amount;
        }
    }

    [Serializable]
    public class StoreData
    {
        /// <summary>
        /// Shown as-is in the row's Text, so any currency formatting must already be in the string.
        /// </summary>
        public string amount;
        public Sprite Asset;
        public Sprite ButtonAsset;
        public Action OnAction;
    }
}
