/*
 * Sinks the object to y -10 and lifts it back to y -2.39 with iTween, whose callbacks chain the
 * steps: skyfall's tween calls playFall on start and rise on completion, and rise's tween calls
 * playRise on start. silentRise does the same lift without sound or shake.
 */
using UnityEngine;

public class Fall : MonoBehaviour {
    public AudioSource drop;
    public AudioSource riseUp;
    public Camera mainCam;
    public GameObject p1;
    public GameObject p2;
    public GameObject fallRef;

    void Start() {
	
    }

    public void skyfall(GameObject other) {
        if (!fallRef.GetComponent<death>().gameStateWin) {
            // Only acts when the passed object carries this object's own name.
            if (other.name == gameObject.name) {		
                iTween.MoveTo(gameObject, iTween.Hash("y", -10, "easeType", "easeInOutExpo", "delay", 2, "onComplete", "rise", "onstart", "playFall" ));
            }
        }
	}

    public void playFall() {
        mainCam.GetComponent<shake>().Shake();
        drop.volume = .3f;
        drop.Play();
    }

    public void playRise() {

        mainCam.GetComponent<shake>().Shake();
        riseUp.volume = .2f;
        riseUp.Play(30000);
    }
    public void rise() {
        iTween.MoveTo(gameObject, iTween.Hash("y", -2.39, "easeType", "easeInOutExpo", "delay", 1.5f, "onstart", "playRise"));
    }

    public void silentRise() {
    	iTween.MoveTo(gameObject, iTween.Hash("y", -2.39, "easeType", "easeInOutExpo", "delay", 1.5f));
    }
}
