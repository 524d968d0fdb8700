/*
 * Runs on the object that enters the trigger zones, freezing and releasing its own rigidbody, and
 * steps each level through its waypoints and tasks to a crash, completion or tasks-done screen.
 * Start reads the level, finds the HUD objects and parents the map icon to the level's first
 * point. Point triggers, and Finish in levels 6 to 9, freeze the body and run a fade out and in;
 * between the two, the counter i advances that level's task props, and afterwards the HUD returns
 * or the level ends. In level 6, control comes back from stopAnimations once each soldier
 * animation has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KGFUtils;
using UnityEngine.UI;


public class GamePlayManager : MonoBehaviour {
	int level;	
	/// <summary>
	/// Alpha reached by the fade-out; tranparancy1 is the fade-in alpha counting down from 1, and
	/// both are reset when a fade-in ends.
	/// </summary>
	float tranparancy;
	float tranparancy1;
	public GameObject FadeImg;
	public GameObject LevelCompletePanel;
	public GameObject levelFailedPanel;
	public GameObject weldone;
	public GameObject AnimationCamera;
	public GameObject RccCamera;
	public GameObject mapIcon;
	public GameObject timer;
	public GameObject pauseBtn;
	public GameObject map;
	public GameObject tents;
	public GameObject dropedTent1;
	public GameObject dropedTent2;
	public GameObject dropedTent3;
	public GameObject rccCanvas;
	public GameObject[] pointsL1;
	public GameObject[] pointsL2;
	public GameObject[] pointsL3;
	public GameObject[] pointsL4;
	public GameObject[] pointsL5;
	public GameObject[] pointsL6;
	public GameObject[] pointsL7;
	public GameObject[] pointsL8;
	public GameObject[] pointsL9;
	public GameObject[] pointsL10;
	public GameObject[] soliderAnimations;
	public GameObject[] pickupBoxes;
	public GameObject[] dropBoxes;
	public GameObject[] tent;
	private bool crash;
	/// <summary>
	/// Counts finished task steps in levels 6 to 9; each full fade adds one, and a count of 4 ends
	/// the level.
	/// </summary>
	int i;
	private void Start()
	{
        Time.timeScale = 1f;
		level = PlayerPrefs.GetInt ("Level Selected",0);
		tranparancy=0f;
		tranparancy1=1f;
		i=0;
		// These lookups replace any inspector references and find only active objects, so the
		// scene must hold an active object tagged map and active objects named Timer and Pause
		// Btn.
		map = GameObject.FindGameObjectWithTag ("map");
		timer = GameObject.Find ("Timer");
		pauseBtn = GameObject.Find ("Pause Btn");
		crash = false;
		if (level == 7) {
			dropedTent1=GameObject.Find("Droped Tent 1");
			dropedTent2=GameObject.Find("Droped Tent 2");
			dropedTent3=GameObject.Find("Droped Tent 3");
			tents=GameObject.Find("Tent");
			dropedTent1.SetActive(false);
			dropedTent2.SetActive(false);
			dropedTent3.SetActive(false);
		}
		
		// The map icon moves under the level's first point and is centred on it; later triggers
		// move it on to the next point.
		if (level == 0) {
			mapIcon.transform.SetParent(pointsL1 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 1) {
			mapIcon.transform.SetParent(pointsL2 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 2) {
			mapIcon.transform.SetParent(pointsL3 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 3) {
			mapIcon.transform.SetParent(pointsL4 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 4) {
			mapIcon.transform.SetParent(pointsL5 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 5) {
			mapIcon.transform.SetParent(pointsL6 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 6) {
			mapIcon.transform.SetParent(pointsL7 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 7) {
			tents.SetActive(true);
			mapIcon.transform.SetParent(pointsL8 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 8) {
			pickupBoxes[0].SetActive(true);
			mapIcon.transform.SetParent(pointsL9 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} else if (level == 9) {
			mapIcon.transform.SetParent(pointsL10 [0].transform);
			mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
		} 
	}
	
	void Update()
	{
		
	}
	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("enemy"))
		{
			// LevelCrash ignores repeat calls, so touching several enemies fails the level only
			// once.
			LevelCrash ();

		}
		if(other.gameObject.CompareTag("Finish"))
		{
			other.gameObject.SetActive(false);
			GetComponent<Rigidbody>().isKinematic = true;
			// In levels 6 to 9, Finish is one more task step handled by the fade, whose follow-up
			// ends the level once i reaches 4; other levels complete at once.
			if(level==6 || level==7 || level==8 || level==9)
			{
				start_fading();
			}
			else{
				map.SetActive(false);
				levelComplete();

			}
			
		}
			
		else if(other.gameObject.CompareTag("firstPoint"))
		{
		
		other.gameObject.SetActive(false);
		GetComponent<Rigidbody>().isKinematic = true;
		start_fading();
            // Each point reveals the level's next point and reparents the map icon to it; level 3
            // appears only in this branch, so pointsL4[1] is its last goal.
            if (level == 3)
            {
                pointsL4[1].SetActive(true);
                mapIcon.transform.SetParent(pointsL4[1].transform);
            }
            else if (level == 6)
            {
                pointsL7[1].SetActive(true);
                mapIcon.transform.SetParent(pointsL7[1].transform);
            }
            else if (level == 7)
            {
                pointsL8[1].SetActive(true);
                mapIcon.transform.SetParent(pointsL8[1].transform);
            }
            else if (level == 8)
            {
                pointsL9[1].SetActive(true);
                mapIcon.transform.SetParent(pointsL9[1].transform);
            }
            else if (level == 9)
            {
                pointsL10[1].SetActive(true);
                mapIcon.transform.SetParent(pointsL10[1].transform);
            }
            
		}
		else if(other.gameObject.CompareTag("secondPoint"))
		{
		other.gameObject.SetActive(false);
		GetComponent<Rigidbody>().isKinematic = true;
		start_fading();
		if (level==6) {
			pointsL7[2].SetActive(true);
			mapIcon.transform.SetParent(pointsL7[2].transform);

		}
		else if (level==7) {
			pointsL8[2].SetActive(true);
			mapIcon.transform.SetParent(pointsL8[2].transform);
			
		}
		else if (level==8) {
            
			pointsL9[2].SetActive(true);
			mapIcon.transform.SetParent(pointsL9[2].transform);
		}
		else if (level==9) {
			pointsL10[2].SetActive(true);
			mapIcon.transform.SetParent(pointsL10[2].transform);
		}
		
		}
		else if(other.gameObject.CompareTag("thirdPoint"))
		{
		other.gameObject.SetActive(false);
		GetComponent<Rigidbody>().isKinematic = true;
		start_fading();
		if (level==6) {
			pointsL7[3].SetActive(true);
			mapIcon.transform.SetParent(pointsL7[3].transform);
			
		}
		else if (level==7) {
			pointsL8[3].SetActive(true);
			mapIcon.transform.SetParent(pointsL8[3].transform);
			
		}
		else if (level==8) {
            
			pointsL9[3].SetActive(true);
			mapIcon.transform.SetParent(pointsL9[3].transform);
			
		}
		else if (level==9) {
			pointsL10[3].SetActive(true);
			mapIcon.transform.SetParent(pointsL10[3].transform);
		}

		
		}
		// Runs after every trigger and re-centres the icon on whichever point it was just parented
		// to.
		mapIcon.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}
	private void OnCollisionEnter(Collision other)
	{
	}
	private void LevelCrash()
	{
		// crash guards against repeats; nothing here resets it, so it stays set for the rest of
		// this scene.
		if (!crash) {
			
		AudioListener.pause=true;
		AnimationCamera.SetActive(true);
		RccCamera.SetActive(false);
		map.SetActive(false);
		timer.SetActive(false);
		pauseBtn.SetActive(false);
		levelFailedPanel.SetActive(true);
		GameManager.Instance.stopTimer = true;
		GetComponent<Rigidbody>().isKinematic = true;
		TsAdsManager.ShowUnityAd();
		crash=true;
		}

	}
	private void levelComplete()
	{
		GetComponent<Rigidbody>().isKinematic = true;
		AudioListener.pause=true;
		AnimationCamera.SetActive(true);
		RccCamera.SetActive(false);
		map.SetActive(false);
		timer.SetActive(false);
		pauseBtn.SetActive(false);
		// Scaling the vehicle canvas to zero hides its controls without deactivating the object.
		rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(0f,0f,0f);
		Invoke("LevelCompleteActivate", 5f);
		// Unlocks the next level only when the furthest one is finished: with Highest Level at 3,
		// completing level 3 stores 4, while completing level 1 leaves it at 3. A missing key
		// reads as 0.
		if(PlayerPrefs.GetInt("Highest Level")==level)
			PlayerPrefs.SetInt("Highest Level", level+1);	
		GameManager.Instance.stopTimer = true;
	}
	/// <summary>
	/// Same shutdown as levelComplete, but it shows the weldone panel after 5 s and leaves Highest
	/// Level and the rigidbody alone; the trigger has already made the body kinematic.
	/// </summary>
	private void TasksCompleted()
	{
		GameManager.Instance.stopTimer = true;
		AudioListener.pause=true;
		AnimationCamera.SetActive(true);
		RccCamera.SetActive(false);
		map.SetActive(false);
		timer.SetActive(false);
		pauseBtn.SetActive(false);
		rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(0f,0f,0f);
		Invoke("TasksCompleteActivate", 5f);
		AudioListener.pause=true;
	}
	
	public void start_fading()
	{
		// Hides the HUD and vehicle controls for the length of the fade; fadeIn or stopAnimations
		// shows them again.
		timer.SetActive(false);
		pauseBtn.SetActive(false);
		map.SetActive(false);
		rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(0f,0f,0f);
		
		StartCoroutine(fadeOut());
	}
	public IEnumerator fadeOut()
	{
		FadeImg.SetActive (true);
		yield return new WaitForSeconds (0.07f);
		
		// Each pass waits 0.07 s, raises alpha by 0.1 and, while alpha is still below 1, starts a
		// fresh copy of itself, so a full fade-out takes about ten passes.
		Color colr = FadeImg.GetComponent<Image> ().color;
		tranparancy = tranparancy + 0.1f;
		colr.a = tranparancy;
		FadeImg.GetComponent<Image> ().color = colr;
		
		if(FadeImg.GetComponent<Image>().color.a < 1f)
		{

			StartCoroutine(fadeOut());
		}
		else
		{       
			yield return new WaitForSeconds (0.3f);
			// fadeIn first waits 0.15 s, so the updates to i below always run before it reads i.
			StartCoroutine(fadeIn());
			// Level 6 shows the next soldier animation and hides it after 12, 8, 10 or 10 s
			// through stopAnimations.
			if(level == 6 && i ==0)
			{
				soliderAnimations[i].SetActive(true);
				i++;
				Invoke("stopAnimations", 12);
			}
			else if(level == 6 && i ==1)
			{
				soliderAnimations[i].SetActive(true);
				i++;
				Invoke("stopAnimations", 8);
			}
			else if(level == 6 && i ==2)
			{
				soliderAnimations[i].SetActive(true);
				i+=1;
				Invoke("stopAnimations", 10);
			}
			else if(level == 6 && i ==3)
			{
				soliderAnimations[i].SetActive(true);
				i+=1;
				Invoke("stopAnimations", 10);
			}
			// In level 7, the first stop hides the tents to be picked up, and the next three stops
			// each show one dropped tent.
			if(level == 7 && i==0)
			{
				tents.SetActive(false);
				i+=1;
			}
			else if(level == 7 && i==1)
			{
				dropedTent1.SetActive(true);
				i+=1;
			}
			else if(level == 7 && i==2)
			{
				dropedTent2.SetActive(true);
				i+=1;
			}
			else if(level == 7 && i==3)
			{
				dropedTent3.SetActive(true);
				i+=1;
			}
			// Level 8 hides pickup boxes 0 to 3 in turn, and level 9 shows drop boxes 0 to 3 in
			// turn; for example, the third fade in level 8 runs with i at 2, hides box 2 and
			// leaves i at 3.
			if(level == 8 && i==0)
			{
				pickupBoxes[0].SetActive(false);
				i+=1;
			}
			else if(level == 8 && i==1)
			{
				pickupBoxes[1].SetActive(false);
				i+=1;
			}
			else if(level == 8 && i==2)
			{
				pickupBoxes[2].SetActive(false);
				i+=1;
			}
			else if(level == 8 && i==3)
			{
				pickupBoxes[3].SetActive(false);
				i+=1;
			}
			if(level == 9 && i==0)
			{
				dropBoxes[0].SetActive(true);
				i+=1;
			}
			else if(level == 9 && i==1)
			{
				dropBoxes[1].SetActive(true);
				i+=1;
			}
			else if(level == 9 && i==2)
			{
				dropBoxes[2].SetActive(true);
				i+=1;
			}
			else if(level == 9 && i==3)
			{
				dropBoxes[3].SetActive(true);
				i+=1;
			}
		}
	}
	private IEnumerator fadeIn()
	{
		yield return new WaitForSeconds (0.15f);
		
		Color colr = FadeImg.GetComponent<Image> ().color;
		// Alpha falls by 0.1 every 0.15 s from 1 until it reaches 0 or below.
		tranparancy1 = tranparancy1 - 0.1f;
		colr.a = tranparancy1;
		FadeImg.GetComponent<Image> ().color = colr;
		
		if(FadeImg.GetComponent<Image>().color.a > 0f)
		{
			StartCoroutine(fadeIn());
		}
		else
		{
			tranparancy = 0f;
			tranparancy1 =1f;
			FadeImg.GetComponent<Image>().color = new Color (1, 1, 1,0);
			FadeImg.SetActive(false);
			// With i at 4, levels 7 and 8 complete the level and level 9 runs TasksCompleted, each
			// a second later; otherwise every level except 6 gets its HUD and physics back here,
			// while level 6 waits for stopAnimations.
			if(level == 8 && i==4){
				Invoke("levelComplete", 1f);
			}
			else if(level == 9 && i==4){
				Invoke("TasksCompleted", 1f);
			}
			else if(level == 7 && i==4){
				Invoke("levelComplete", 1f);
			}
			else if(level !=6){
			timer.SetActive(true);
			pauseBtn.SetActive(true);
			map.SetActive(true);
			rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
			GetComponent<Rigidbody>().isKinematic = false;
			}
		}
	}
	/// <summary>
	/// Invoked after a soldier animation; fadeOut has already advanced i, so i-1 is the animation
	/// just shown. Steps 1 to 3 hand control back, and step 4 completes the level.
	/// </summary>
	private void stopAnimations()
	{
		if(i==1){
			rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
			soliderAnimations[i-1].SetActive(false);
			timer.SetActive(true);
			pauseBtn.SetActive(true);
			map.SetActive(true);
			GetComponent<Rigidbody>().isKinematic = false;
		}
		else if(i==2){
			soliderAnimations[i-1].SetActive(false);
			rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
			timer.SetActive(true);
			pauseBtn.SetActive(true);
			map.SetActive(true);
			GetComponent<Rigidbody>().isKinematic = false;
		}
		else if(i==3){
			rccCanvas.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
			soliderAnimations[i-1].SetActive(false);
			timer.SetActive(true);
			pauseBtn.SetActive(true);
			map.SetActive(true);
			GetComponent<Rigidbody>().isKinematic = false;
		}
		else if(i==4){
			soliderAnimations[i-1].SetActive(false);
			levelComplete();
		}
	}
	private void LevelCompleteActivate ()
	{
		LevelCompletePanel.SetActive(true);
		TsAdsManager.ShowChartboost();
	}
	private void TasksCompleteActivate()
	{
		weldone.SetActive(true);
		TsAdsManager.ShowChartboost();
	}
}
