/*
 * Asks each object this one hits to skyfall, except while it stays in contact with the object
 * named death pit, which the launch flag tracks.
 */
using UnityEngine;

public class collide : MonoBehaviour {
    bool launch;

	// Use this for initialization
	void Start () {
		
	}
	void OnCollisionEnter(Collision other)
    {
        if (!launch)
        {
            // The hit object is passed itself, so Fall's name check matches.
            other.gameObject.GetComponent<Fall>().skyfall(other.gameObject);
        }
    }
    private void OnCollisionStay(Collision other)
    {
        if (other.gameObject.name == "death pit")
        {
            launch = true;
        }
    }
    private void OnCollisionExit(Collision other)
    {
        if (other.gameObject.name == "death pit")
        {
            launch = false;
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
