/*
 * On each left click or tap, if InGameUiManager allows token clicks, casts a zero-length 2D ray at
 * the world point under the pointer and passes a hit on a collider tagged "Tokens" to that
 * object's TokenScript.
 */
using UnityEngine;

namespace Ludo
{
public class ClickDetector : MonoBehaviour
{
    private Camera cam;

    private void Awake()
    {
        cam = Camera.main;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (InGameUiManager.instance != null && InGameUiManager.instance.CanClickOnToken())
            {
                RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null && hit.collider.tag == "Tokens")
                {
                    hit.collider.gameObject.GetComponent<TokenScript>().OnClickOnToken();
                }
            }
        }
    }
}
}
