/*
 * Runs one level of a driving game. Start reads the level number from PlayerPrefs, places the
 * water, finish and fire points, spawns fires that build up the heat total, and applies the
 * level's limits through SetLevelParameters before passing the time limit to the timer. Each
 * frame, Update copies shared Parameters.Variables values into the sliders. After the player
 * reaches the water it moves the markers to the finish, where the car is locked and the camera
 * rides the spray until heat reaches zero. Failure comes from the timer, an empty tank, or the
 * collision limit, which WaitForGameOver turns into an empty tank after ten seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public Text GameOverTimee;
	public Text GameOverScore;
	public Text GameCompleteTimee;
	public Text GameCompleteScore;
	public Text CollisionText;

	public GameObject FinishCheck;

	public GameObject[] WaterPoints;
	public GameObject[] FinishPoints;
	public GameObject[] FirePoints;
	public GameObject BuringFire;
	public GameObject FireArea;

	public GameObject race;
	public GameObject brake;
	public GameObject Handebrake;
	public GameObject drive;
	public GameObject driveon;
	public GameObject reverse;
	public GameObject reverseon;
	public GameObject left;
	public GameObject right;
	public GameObject waterbutton;
	public GameObject TimerObject;
	public GameObject GameOver;
	public GameObject MissionComplete;
	public GameObject Rateus;
	public GameObject WaterPoint;
	public GameObject FinishPoint;
	public GameObject PointMarker;
	public GameObject Player;
	public GameObject PointMapMarker;
	public GameObject canvas;
	public GameObject Arrow;
	public GameObject MapCamera;
	public GameObject StartingInstructions;
	public GameObject EscapeInstructions;
	public GameObject CarAudio;
	public GameObject SteamSpray;
	public GameObject CollisionCheckObject;
	public GameObject PoliceCar;
	public GameObject PoliceCarPoint;

	public Slider WaterLevel;
	public Slider HeatLevel;

	public AudioClip LevelComplete;
	public AudioClip LevelFail;

	public Camera MainCamera;
	public Light GameLight;


	/// <summary>
	/// Set by FinishGame; together with GameOverCheck it stops Update from refreshing timeleft,
	/// freezing the value the end screen counts down from.
	/// </summary>
	public bool VictoryInitiated;
	public bool GameOverCheck;


	/// <summary>
	/// Set per level by SetLevelParameters; when true, reaching zero heat shows the Rateus panel
	/// instead of calling FinishGame.
	/// </summary>
	public bool RateUs;
	/// <summary>
	/// Limits the interstitial request to one per level load, across both endings.
	/// </summary>
	private bool InterstitialDisplayed;
	/// <summary>
	/// True until the water is collected, so the pickup setup runs on a single frame.
	/// </summary>
	private bool showonce=true;
	/// <summary>
	/// Set only for level 21, where it turns off every failure check in Update.
	/// </summary>
	private bool freeroaming;
	private bool SetCarPointer;
	/// <summary>
	/// Shared by both endings: on victory it guards FinishGame and the coin award, and on failure
	/// it guards the fail sound.
	/// </summary>
	private bool oncefinish;
	private bool countcoins;
	/// <summary>
	/// Latches once the player has been near the water point, so the finish logic keeps running
	/// after the player drives away.
	/// </summary>
	private bool watertaken;
	private bool doonce;

	private float markerX,markerY,markerZ;
	/// <summary>
	/// Counts frames on the end screens; the modulo checks in Update pace the coin countdown with
	/// it.
	/// </summary>
	private int frametimer;
	private float GameScore;
	/// <summary>
	/// Holds the timer's whole seconds until an ending starts, then is counted down to zero on the
	/// end screen.
	/// </summary>
	private int timeleft;
	private bool PlayBackgroundSound=true;
	// Use this for initialization
	void Start () {
	
		// Stretches the end panels to the canvas size so they cover the screen at any resolution.
		GameOver.GetComponent<RectTransform> ().sizeDelta = canvas.GetComponent<RectTransform> ().sizeDelta;
		MissionComplete.GetComponent<RectTransform> ().sizeDelta =canvas.GetComponent<RectTransform> ().sizeDelta;
		Rateus.GetComponent<RectTransform> ().sizeDelta = canvas.GetComponent<RectTransform> ().sizeDelta;
		oncefinish = false;
		frametimer = 0;
		GameScore = 0;
		timeleft = 0;

		GameOverCheck = false;

		// Other scripts share these values, so they are reset here; IsReady stays false until
		// setup finishes below.
		Parameters.Variables.collision=0;
		Parameters.Variables.PlayerHealth = 250;
		Parameters.Variables.waterlevel = 1;
		Parameters.Variables.heatlevel = 0;
		Parameters.Variables.IsReady = false;
		Parameters.Variables.isGameSlow=false;

		Rateus.SetActive (false);

		// CurrentLevel is 1-based, so level 1 uses index 0; each array needs at least CurrentLevel
		// entries or this throws IndexOutOfRangeException.
		WaterPoint.transform.position = WaterPoints[PlayerPrefs.GetInt("CurrentLevel")-1].transform.position;
		FinishPoint.transform.position = FinishPoints[PlayerPrefs.GetInt("CurrentLevel")-1].transform.position;
		FireArea.transform.position = FirePoints[PlayerPrefs.GetInt("CurrentLevel")-1].transform.position;
		FireArea.transform.eulerAngles = FirePoints[PlayerPrefs.GetInt ("CurrentLevel") - 1].transform.eulerAngles;

		// Spawns two fires per level number at the first CurrentLevel*2 children of FireArea,
		// which must have that many children. Each fire adds 100 heat, so level 3 gives 6 fires
		// and a heat level of 600.
		for (int i = 0; i <PlayerPrefs.GetInt ("CurrentLevel")*2; i++) {
						GameObject FirePointnew = Instantiate (BuringFire, FireArea.transform.GetChild (i).position, transform.rotation) as GameObject;
						FirePointnew.SetActive (true);
			HeatLevel.maxValue+=100;
			Parameters.Variables.heatlevel+=100;
		}
		// The maximum ends one below the added heat (599 for level 3 if it starts at 0), and a
		// slider value is clamped to its maximum.
		HeatLevel.maxValue--;
	    markerX = WaterPoint.transform.position.x;
		 markerY = WaterPoint.transform.position.y;
		 markerZ = WaterPoint.transform.position.z;

		// Both markers use fixed heights rather than the water point's own Y.
		PointMarker.transform.position = new Vector3 (markerX, 0.34f, markerZ);
		PointMapMarker.transform.position = new Vector3 (markerX, 205.6f, markerZ);
		VictoryInitiated = false;
		SetLevelParameters ();
		// This must run after SetLevelParameters, because that call sets TimeLimit for the
		// current level.
		TimerObject.GetComponent<TimerScript>().Timing = Parameters.Constants.TimeLimit;
		Parameters.Variables.IsReady = true;
		// The saved sound setting decides whether the camera's music plays.
		if (Parameters.Variables.Sound) {
						MainCamera.GetComponent<AudioSource> ().Play ();
				} else {
						MainCamera.GetComponent<AudioSource> ().Pause ();
				}

		StartCoroutine (waitforinstructions ());

	}
	/// <summary>
	/// Started in Start and again at the water pickup, so each instruction panel is hidden ten
	/// seconds after a run begins.
	/// </summary>
	IEnumerator waitforinstructions() {
		yield return new WaitForSeconds(10.0f);
		StartingInstructions.SetActive (false);
		EscapeInstructions.SetActive (false);
		
	}
	// Update is called once per frame
	void Update () {

		// Other scripts change these shared values, so the sliders are refreshed every frame.
		WaterLevel.value = Parameters.Variables.waterlevel;
		HeatLevel.value = Parameters.Variables.heatlevel;
		Arrow.transform.LookAt (PointMarker.transform.position);
      // The text stops updating once the count passes the limit, so it never shows more than, say,
      // 10/10.
      if (Parameters.Variables.collision <=Parameters.Variables.TotalCollision) {
						CollisionText.text = "Collision : " + Parameters.Variables.collision + "/" + Parameters.Variables.TotalCollision;
			}
		if (Vector3.Distance (Player.transform.position, WaterPoint.transform.position) < 5.0f || watertaken) {
			watertaken=true;
			if(showonce)
			{
				// Fills the tank to the level's capacity (600 on level 1) with a matching slider
				// maximum, then points both markers at the finish.
				WaterLevel.maxValue = Parameters.Variables.watertankcapacity;
				Parameters.Variables.waterlevel=Parameters.Variables.watertankcapacity;
				WaterPoint.SetActive(false);
				EscapeInstructions.SetActive(true);
				StartCoroutine (waitforinstructions ());
				showonce = false;
				markerX = FinishPoint.transform.position.x;
				 markerY = FinishPoint.transform.position.y;
				 markerZ = FinishPoint.transform.position.z;
				
				PointMarker.transform.position = new Vector3 (markerX, 0.34f, markerZ);
				PointMapMarker.transform.position = new Vector3 (markerX, 205.6f, markerZ);
			}
			 
			// The finish needs the player within 2 units and a speed below 0.5. Because the car is
			// then frozen, this block runs again every frame while it stays there.
			if(Vector3.Distance(FinishPoint.transform.position,Player.transform.position)<2.0f && Player.GetComponent<CalculateSpeed>().trainspeed<0.5){
				FinishCheck.SetActive(false);
				// The camera is parented to the spray at its local origin; its rotation is reset
				// only on the first frame, so MouseLooking's later rotation is not overwritten.
				Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
				SteamSpray.SetActive(true);
				MainCamera.gameObject.transform.parent = SteamSpray.transform;
				MainCamera.gameObject.transform.localPosition = new Vector3(0,0,0);

				if(!doonce)
				{
					MainCamera.gameObject.transform.localEulerAngles=new Vector3(0,0,0);
					doonce=true;
				}
				MainCamera.gameObject.GetComponent<Skybox>().enabled=false;
				SteamSpray.GetComponent<MouseLooking>().enabled=true;

				// Swaps the driving controls for the water button.
				race.SetActive(false);
				brake.SetActive(false);
				Handebrake.SetActive(false);
				drive.SetActive(false);
				driveon.SetActive(false);
				reverse.SetActive(false);
				reverseon.SetActive(false);
				left.SetActive(false);
				right.SetActive(false);
				Arrow.SetActive(false);
				waterbutton.SetActive(true);

				// Victory needs heat at exactly zero. Time is slowed rather than stopped, and the
				// countdown below counts frames, not time, so it still advances.
				if(Parameters.Variables.heatlevel == 0){
					SteamSpray.GetComponent<MouseLooking>().enabled=false;

					Time.timeScale = 0.001f;

					if(RateUs)
					{
						MapCamera.SetActive(false);
						CarAudio.SetActive(false);
						Rateus.SetActive(true);

					}
					else
					{
						Rateus.SetActive(false);
						// Awards coins once, using the timer's whole seconds times ten; a timer of
						// 45.7 casts to 45 and gives 450 coins.
						if(!oncefinish)
						{
							FinishGame();
							oncefinish=true;
							Parameters.Variables.coins+=(int)TimerObject.GetComponent<TimerScript>().Timing*10;
							PlayerPrefs.SetInt ("coins", Parameters.Variables.coins);
						}

						GameCompleteTimee.text="Time : "+ timeleft;
						GameCompleteScore.text="Coins : "+GameScore;
						frametimer++;
						// Every sixth frame moves one second into ten displayed coins, stopping at
						// the awarded total or when time runs out; 45 seconds reach 450 after 270
						// frames.
						if( frametimer%6==0 && GameScore<TimerObject.GetComponent<TimerScript>().Timing*10 && timeleft>0)
						{
							timeleft--;
							GameScore+=10;
						}

					}
				
					// On the first frame of the ending, the first provider with an interstitial
					// ready is shown; otherwise the last one is asked to load one.
					if(!InterstitialDisplayed){
							AdMob.StartAdMob();

						print("HZInterstitialAd.isAvailable(menu): "+HZInterstitialAd.isAvailable("menu"));

					if(HZInterstitialAd.isAvailable("menu")){
						HZInterstitialAd.show("menu");
						
						
					}
					else
					if(ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default))			
					{
					ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.Default);
					}
					else
					{
						LeadBoltWrapper.LoadInterstitial();
					}
						InterstitialDisplayed=true;
					}
				}
				
			}

			// Escape returns to level selection, but only after the water has been taken.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Application.LoadLevel ("LevelSelectionScene");
			}
		}

		// doonce also guards the camera reset in the spray branch. Whichever sets it first keeps
		// the other from running, so a collision game over cannot start once spraying has begun.
		// Free roaming has no game over, so it never starts there.
		if (Parameters.Variables.collision >= Parameters.Variables.TotalCollision && !doonce && !freeroaming) {
			StartCoroutine(WaitForGameOver());
			doonce=true;
		}
		if (!freeroaming) {
			// The water level reaches zero either through play or through WaitForGameOver after a
			// collision game over.
			if (TimerObject.GetComponent<TimerScript> ().Timing < 0.1 || Parameters.Variables.waterlevel == 0) {
				PoliceCar.SetActive (false);

				if (!countcoins) {
					countcoins=true;
					// Uses the same coin formula as the victory branch, guarded by its own flag.
					Parameters.Variables.coins+=(int)TimerObject.GetComponent<TimerScript>().Timing*10;
					PlayerPrefs.SetInt ("coins", Parameters.Variables.coins);
				}
				GameOverCheck = true;
				GameOver.SetActive (true);
				Arrow.SetActive (false);
				MapCamera.SetActive (false);
				GameOverTimee.text = "Time : " + timeleft;
				GameOverScore.text = "Coins : " + GameScore;

				frametimer++;
				// The failure countdown runs every third frame, twice the victory pace.
				if (frametimer % 3 == 0 && GameScore < TimerObject.GetComponent<TimerScript> ().Timing * 10 && timeleft > 0) {
						timeleft--;
						GameScore += 10;
				}
				if (Parameters.Variables.Sound && !oncefinish) {
						MainCamera.GetComponent<AudioSource> ().Pause ();
						AudioSource.PlayClipAtPoint (LevelFail, canvas.transform.position, 5.0f);
						oncefinish = true;
				}
				StartCoroutine (waitforad ());
			// On failure the providers are checked in a different order from the victory branch.
			if(!InterstitialDisplayed){
				AdMob.StartAdMob();
					InterstitialDisplayed=true;
				
				print("ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default)  "+ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default));


				if(ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default))			
					{

						ChartboostSDK.CBExternal.showInterstitial(ChartboostSDK.CBLocation.Default);
					}
					else
					
				if(HZInterstitialAd.isAvailable("menu")){
					HZInterstitialAd.show("menu");
					
					
				}else
					{
						LeadBoltWrapper.LoadInterstitial();
					}
				}
				if (Input.GetKeyDown (KeyCode.Escape)) {
						Application.LoadLevel ("LevelSelectionScene");
				}

				// Reapplied every frame while the failure screen is up.
				Time.timeScale = 0.001f;

			}
		}
		// Keeps timeleft in step with the timer until either ending starts.
		if (!GameOverCheck && !VictoryInitiated) {
						timeleft = (int)TimerObject.GetComponent<TimerScript> ().Timing;

				}

	} 
	/// <summary>
	/// Disables the controls, moves the police car to its point, freezes the car, and spins the
	/// camera. After ten seconds it empties the tank, which sends Update into the failure branch,
	/// where the police car is hidden again.
	/// </summary>
	IEnumerator WaitForGameOver() {
		race.SetActive(false);
		brake.SetActive(false);
		Handebrake.SetActive(false);
		drive.SetActive(false);
		driveon.SetActive(false);
		reverse.SetActive(false);
		reverseon.SetActive(false);
		left.SetActive(false);
		right.SetActive(false);
		Arrow.SetActive(false);
		PoliceCar.transform.position=PoliceCarPoint.transform.position;
		PoliceCar.SetActive (true);
		Player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		CollisionCheckObject.SetActive(false);
		MainCamera.GetComponent<RotateCamera> ().enabled = true;

		MainCamera.GetComponent<AudioSource> ().Pause ();

		yield return new WaitForSeconds(10.0f);

		MainCamera.GetComponent<RotateCamera> ().enabled = false;
		Parameters.Variables.waterlevel = 0;
	}

	/// <summary>
	/// Turns off the camera rotation after 6.5 seconds.
	/// </summary>
	IEnumerator WaitForCamStop() {

		yield return new WaitForSeconds(6.5f);
		MainCamera.GetComponent<RotateCamera> ().enabled = false;
				}
	IEnumerator waitforad() {

		yield return new WaitForSeconds(3.0f);
	
				}

	/// <summary>
	/// Sets VictoryInitiated, which freezes timeleft, and plays the completion clip. Below level 20
	/// it unlocks the next level: level 5 sets "Level6" to 1.
	/// </summary>
	void FinishGame(){
		Rateus.SetActive(false);
		Arrow.SetActive (false);
		MapCamera.SetActive (false);
		CarAudio.SetActive (false);
		VictoryInitiated = true;
		if(Parameters.Variables.Sound){
			MainCamera.GetComponent<AudioSource> ().Pause ();
			AudioSource.PlayClipAtPoint(LevelComplete, canvas.transform.position, 5.0f);
		}
		MissionComplete.SetActive (true);
				if (PlayerPrefs.GetInt ("CurrentLevel") != 20) {
						int levelnumber = PlayerPrefs.GetInt ("CurrentLevel") + 1;
						PlayerPrefs.SetInt ("Level" + levelnumber, 1);
				}
			
	}

	/// <summary>
	/// For levels 1 to 20, tank capacity rises by 200 from 600 to 4400, the collision limit falls
	/// from 10 to 1, and RateUs is true on even levels. HealthDamage is 2 on levels 10 and 20 and 1
	/// on the rest. Any other level number leaves every value as it was.
	/// </summary>
	void SetLevelParameters () {
		switch (PlayerPrefs.GetInt ("CurrentLevel")) {
				case 1:
					{
						Parameters.Constants.TimeLimit = 100;
					Parameters.Variables.HealthDamage=1;
					Parameters.Variables.watertankcapacity=600;
						Parameters.Variables.TotalCollision=10;
					RateUs = false;
						break;
					}
				case 2:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 120;
					Parameters.Variables.watertankcapacity=800;
					Parameters.Variables.TotalCollision=10;
					RateUs = true;
						break;
					}
				case 3:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 150;
					Parameters.Variables.watertankcapacity=1000;
					Parameters.Variables.TotalCollision=9;
					RateUs = false;
						break;
					}
				case 4:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 180;
					Parameters.Variables.watertankcapacity=1200;
					Parameters.Variables.TotalCollision=9;
						RateUs = true;
						break;
					}
				case 5:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 200;
					Parameters.Variables.watertankcapacity=1400;
					Parameters.Variables.TotalCollision=8;
						RateUs = false;
						break;
					}
				case 6:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 240;
					Parameters.Variables.watertankcapacity=1600;
					Parameters.Variables.TotalCollision=8;
					RateUs = true;
						break;
					}
				case 7:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 280;
					Parameters.Variables.watertankcapacity=1800;
					Parameters.Variables.TotalCollision=7;
						RateUs = false;
						break;
					}
				case 8:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 320;
					Parameters.Variables.watertankcapacity=2000;
					Parameters.Variables.TotalCollision=7;
					RateUs = true;
						break;
					}
				case 9:
					{
					Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 400;
					Parameters.Variables.watertankcapacity=2200;
					Parameters.Variables.TotalCollision=6;
					RateUs = false;
						break;
					}
				case 10:
					{
					Parameters.Variables.HealthDamage=2;
						Parameters.Constants.TimeLimit = 440;
					Parameters.Variables.watertankcapacity=2400;
					Parameters.Variables.TotalCollision=6;
						RateUs = true;
						break;
					}
				case 11:
					{
						Parameters.Constants.TimeLimit = 480;
						Parameters.Variables.HealthDamage=1;
						Parameters.Variables.watertankcapacity=2600;
						Parameters.Variables.TotalCollision=5;
						RateUs = false;
						break;
					}
				case 12:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 520;
						Parameters.Variables.watertankcapacity=2800;
						Parameters.Variables.TotalCollision=5;
						RateUs = true;
						break;
					}
				case 13:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 550;
						Parameters.Variables.watertankcapacity=3000;
						Parameters.Variables.TotalCollision=4;
						RateUs = false;
						break;
					}
				case 14:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 580;
						Parameters.Variables.watertankcapacity=3200;
						Parameters.Variables.TotalCollision=4;
						RateUs = true;
						break;
					}
				case 15:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 600;
						Parameters.Variables.watertankcapacity=3400;
						Parameters.Variables.TotalCollision=3;
						RateUs = false;
						break;
					}
				case 16:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 640;
						Parameters.Variables.watertankcapacity=3600;
						Parameters.Variables.TotalCollision=3;
						RateUs = true;
						break;
					}
				case 17:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 680;
						Parameters.Variables.watertankcapacity=3800;
						Parameters.Variables.TotalCollision=2;
						RateUs = false;
						break;
					}
				case 18:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 720;
						Parameters.Variables.watertankcapacity=4000;
						Parameters.Variables.TotalCollision=2;
						RateUs = true;
						break;
					}
				case 19:
					{
						Parameters.Variables.HealthDamage=1;
						Parameters.Constants.TimeLimit = 740;
						Parameters.Variables.watertankcapacity=4200;
						Parameters.Variables.TotalCollision=1;
						RateUs = false;
						break;
					}
				case 20:
					{
						Parameters.Variables.HealthDamage=2;
						Parameters.Constants.TimeLimit = 900;
						Parameters.Variables.watertankcapacity=4400;
						Parameters.Variables.TotalCollision=1;
						RateUs = true;
						break;
					}
			// Level 21 sets no time limit or tank capacity, so Start passes the timer whatever
			// TimeLimit already holds; its hidden timer and markers and the freeroaming flag turn
			// off failure.
			case 21:
				{
					TimerObject.SetActive(false);
					PointMarker.SetActive(false);
					PointMapMarker.SetActive(false);
					freeroaming=true;
					Arrow.SetActive(false);
					break;
				}
				default:
					break;
				}
				

		}

}
