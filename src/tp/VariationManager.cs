using UnityEngine;

namespace tp
{
    /// <summary>The dealer's-choice variation picker, shown afresh for each choice.</summary>
    public class VariationManager : MonoBehaviour
    {
        public static VariationManager Instance;
        public GameObject VariationCanvas;

        void Awake()
        {
            Instance = this;
        }

        public void ResetData()
        {
            VariationCanvas.SetActive(true);
        }
    }
}
