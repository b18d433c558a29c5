/*
 * Buttons 1 to 5 open the GiftWin panel and record which slot was picked; button 6 closes it.
 * EmojiButtons sends the chosen emoji index as a chat message over the socket, then closes the
 * panel. removeEmoji puts the gift sprite back on the recorded slot's button. Awake exposes the
 * latest instance through a static field.
 */
using System.Runtime.CompilerServices;
using UnityEngine.UI;
using UnityEngine;
using Newtonsoft.Json;
namespace tp
{
    public class SendGift : MonoBehaviour
    {

        public GameObject GiftWin;
        public Button[] btn;
        public Sprite[]  emoji;
        public Sprite  gift;
        int giftButtonIndex;

        public static SendGift instance;

		private void Awake()
		{
            instance = this;
		}
		public void All_Button( int  i ) {
            
            if (i == 1 || i == 2 ||   i == 3 ||   i == 4  ||  i == 5 )
            {
                
                // Button 3, for example, maps to btn[2], which removeEmoji later resets.
                giftButtonIndex = i-1;

               
                    GiftWin.SetActive(true);
                
            }
            if (i == 6)
            {
             
                
                
                    GiftWin.SetActive(false);
                
            }

            
                 
        }
       
        public void EmojiButtons( int i  )
        {
            JSONObject js = new JSONObject();
            js.AddField("userId", DataManager.Instance.userId);
            js.AddField("roomId", DataManager.Instance.roomId);
            js.AddField("Message", "_emogi_:" + i);
            TestSocketIO.Instance.SendData("chatemit", js, "");
            GiftWin.SetActive(false);
        }

        public void removeEmoji( )
        {
           
            btn[giftButtonIndex].GetComponent<Image>().sprite = gift;
          
        }

    }
}
