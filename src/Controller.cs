/*
 * Sets up the chosen level when the scene loads, types its mission line, runs the countdown and
 * serves the pause, time-over, retry, next-level and menu actions. Awake picks the plain or camper
 * truck, places it, enables the level root and sets count; Start then types lineTxt[level]. Update
 * counts down only while the story panel is hidden and GameManager.Instance.stopTimer is false,
 * and it shows async load progress once RePlay or NextLevel has started a load.
 */
using UnityEngine;
using System.Collections;
using KGFUtils;
using VacuumShaders.TerrainToMesh;
using DarkArtsStudios.ScreenshotCreator;
using UnityEngine.UI;

public class Controller : MonoBehaviour 
{
	public Text time;
	public Text story;
	public GameObject[] Levels;
	public GameObject truck;
	public GameObject truckWithCamper;
	public GameObject PausPopUp;
	public GameObject TimeOver;
	public GameObject levelCcomplete;
	public GameObject crash;
	public GameObject typingSound;
	public GameObject weldone;
	public GameObject map;
	public GameObject steering;
	public GameObject ArrowControl;
	public GameObject storyText;
	public GameObject rccCanves;
	public GameObject rccCamera;
	public GameObject mapIcon;
	public GameObject playBtn;
	public GameObject loadingBar;
	public GameObject loadingPanel;
	public Material[] mats;
	
