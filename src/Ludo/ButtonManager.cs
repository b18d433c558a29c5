/*
 * Highlights a store tab: every tab image is reset to the first sprite, then the chosen one gets
 * the second.
 */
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
        public void OnClickChangeButtonBg(int index)
        {
            for (int i = 0; i < ButtonImages.Length; i++)
            {
                ButtonImages[i].sprite = ButtonBg[0];
            }
            // Index 0 means gold; any other index means gem.
            HeaderText.text = index == 0 ? "GOLD STORE" : "GEM STORE";
            ButtonImages[index].sprite = ButtonBg[1];
        }
    }
}
