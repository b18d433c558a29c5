/*
 * Destroys any object tagged BetCoin that enters this object's 2D trigger, after logging its name
 * and tag; other objects that enter are only logged.
 */
using UnityEngine;

namespace tp
{
    public class CoinColliderChecker : MonoBehaviour
    {


        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Debug.Log("collision tag object name = " + collision.gameObject.name);
            Debug.Log("collision tag object tag = " + collision.gameObject.tag);
            if (collision.tag == "BetCoin")
            {
                print("yyy");
                Destroy(collision.gameObject);
               
            }
        }


    }
}
