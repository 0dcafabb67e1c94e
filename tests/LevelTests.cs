/*
 * Plays whole levels through Level and checks what the game does. Each test loads from a clean
 * Game.Reset, drives the truck, hits things, clicks buttons or aims the jet, runs frames with
 * Wait, and reads back panels, sliders, texts, Parameters statics, saved ints and the engine's
 * log. Spray and PutOutEveryFire chain the common steps of taking water, parking and draining
 * fires. Because Wait rounds seconds × 60, times on either side of an expected moment are checked
 * in pairs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests {
	static Level Load (int number) {
		// Reset before the Level, so Parameters, saved ints and ad flags left by an earlier test
		// do not carry over.
		Game.Reset ();
		return new Level (number);
	}

	[Fact]
	public void LevelStartPlacesTheLevelLightsItsFiresAndCountsItsTimeDown () {
		Level level = Load (3);
		GameManager m = level.manager;
		// Level 3 uses the third of each set of 21 points.
		Assert.Equal (m.WaterPoints [2].transform.position, m.WaterPoint.transform.position);
		Assert.Equal (m.FinishPoints [2].transform.position, m.FinishPoint.transform.position);
		Assert.Equal (m.FirePoints [2].transform.position, m.FireArea.transform.position);
		Assert.Equal (6, level.fires.Length);
		Assert.Equal (600, m.HeatLevel.value);
		Assert.Equal (600, m.HeatLevel.maxValue);
		Assert.Equal (150, m.TimerObject.GetComponent<TimerScript> ().Timing, 1);
		Assert.Equal (9, Parameters.Variables.TotalCollision);

		// Counting the construction frame, 595 frames (9.92 s) leave the instructions shown and
		// 607 frames (10.12 s) hide them. The timer then holds 150 − 10.12 = 139.88, shown cut
		// down to 139.
		level.Wait (9.9f);
		Assert.True (m.StartingInstructions.activeSelf);
		level.Wait (0.2f);
		Assert.False (m.StartingInstructions.activeSelf);
		Assert.Equal ("Time : 139", m.TimerObject.GetComponent<Text> ().text);
	}

	[Fact]
	public void WaterPointWithin5UnitsFillsTheTankAndMovesTheMarkersToTheFinish () {
		Level level = Load (1);
		GameManager m = level.manager;
		// Level 1's water point is at (100, 0, 50). z = 44 is 6 away and leaves the value at 1; z
		// = 46 is 4 away and fills the tank to 600.
		level.Drive (100, 44, 3);
		level.Wait (0.1f);
		Assert.Equal (1, m.WaterLevel.value);
		level.Drive (100, 46, 3);
		level.Wait (0.1f);
		Assert.Equal (600, m.WaterLevel.value);
		Assert.Equal (600, m.WaterLevel.maxValue);
		Assert.Equal (new Vector3 (100, 0.34f, 150), m.PointMarker.transform.position);
		Assert.Equal (new Vector3 (100, 205.6f, 150), m.PointMapMarker.transform.position);
		Assert.True (m.EscapeInstructions.activeSelf);
		level.Wait (10);
		Assert.False (m.EscapeInstructions.activeSelf);
	}

	[Fact]
	public void ParkingSlowlyAtTheFinishTurnsToTheSprayButNotWhenTooFast () {
		Level level = Load (1);
		GameManager m = level.manager;
		level.Drive (100, 50, 3);
		level.Wait (0.1f);
		// At the finish (100, 150), the test expects speed 1 to be too fast to turn to the spray
		// and 0.2 to be slow enough.
		level.Drive (100, 151, 1);
		level.Wait (0.1f);
		Assert.False (m.SteamSpray.activeSelf);

		level.Drive (100, 151, 0.2f);
		level.Wait (0.1f);
		Assert.True (m.SteamSpray.activeSelf && m.waterbutton.activeSelf);
		Assert.False (m.race.activeSelf || m.FinishCheck.activeSelf);
		Assert.Equal (RigidbodyConstraints.FreezeAll, level.truck.GetComponent<Rigidbody> ().constraints);
		Assert.Same (m.SteamSpray.transform, m.MainCamera.transform.parent);
		// One frame with mouseX 10 is expected to turn the camera to 20, which is what
		// MouseLooking's sensitivity of 2 gives to the camera's parent spray.
		Input.mouseX = 10;
		level.Wait (1 / 60f);
		Assert.Equal (20, m.MainCamera.transform.eulerAngles.y);
	}

	[Fact]
	public void RunningOutOfTimeEndsTheLevelWithTheFailSoundAndOneInterstitial () {
		Level level = Load (1);
		GameManager m = level.manager;
		StringWriter log = Game.Log ();
		m.TimerObject.GetComponent<TimerScript> ().Timing = 0.5f;
		// With 0.5 s on the timer, 18 frames leave 0.2 s and 18 more take it below 0.
		level.Wait (0.3f);
		Assert.False (m.GameOver.activeSelf);
		level.Wait (0.3f);
		Assert.True (m.GameOver.activeSelf);
		Assert.Equal (0.001f, Time.timeScale);
		// At timeScale 0.001 this second passes as 0.001 s of game time. The log must hold exactly
		// these lines, in this order.
		level.Wait (1);
		Assert.Equal (0, Parameters.Variables.coins);
		Assert.Equal (new[] {
			"PlayClipAtPoint LevelFail",
			"AdMob.StartAdMob",
			"CBExternal.hasInterstitial Default",
			"ChartboostSDK.CBExternal.hasInterstitial(ChartboostSDK.CBLocation.Default)  False",
			"CBExternal.hasInterstitial Default",
			"HZInterstitialAd.isAvailable menu",
			"LeadBoltWrapper.LoadInterstitial",
		}, log.ToString ().Split ('\n', System.StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void CollisionLimitBringsThePoliceOrbitsTheCameraAndEndsTheLevel10SecondsLater () {
		Level level = Load (20);
		GameManager m = level.manager;
		// A hit on terrain is not expected to count.
		level.Hit ("Terrain");
		level.Wait (1.1f);
		Assert.False (m.PoliceCar.activeSelf);

		level.Hit ("Wall");
		level.Wait (0.1f);
		// Level 20 allows one collision, so the first wall hit reaches the limit.
		Assert.Equal ("Collision : 1/1", m.CollisionText.text);
		Assert.True (m.PoliceCar.activeSelf);
		Assert.Equal (RigidbodyConstraints.FreezeAll, level.truck.GetComponent<Rigidbody> ().constraints);
		Vector3 camera = m.MainCamera.transform.position;
		// At 0.1 + 9.7 = 9.8 s after the hit, the camera has orbited but the level goes on; 0.3 s
		// more passes 10 s and ends it.
		level.Wait (9.7f);
		Assert.NotEqual (camera, m.MainCamera.transform.position);
		Assert.False (m.GameOver.activeSelf);
		level.Wait (0.3f);
		Assert.True (m.GameOver.activeSelf);
		Assert.False (m.MainCamera.GetComponent<RotateCamera> ().enabled);
	}

	[Fact]
	public void EscapeGoesToLevelSelectionOnceWaterIsTaken () {
		Level level = Load (1);
		// The first frame of the wait reads this key and clears it after. Before water is taken,
		// Escape loads nothing.
		Input.keyDown = KeyCode.Escape;
		level.Wait (0.1f);
		Assert.Null (Application.loadedLevelName);
		level.Drive (100, 50, 0);
		level.Wait (0.1f);
		Input.keyDown = KeyCode.Escape;
		level.Wait (0.1f);
		Assert.Equal ("LevelSelectionScene", Application.loadedLevelName);
	}

	[Fact]
	public void FreeRoamHasNoTimerNoMarkersAndNoEnd () {
		Level level = Load (21);
		GameManager m = level.manager;
		// Free roam lights a fire on each of the 42 spots.
		Assert.Equal (42, level.fires.Length);
		Assert.False (m.TimerObject.activeSelf || m.PointMarker.activeSelf || m.PointMapMarker.activeSelf || m.Arrow.activeSelf);
		// A spent timer must not end free roam.
		m.TimerObject.GetComponent<TimerScript> ().Timing = 0;
		level.Wait (1);
		Assert.False (m.GameOver.activeSelf);

		// TotalCollision is back at 10 after Game.Reset, and each wall hit is followed by 1.1 s.
		for (int hit = 0; hit < Parameters.Variables.TotalCollision; hit++) {
			level.Hit ("Wall");
			level.Wait (1.1f);
		}
		level.Wait (10);
		Assert.Equal ("Collision : 10/10", m.CollisionText.text);
		Assert.False (m.PoliceCar.activeSelf || m.GameOver.activeSelf);
		Assert.True (m.race.activeSelf);
		Assert.NotEqual (RigidbodyConstraints.FreezeAll, level.truck.GetComponent<Rigidbody> ().constraints);
	}

	[Fact]
	public void SoundOffPausesTheMusicTheEngineAndTheFires () {
		Game.Reset ();
		// Set after Game.Reset, which restores Sound to true, and before the Level, whose
		// constructor starts each AudioSource playing.
		Parameters.Variables.Sound = false;
		Level level = new Level (1);
		level.Wait (0.1f);
		Assert.False (level.manager.MainCamera.audio.isPlaying || level.truck.GetComponent<AudioSource> ().isPlaying || level.fires.Any (f => f.audio.isPlaying));
	}

	[Fact]
	public void RaceButtonLogsThroughTestScript () {
		Level level = Load (1);
		// Logging starts after the load, so only the click's own lines are caught.
		StringWriter log = Game.Log ();
		// Invoked directly rather than through Click, so the test does not depend on the race
		// button being shown.
		level.manager.race.GetComponent<Button> ().onClick.Invoke ();
		Assert.Equal ("race\nI am here in c#\n", log.ToString ());
	}

	/// <summary>
	/// Loads the level, takes water, parks at the finish and turns the jet on.
	/// </summary>
	static Level Spray (int number) {
		Level level = Load (number);
		// Level n's water point is at (100 n, 0, 50) and its finish at z = 150. The truck parks at
		// the finish with speed 0, then the jet is turned on.
		level.Drive (100 * number, 50, 3);
		level.Wait (0.1f);
		level.Drive (100 * number, 150, 0);
		level.Wait (0.1f);
		level.Click (level.manager.waterbutton);
		return level;
	}

	static void PutOutEveryFire (Level level) {
		// Gives each fire 100 frames of one particle each, which drains its 100 flame particles in
		// turn.
		for (level.aimedFire = 1; level.aimedFire <= level.fires.Length; level.aimedFire++) {
			level.Wait (100 / 60f);
		}
	}

	[Fact]
	public void Level1IsWonByPuttingOutEachFireAndPaysOnce () {
		Level level = Spray (1);
		GameManager m = level.manager;
		StringWriter log = Game.Log ();
		level.aimedFire = 1;
		// One fire's 100 hits leave its flames at 0 and take 100 off the heat, which is then 100.
		level.Wait (100 / 60f);
		Assert.Equal (0, level.fires [0].transform.GetChild (0).GetComponent<ParticleSystem> ().maxParticles);
		// The fire stays shown for 1.9 s more and is gone after 0.2 s more.
		level.Wait (1.9f);
		Assert.True (level.fires [0].gameObject.activeSelf);
		level.Wait (0.2f);
		Assert.False (level.fires [0].gameObject.activeSelf);
		Assert.Equal (100, Parameters.Variables.heatlevel);
		Assert.False (m.MissionComplete.activeSelf);

		// The timer is set to 50.5 s before the last fire. The test expects 480 coins, saved, and
		// unchanged by a later click and a 5 s wait.
		m.TimerObject.GetComponent<TimerScript> ().Timing = 50.5f;
		level.aimedFire = 2;
		level.Wait (100 / 60f);
		Assert.True (m.MissionComplete.activeSelf);
		Assert.Equal (480, Parameters.Variables.coins);
		Assert.Equal (480, PlayerPrefs.GetInt ("coins"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Level2"));
		level.Click (m.waterbutton);
		level.Wait (5);
		Assert.Equal (480, Parameters.Variables.coins);
		Assert.Equal ("Coins : 480", m.GameCompleteScore.text);
		Assert.False (m.GameOver.activeSelf);
		Assert.Contains ("LeadBoltWrapper.LoadInterstitial", log.ToString ());
		// No interstitial is available after Game.Reset, so nothing is shown.
		Assert.DoesNotContain ("show", log.ToString ());
	}

	[Fact]
	public void RateUsLevelWonShowsTheRatePanelUnlocksNothingAndHeyzapFirst () {
		Level level = Spray (2);
		// Set after Spray, whose Load resets it to false.
		HZInterstitialAd.available = true;
		StringWriter log = Game.Log ();
		PutOutEveryFire (level);
		Assert.True (level.manager.Rateus.activeSelf);
		Assert.False (level.manager.MissionComplete.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("Level3"));
		Assert.Contains ("HZInterstitialAd.show menu", log.ToString ());
		Assert.DoesNotContain ("LeadBolt", log.ToString ());
	}

	[Fact]
	public void EmptyingTheTankEndsTheLevel () {
		Level level = Spray (1);
		// The tank holds 600 and the jet takes one a frame, so 594 frames leave 6 and 606 frames
		// empty it.
		level.Wait (9.9f);
		Assert.False (level.manager.GameOver.activeSelf);
		level.Wait (0.2f);
		Assert.Equal (0, Parameters.Variables.waterlevel);
		Assert.True (level.manager.GameOver.activeSelf);
	}
}
