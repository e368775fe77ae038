using UnityEngine;

public class shake : MonoBehaviour {
	public bool shakalaka = true;

	// Use this for initialization
	void Start () {

	}

	public void Shake () {
		// Cleared when a match ends, so shaking stays off afterwards.
		if (shakalaka) {
			iTween.ShakePosition (gameObject, iTween.Hash ("x", .2f, "time", .2f));
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
