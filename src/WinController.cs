using UnityEngine;
using System.Collections;

public class WinController : MonoBehaviour {

	//EXTERNALLY
	
	//color materials
	public Material p1Mat; //assigned in inspector
	public Material p2Mat; //assigned in inspector
	public Material whiteMat; //assigned in inspector
		
	public GameObject ethan; //assigned in inspector: material changed when a win occurs
	public GameObject winMsg; //assigned in inspector: material changed when a win occurs
	public GameObject winMsgPrompt; //assigned in inspector: material changed when a win occurs
	
	public GameObject deathPit; //assigned in inspector: used to obtain data from the death pit
	
	public GameObject p1score1; //assigned in inspector: material changed when a score is acquired
	public GameObject p1score2; //assigned in inspector: material changed when a score is acquired
	public GameObject p1score3; //assigned in inspector: material changed when a score is acquired
	public GameObject p2score1; //assigned in inspector: material changed when a score is acquired
	public GameObject p2score2; //assigned in inspector: material changed when a score is acquired
	public GameObject p2score3; //assigned in inspector: material changed when a score is acquired
	public GameObject Count3; //assigned in inspector: used to time countdown animation
	public GameObject Count2; //assigned in inspector: used to time countdown animation
	public GameObject Count1; //assigned in inspector: used to time countdown animation
	public GameObject count_go; //assigned in inspector: used to time countdown animation
	
	public GameObject Player1; //assigned in inspector: used to reset framework
	public GameObject Player2; //assigned in inspector: used to reset framework
	/// <summary>
	/// Start positions used for the post-countdown respawn, before the 0.5 lift.
	/// </summary>
	private Vector3 def_p1Pos = new Vector3(-4.74f,      0.57f,   1.56f); //deafult position for player 1
	private Vector3 def_p2Pos = new Vector3(3.48f,      -0.56f,  -7.21f); //deafult position for player 2
	
	public GameObject fallRef; //assigned in inspector: used to reset falls
	
	//end anim references
	private Hashtable ht = new Hashtable(); //set endgame screen motion
	private Hashtable ht2 = new Hashtable();
	
	private bool endAnimDone = false;
	private bool boolPlayEndScreen = false;

	
	/// <summary>
	/// Tween tables are filled once here; ht slides the end screen to x = -1.16 over 4s, ht2 slides
	/// it back to x = -6 in 0.75s. They are reused on every win, so they must not be added to
	/// again.
	/// </summary>
	void Start () {
		//end anim vars set
		ht.Add("x",-1.16);
		ht.Add("time",4);
		ht.Add("easetype", "easeInOutExpo");
		
		ht2.Add("x",  -6);
		ht2.Add("time", 0.75);
		ht2.Add("easetype", "easeInOutExpo");		
	}
	
	//coloring and motion for winScreen
	public void p1Win(){
		Debug.Log("p1 wins");
		
		//color end-screen
		ethan.GetComponentInChildren<Renderer>().material = p1Mat;
		winMsg.GetComponentInChildren<Renderer>().material =  p1Mat;
		winMsgPrompt.GetComponentInChildren<Renderer>().material =  p1Mat;
		
		//start end-screen animation
		iTween.MoveTo(gameObject,ht);
	}
	
	//[[SAME AS ABOVE BUT FOR p2]]
	public void p2Win(){
		Debug.Log("p2 wins");
		
		//color end-screen
		ethan.GetComponentInChildren<Renderer>().material = p2Mat;
		winMsg.GetComponentInChildren<Renderer>().material = p2Mat;
		winMsgPrompt.GetComponentInChildren<Renderer>().material = p2Mat;
	
		//same as above	
		iTween.MoveTo(gameObject,ht);
	}
	
