using UnityEngine;

public class jiggle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// ScaleBy multiplies the current scale; pingpong grows and shrinks it forever.
		iTween.ScaleBy (gameObject, iTween.Hash ("x", 1.05f, "looptype", "pingpong"));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
