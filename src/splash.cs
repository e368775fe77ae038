using UnityEngine;

public class splash : MonoBehaviour {
	public AudioSource splashSrc;
	public AudioClip[] splashClip;

	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter(Collider other){
		// Integer Random.Range excludes the max, so every clip can play. An empty array throws
		// here.
		splashSrc.clip = splashClip [Random.Range (0, splashClip.Length)];
		splashSrc.volume = .2f;
		splashSrc.Play ();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
