/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace tp
{
	public class ChangeTableManager : MonoBehaviour
	{


    }
}
