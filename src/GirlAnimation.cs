using UnityEngine;

public class GirlAnimation : MonoBehaviour {
    public int state = 0;
    public Animator girlAnimation;

    void girlTriggersHerself()
    {

    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
