using UnityEngine;

namespace Ludo
{
    /// <summary>The PayoutManagement screen: it holds the wallet panel, opened to add money or, with isWithdrawCash, to withdraw.</summary>
    public class PayoutManagementScript : MonoBehaviour
    {
        public static PayoutManagementScript instance;
        public bool isWithdrawCash;
        public GameObject walletScreen;

        private void Awake()
        {
            instance = this;
        }

        public void ShowWallet(bool isShow)
        {
            walletScreen.SetActive(isShow);
        }
    }
}