	//resets scores by coloring squares and animation
	public void resetScores(){
		Debug.Log("resetting scores");
		//Rotates score squares for animation
		iTween.RotateTo(p1score1,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .75f));
		iTween.RotateTo(p1score2,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .5f));
		iTween.RotateTo(p1score3,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .25f));
		iTween.RotateTo(p2score1,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .75f));
		iTween.RotateTo(p2score2,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .5f));
		iTween.RotateTo(p2score3,iTween.Hash("x", 0,"easeType", "easeInOutBack", "delay", .25f));
		
		//colors squares sequentially using coroutine
		StartCoroutine(P2_3());
		StartCoroutine(P2_2());
		StartCoroutine(P2_1());
		StartCoroutine(P1_3());
		StartCoroutine(P1_2());
		StartCoroutine(P1_1());
	}
	
	IEnumerator P2_3(){
		yield return new WaitForSeconds(0.25f);
		p2score3.GetComponent<Renderer>().material=whiteMat;
	}
	IEnumerator P2_2(){
		yield return new WaitForSeconds(0.5f);
		p2score2.GetComponent<Renderer>().material=whiteMat;
	}
	IEnumerator P2_1(){
		yield return new WaitForSeconds(0.75f);
		p2score1.GetComponent<Renderer>().material=whiteMat;
	}
	
	IEnumerator P1_3(){
		yield return new WaitForSeconds(1f);
		p1score3.GetComponent<Renderer>().material=whiteMat;
	}
	IEnumerator P1_2(){
		yield return new WaitForSeconds(1.25f);
		p1score2.GetComponent<Renderer>().material=whiteMat;
	}
	IEnumerator P1_1(){
		yield return new WaitForSeconds(1.5f);
		p1score1.GetComponent<Renderer>().material=whiteMat;
		
	}
	
	//resets scores when player score resets to 0
	public void reset1 (){
		Debug.Log("resetting 1");
		p2score3.GetComponent<Renderer>().material=whiteMat;
	}
	public void reset2 (){
		Debug.Log("resetting 2");
		p2score2.GetComponent<Renderer>().material=whiteMat;
	}
	public void reset3 (){
		Debug.Log("resetting 3");
		p2score1.GetComponent<Renderer>().material=whiteMat;
	}
	
	//animation for countdown
	public void countDown(){
		iTween.MoveTo(Count3, iTween.Hash("y", -1, "easeType", "easeInOutExpo", "time", .5f));
		iTween.MoveTo(Count3, iTween.Hash("y", -5, "easeType", "easeInOutExpo", "time", .5f,"delay",.5f));
		iTween.MoveTo(Count2, iTween.Hash("y", -1, "easeType", "easeInOutExpo", "time", .5f,"delay",1f));
		iTween.MoveTo(Count2, iTween.Hash("y", -5, "easeType", "easeInOutExpo", "time", .5f,"delay",1.5f));
		iTween.MoveTo(Count1, iTween.Hash("y", -1, "easeType", "easeInOutExpo", "time", .5f,"delay",2f));
		iTween.MoveTo(Count1, iTween.Hash("y", -5, "easeType", "easeInOutExpo", "time", .5f,"delay",2.5f));
		iTween.MoveTo(count_go, iTween.Hash("y", -1, "easeType", "easeInOutExpo", "time", .5f,"delay",3f));
		iTween.MoveTo(count_go, iTween.Hash("y", -5, "easeType", "easeInOutExpo", "time", .5f,"delay",3.5f));
		
		//starts game after animation
		StartCoroutine(afterCountdown());
	}
	
	/// <summary>
	/// Waits 4s, matching the last countdown tween (delay 3.5s plus 0.5s time), before clearing
	/// both end-screen flags and restoring the players.
	/// </summary>
	IEnumerator afterCountdown (){
		yield return new WaitForSeconds(4);
		
		//end animation and endscreen properties reset
		endAnimDone = false;
		boolPlayEndScreen = false;
		
		Debug.Log("setting endAnim to false");
			
		//reactivates and resets players at start posiions
		Player1.SetActive(true);
		Player2.SetActive(true);
		// Players are placed 0.5 above their default positions, e.g. player 1 at y = 0.57 + 0.5 =
		// 1.07.
		Player1.transform.position = new Vector3(def_p1Pos.x, def_p1Pos.y+0.5f,def_p1Pos.z);
		Player2.transform.position = new Vector3(def_p2Pos.x, def_p2Pos.y+0.5f,def_p2Pos.z);
	}
	
	IEnumerator afterEndAnim (){
		//start game restart after wait
		yield return new WaitForSeconds(4);
		endAnimDone = true;
	}
	
	/// <summary>
	/// Order matters: the score fields in death are cleared here so the win check in Update stops
	/// firing, then score squares, fallen platforms and the countdown follow.
	/// </summary>
	public void reset (){
		//end screen reversal
		iTween.MoveTo(gameObject,ht2);
		
		//regular game-state reset in death pit
		//set here because they got confused with players 
		//being active status in the void for some reason
		deathPit.GetComponent<death>().gameStateWin = false; 
		deathPit.GetComponent<death>().p1Score = 0;   
		deathPit.GetComponent<death>().p2Score = 0;
		
		//score square reset
		resetScores();
		
		//reseting falls
		for(int x = 0; x < fallRef.transform.GetChildCount(); x++) 
		{
			// Every child of fallRef must carry a Fall component, or this loop throws partway and
			// the countdown never starts.
			fallRef.transform.GetChild(x).GetComponent<Fall>().silentRise();    
		}
		
		//countdown before game resumed
		countDown();
	}
	
	/// <summary>
	/// Called once per win from Update; starts the 4s timer that allows restart.
	/// </summary>
	private void playEndScreen(){
		Debug.Log("playing end screen");  
		
		//endscreen animation
		iTween.MoveTo(gameObject,ht);
		
		//start game reset timer
		StartCoroutine(afterEndAnim());
	}
	
	/// <summary>
	/// Polled each frame: the R restart is accepted only once endAnimDone is set, 4s after the end
	/// screen starts, and the end screen is triggered once per win because boolPlayEndScreen
	/// latches until afterCountdown clears it.
	/// </summary>
	void Update () {
		//after opportunity to read scores and once ready to restart match
		if(Input.GetKeyDown("r") && endAnimDone){
			//one restart per win: R is ignored during the countdown
			endAnimDone = false;
			
			//deactivates players for falls
			Player1.SetActive(false);
			Player2.SetActive(false);
				
			//reset game (reteains platform rotation;)
			reset();
		}
		
		//checks for death pit for gameover signal
		if(deathPit.GetComponent<death>().gameStateWin && boolPlayEndScreen == false){
			playEndScreen();
			boolPlayEndScreen = true;
		}	
	}	
}
