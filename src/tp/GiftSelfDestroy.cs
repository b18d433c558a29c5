/*
 * Restores a gift button's image to giftimg ten seconds after something else changes it, checking
 * the button's first child Image each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace tp
{
    public class GiftSelfDestroy : MonoBehaviour
    {
        public GameObject giftBtn;
        public Sprite giftimg;
        public int k;

        public void Update()
        {
            if (giftBtn.GetComponentInChildren<Image>().sprite != giftimg)
            {
                // k stops the restore from being rescheduled every frame until CloseImg resets it.
                if(k==0)
                {
                    print("yes");
                    Invoke("CloseImg", 10f);
                    k = 1;
                }
            }
        }
        public void CloseImg()
        {
            giftBtn.GetComponentInChildren<Image>().sprite = giftimg;
            k = 0;
        }
    }
}
