using UnityEngine;

namespace tp
{
    /// <summary>The table screen's canvases that other scripts open and close.</summary>
    public class TableScreenManager : MonoBehaviour
    {
        public GameObject girlShopCanvas;
    }
}
