using UnityEngine;
using UnityEngine.SceneManagement;

public class game7updown : MonoBehaviour
{

    public void open7updown()
    {
        SceneManager.LoadScene(4);
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
