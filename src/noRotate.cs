using UnityEngine;

public class noRotate : MonoBehaviour {
	Transform oldTransform;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Forces world rotation every frame, undoing parent or physics rotation.
		gameObject.transform.eulerAngles = new Vector3 (270f, 180f, 0f);
	}
}
