/*
 * Every frame, shows the assigned panel while Unity reports no network reachability, and hides it
 * as soon as any connection type is reported.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class CheckInternet : MonoBehaviour
    {
        public GameObject CheckInternetwin;

        void Update()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                CheckInternetwin.SetActive(true);
            }
            else
            {
                CheckInternetwin.SetActive(false);
            }
        }

    }
}
