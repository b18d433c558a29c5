/*
 * Freezes the object's Rigidbody2D physics on start, then destroys the object 1.8 seconds later.
 */
using UnityEngine;
namespace tp
{
    public class SelfDestroy : MonoBehaviour
    {
        private Rigidbody2D rb;
        
        void Start()
        {
            rb = GetComponent<Rigidbody2D>();
            rb.isKinematic = true;
			// Name string must match Self_Destroy exactly.
			Invoke("Self_Destroy", 1.8f);
        }
        
        public void Self_Destroy()
        {
            if (gameObject.active)
            {
				Destroy(gameObject);
            }
        }
        
    }
}