	/// <summary>
	/// Handle of the scene load started by RePlay or NextLevel; Update reads it only once
	/// loadingStart is true.
	/// </summary>
	AsyncOperation AO;
	/// <summary>
	/// Seconds left on the countdown; Awake overwrites it for levels 0 to 9 with 60 to 180 s, so
	/// the initial value stays only for any other stored index.
	/// </summary>
	public float count=300f;
	private int level;
	bool checkLoading;
	bool pauseCheck;
	bool addrun=true;
	bool loadingStart;
	/// <summary>
	/// True while the story is still being typed; AutoType clears it after the last letter, and
	/// HideStory uses it to decide whether the typing sound must be silenced.
	/// </summary>
	bool stopStory=true;
	IEnumerator typing;
	private string[] lineTxt = {"Steer Military Truck to Base Camp.",
		"Drive Truck to nearest Forest Area & reach Army Camping Site.",
		"Take Army Truck to a Camp & Attach the Camper Van.",
		"Steer Caravan Truck to 2 Military Camps in Desert.",
		"Drive Camper Truck to Army Training Center.",
		"Take Military Truck from Training center & Steer it to Camping site.",
		"Pick up soldiers in Camper Van & Take Them to their Destinations",
		"Steer Camper Truck to Pick Tents from Base & Deliver them to 3 Camping Sites in Forest",
		"Drive your Camper truck to 4 Spots on Offroad Track & Pick Materials.",
		"Deliver Materials to 4 Destination in Forest Camping Site.",};
	
	
	void Awake ()
	{
		TsAdsManager.HideAdmob ();
		storyText.SetActive(true);
		AudioListener.pause=false;
		hideAllLevels ();
		Time.timeScale = 1;
		level = PlayerPrefs.GetInt ("Level Selected");
		if (level == 0) {

			truck.SetActive(true);
			truck.transform.localPosition = new Vector3 (-100f, -4f, -240f);
			truck.transform.Rotate (new Vector3 (0f, 0f, 0f));
			Levels [0].SetActive (true);
			count =60f;
		} else if (level == 1) {

			truck.SetActive(true);
			truck.transform.localPosition = new Vector3 (-100f, -4f, -240f);
			truck.transform.Rotate (new Vector3 (0f, 0f, 0f));
			Levels [1].SetActive (true);
			count =60f;
		} else if (level == 2) {

			truck.SetActive(true);
			truck.transform.localPosition = new Vector3 (100f, -4f, -190f);
			// Rotate adds to the current orientation rather than setting it, so a Y of 180 turns
			// the truck around from its rotation in the scene.
			truck.transform.Rotate (new Vector3 (0f, 180f, 0f));
			Levels [2].SetActive (true);
			count =120f;
		} else if (level == 3) {

			// Levels 3, 4 and 6 to 9 drive the camper truck, so the map and the chase camera are
			// pointed at it instead of the plain truck.
			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			truckWithCamper.transform.localPosition=new Vector3 (100f, -4f, -190f);
			truckWithCamper.transform.Rotate(new Vector3(0f,180f,0f));
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			Levels [3].SetActive (true);
			count =100f;

		} else if (level == 4) {

			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			// Unlike the other camper levels, level 4 keeps the truck at the position and rotation
			// it has in the scene.
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			count =80f;
			Levels [4].SetActive (true);
		} else if (level == 5) {

			truck.SetActive(true);
			truck.transform.localPosition=new Vector3 (160f, -4f, -275f);
			truck.transform.Rotate(new Vector3(0f,180f,0f));
			count =80f;
			Levels [5].SetActive (true);
		} else if (level == 6) {

			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			truckWithCamper.transform.localPosition=new Vector3 (160f, -4f, -275f);
			truckWithCamper.transform.Rotate(new Vector3(0f,180f,0f));
			count=170f;
			Levels [6].SetActive (true);
		} else if (level == 7) {

			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			truckWithCamper.transform.localPosition=new Vector3 (135f, -4f, -145f);
			truckWithCamper.transform.Rotate(new Vector3(0f,0f,0f));
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			count=180f;
			Levels [7].SetActive (true);
		} else if (level == 8) {

			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			truckWithCamper.transform.localPosition=new Vector3 (135f, -4f, -145f);
			truckWithCamper.transform.Rotate(new Vector3(0f,0f,0f));
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			count=160f;
			Levels [8].SetActive (true);
		} else if (level == 9) {

			truck.SetActive(false);
			truckWithCamper.SetActive(true);
			truckWithCamper.transform.localPosition=new Vector3 (135f, -4f, -145f);
			truckWithCamper.transform.Rotate(new Vector3(0f,0f,0f));
			map.GetComponent<KGFMapSystem>().SetTarget(truckWithCamper);
			rccCamera.GetComponent<RCC_Camera>().SetPlayerCar(truckWithCamper);
			count=160f;
			Levels [9].SetActive (true);
		} 


	}
	void Start() {
		typing = AutoType ();
		StartCoroutine( typing );
	}
	IEnumerator AutoType()
	{
		// Typing starts one second after Start; each letter then follows 0.05 s apart, so the
		// 34-character level 0 line takes about 1.7 s more.
		yield return new WaitForSeconds (1f);
		typingSound.GetComponent<AudioSource>().Play();
		foreach(char letter in lineTxt[level].ToCharArray()) {
			story.text += letter ;
			yield return new WaitForSeconds (0.05f);
		}
		// Reached only if HideStory has not stopped the coroutine first; it switches off the
		// sound, clears stopStory and reveals the play button.
		typingSound.SetActive(false);
		stopStory=false;
		playBtn.SetActive(true);
	}
	
