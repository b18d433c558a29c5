using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    [Serializable]
    public class ButtonManager
    {
        public Text HeaderText;
        public Sprite[] ButtonBg;
        public Image[] ButtonImages;
        public void OnClickChangeButtonBg(int INdex)
        {
            for (int i = 0; i < ButtonImages.Length; i++)
            {
                ButtonImages[i].sprite = ButtonBg[0];
            }
            HeaderText.text = INdex == 0 ? "GOLD STORE" : "GEM STORE";
            ButtonImages[INdex].sprite = ButtonBg[1];
        }
    }
}
