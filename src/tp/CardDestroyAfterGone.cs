/*
 * Destroys any dealt card or win object that collides with this one, telling them apart by tag.
 */
using UnityEngine;

namespace tp
{
public class CardDestroyAfterGone : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision) {

        Debug.Log("collision tag object name = "+collision.gameObject.name);
        Debug.Log("collision tag object tag = " + collision.gameObject.tag);
        // Tags must match exactly; other colliders pass through untouched.
        if (collision.gameObject.tag == "cardshuffel" || collision.gameObject.tag == "win") {
            Destroy(collision.gameObject);
        }
    }

}
}
