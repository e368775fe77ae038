/*
 * Scores the match from contacts on this object: a touch by P2 adds to p1Score and a touch by P1
 * to p2Score, each blinking a score title, playing a sound and flipping one of three markers. The
 * third point on a counter raises all of fallRef's children silently, stops camera shake, stores
 * the winner and calls WinController. A touching player is held in place without input by Update
 * until OnCollisionExit releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class death : MonoBehaviour {

	public GameObject p1score1;
	public GameObject p1score2;
	public GameObject p1score3;
	public GameObject p2score1;
	public GameObject p2score2;
	public GameObject p2score3;
	public GameObject p1;
	public GameObject p2;
	public Material p1Mat;
	public Material p2Mat;

	public int p1Score;
	public int p2Score;

	/// <summary>
	/// Steps left in one blink sequence; the value 6 yields three hide-show cycles, traced at
	/// flashOn.
	/// </summary>
	int P1_flashCount = 6;
	int P2_flashCount = 6;

	/// <summary>
	/// While true, Update pins that player at its recorded position with input disabled.
	/// </summary>
	bool p1touchGround;
	bool p2touchGround;
	public string actualWinner = string.Empty;

	Vector3 lastP1Pos;
	Vector3 lastP2Pos;

	public AudioSource playerWinSound;
	public AudioSource splashSrc;
	public AudioClip[] splash;

	public GameObject p1ScoreTitle;
	public GameObject p2ScoreTitle;

	public GameObject winner;
	public bool gameStateWin;
	public GameObject camcam;
    public GameObject fallRef;

	void Start () {
	}

	/// <summary>
	/// Leaving contact hands control back and stops the pinning done in Update.
	/// </summary>
	void OnCollisionExit(Collision other)
	{
		if (other.gameObject.name == "P2") {
			p2.gameObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl1>().enabled = true;
			p2touchGround = false;
		} else if (other.gameObject.name == "P1") {
			p1.gameObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = true;
			p1touchGround = false;
		}
    }

	/// <summary>
	/// Hides the renderer, waits 0.2 s, then hands off to flashOn while the counter is still zero
	/// or above; polySurface3 uses the P2 counter and polySurface2 the P1 counter, and any other
	/// name does nothing.
	/// </summary>
	IEnumerator flashOff(GameObject other) {
		if (other.name == "polySurface3") {
			P2_flashCount--;
			other.GetComponentInChildren<MeshRenderer>().enabled = false;
			yield return new WaitForSeconds (0.2f);
			if (P2_flashCount >= 0) {
				StartCoroutine (flashOn (other));
			}
		}
		if (other.name == "polySurface2") {
			P1_flashCount--;

			other.GetComponentInChildren<MeshRenderer>().enabled = false;
			yield return new WaitForSeconds (0.2f);
			if (P1_flashCount >= 0) {
				StartCoroutine (flashOn (other));
			}
		}
	}

	/// <summary>
	/// Shows the renderer, waits 0.2 s and alternates back to flashOff until the counter reaches 0.
	/// From 6: off 5, on 4, off 3, on 2, off 1, on 0, so the mesh blinks out three times, ends
	/// visible and the counter is reset to 6 for the next point.
	/// </summary>
	IEnumerator flashOn(GameObject other) {
		if (other.name == "polySurface3") {
			P2_flashCount--;

			other.GetComponentInChildren<MeshRenderer>().enabled = true;
			yield return new WaitForSeconds (0.2f);
			if (P2_flashCount >= 1) {
				StartCoroutine (flashOff (other));
			}
			if (P2_flashCount == 0) {
				P2_flashCount = 6;
			}
		}
		if (other.name == "polySurface2") {
			P1_flashCount--;

			other.GetComponentInChildren<MeshRenderer>().enabled = true;
			yield return new WaitForSeconds (0.2f);
			if (P1_flashCount >= 1) {
				StartCoroutine (flashOff (other));
			}
			if (P1_flashCount == 0) {
				P1_flashCount = 6;
			}
		}
	}

    void OnCollisionEnter(Collision other) {
		// Once a win is recorded, further contacts score nothing.
		if (!gameStateWin) {
			// A touch from P2 counts toward p1Score and, at 3, declares p2 the winner.
			if (other.gameObject.name == "P2") {
				StartCoroutine (flashOff (p1ScoreTitle));
				playerWinSound.volume = 5f;
				playerWinSound.Play ();
				p1Score++;
				if (p1Score == 3) {
	                // Lifts every child of fallRef back up without sound or shake and turns off
	                // camera shaking before flagging the win.
	                for (int i = 0; i < fallRef.transform.GetChildCount(); i++) {
	                    fallRef.transform.GetChild(i).GetComponent<Fall> ().silentRise ();
	                }
                    camcam.GetComponent<shake>().shakalaka = false;
                    actualWinner = "p2";
					gameStateWin = true;
					winner.GetComponent<WinController> ().p2Win ();
				}

				// Recording the landing spot lets Update hold P2 there until it leaves contact.
				lastP2Pos = other.gameObject.transform.position;
				p2touchGround = true;

				// Each point flips the next marker a quarter turn, since iTween RotateBy counts in
				// full turns so .25 is 90 degrees, and paints it with the other player's material;
				// a score above 3 matches no case.
				switch (p1Score) {
				case 1: 
					iTween.RotateBy (p1score1, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p1score1.GetComponent<Renderer> ().material = p2Mat;
					break;
				case 2:
					iTween.RotateBy (p1score2, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p1score2.GetComponent<Renderer> ().material = p2Mat;
					break;
				case 3:
					iTween.RotateBy (p1score3, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p1score3.GetComponent<Renderer> ().material = p2Mat;
					break;
				}
			} else if (other.gameObject.name == "P1") {
				// Mirror of the P2 branch with roles swapped; here the shake flag is cleared after
				// p1Win.
				StartCoroutine (flashOff (p2ScoreTitle));
				playerWinSound.volume = 5f;
				playerWinSound.Play ();
				p2Score++;
				if (p2Score == 3) {
	                for (int i = 0; i < fallRef.transform.GetChildCount(); i++) {
	                    fallRef.transform.GetChild(i).GetComponent<Fall> ().silentRise ();
	                }
					actualWinner = "p1";
					gameStateWin = true;

					winner.GetComponent<WinController> ().p1Win ();
                    camcam.GetComponent<shake>().shakalaka = false;
                }

				lastP1Pos = other.gameObject.transform.position;
				p1touchGround = true;

				
				switch (p2Score) {
				case 1: 
					iTween.RotateBy (p2score1, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p2score1.GetComponent<Renderer> ().material = p1Mat;
					break;
				case 2:
					iTween.RotateBy (p2score2, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p2score2.GetComponent<Renderer> ().material = p1Mat;
					break;
				case 3:
					iTween.RotateBy (p2score3, iTween.Hash ("x", .25, "easeType", "easeInOutBack"));
					p2score3.GetComponent<Renderer> ().material = p1Mat;
					break;
				}
			}
		}
    }
    void Update () {
        // Disabling input and re-applying the stored position every frame keeps the player fixed
        // while in contact.
        if (p1touchGround) {
            p1.gameObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
            p1.gameObject.transform.position = lastP1Pos;
		}
        if (p2touchGround) {
            p2.gameObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl1>().enabled = false;
            p2.gameObject.transform.position = lastP2Pos;
		}
	}
}