	void Update() {
		if (loadingStart) {
			
			if (AO.isDone) {
				
				loadingBar.GetComponent<Image>().fillAmount = 1f;
				
			}
			
			else {
				
				loadingBar.GetComponent<Image>().fillAmount = AO.progress;
			}}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// While the story panel is shown, Escape does nothing; otherwise it opens the pause
			// popup and freezes time, but unlike Pause it leaves the audio running.
			if (storyText.activeInHierarchy){
			}
			else{
			PausPopUp.SetActive (true);
			Time.timeScale=0f;
			}
		} 
		if (GameManager.Instance.stopTimer == false) {
			if (storyText.activeInHierarchy){
			}
			else{
			// While paused, Time.timeScale is 0, so deltaTime is 0 and the countdown holds.
			count -= Time.deltaTime;
			// Example: count 75.4 gives floor(1.26) = 1 minute and floor(15.4) = 15 seconds, shown
			// as 01:15.
			float minutes = Mathf.FloorToInt (count / 60);
			float seconds = Mathf.FloorToInt (count % 60);
			time.text = string.Format ("{0:00}:{1:00}", minutes, seconds);
			// The test is count < 1, so it fires while the display already reads 00:00, e.g. at
			// count 0.6. Setting stopTimer true keeps this block from running again, and the
			// kinematic bodies freeze both trucks.
			if (count < 1) {
				print(GameManager.Instance.stopTimer);
				TimeOver.SetActive (true);
				AudioListener.pause=true;
				TsAdsManager.ShowUnityAd ();
				GameManager.Instance.stopTimer = true;
				truck.GetComponent<Rigidbody>().isKinematic=true;
				truckWithCamper.GetComponent<Rigidbody>().isKinematic=true;

			}
			}
		} 
	}
	
	
	public void RePlay ()
	{
		// Level Selected is left unchanged here, so scene 2 reads the same index that NextLevel
		// would otherwise advance.
		AO = Application.LoadLevelAsync(2);
		
		loadingPanel.SetActive(true);
		
		loadingStart=true;

	}
	public void Pause ()
	{
		PausPopUp.SetActive (true);
		AudioListener.pause=true;
		Time.timeScale=0f;

	}
	public void Resume ()
	{
		Time.timeScale=1f;
		PausPopUp.SetActive (false);
		AudioListener.pause=false;
	}
	public void Menu ()
	{
		GameManager.Instance.fromMenu = false;
		TsAdsManager.ShowAdmobInterstitial ();
		TsAdsManager.InitializeAdmobInterstitial ();
		TsAdsManager.VisibleAdmob ();
		Application.LoadLevel (0);
	}
	
	public void NextLevel ()
	{
		Time.timeScale=1f;
		GameManager.Instance.fromMenu = false;
		// The next scene reads this value in Awake, so it must be saved before the load starts.
		// After the last level it wraps to the first.
		PlayerPrefs.SetInt ("Level Selected", (level + 1) % Levels.Length);
		AO = Application.LoadLevelAsync(2);
		// GameManager lives in a static field, so the stopTimer set at the end of this level would
		// otherwise carry into the loaded scene.
		GameManager.Instance.stopTimer = false;

		loadingPanel.SetActive(true);
		
		loadingStart=true;

		
	}
	void StopTime()
	{
		Time.timeScale=0f;
	}
	void StartTime()
	{
		Time.timeScale=1f;
	}
	
	
	/// <summary>
	/// Deactivates every level root so that Awake can then enable only the selected one.
	/// </summary>
	void hideAllLevels ()
	{
		for (int i = 0; i < Levels.Length; i++) {
			Levels [i].SetActive (false);
		}
	}
	
	
	
	/// <summary>
	/// Undoes the time-over state: adds 15 s (count 0.6 becomes 15.6, shown as 00:15), restarts the
	/// countdown, resumes audio and unfreezes both trucks.
	/// </summary>
	public void increaseTime()
	{
		count = count + 15f;
		GameManager.Instance.stopTimer= false;
		AudioListener.pause=false;
		truck.GetComponent<Rigidbody>().isKinematic=false;
		truckWithCamper.GetComponent<Rigidbody>().isKinematic=false;
	}
	
	
	/// <summary>
	/// Starts the countdown and hides the story; if the text is still typing, the sound is switched
	/// off and the coroutine is stopped, so AutoType never reaches the step that shows playBtn.
	/// </summary>
	public void HideStory()
	{
		GameManager.Instance.stopTimer= false;
		storyText.SetActive(false);
		if (stopStory){
		typingSound.SetActive(false);
		StopCoroutine( typing);
		stopStory = false;
		}
		StopCoroutine (typing);
	}
	/// <summary>
	/// Shows the story panel again and starts a fresh typing coroutine, storing it in typing so
	/// that HideStory stops this one.
	/// </summary>
	private void HideTutorial()
	{
		storyText.SetActive(true);
		typing = AutoType ();
		StartCoroutine( typing );
	}
}
