/*
 * Each Level clears the engine's objects and coroutines, then fills a new GameManager's public
 * fields by reflection. It adds the components, parents and button listeners that the scripts
 * read, hides whatever must wait for play, and runs one frame so each shown behaviour gets its
 * Start. Later calls change the scene between frames: Drive sets the truck's place and speed, Hit
 * sends a collision, Click presses a button, and aimedFire picks the fire that Wait feeds water
 * particles to while it runs frames. Status reads the panels, sliders, statics and saved ints back
 * as one line.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for one level: builds in code the objects, components and wiring that
/// the scripts' fields need, as the level's scene would, then runs frames and plays the input.
/// </summary>
public class Level {
	public readonly GameManager manager;
	public readonly GameObject truck;
	public readonly FireScript[] fires;
	public readonly GameObject jet;
	/// <summary>
	/// The fire, counted from 1, that the jet's particles hit; 0 for none.
	/// </summary>
	public int aimedFire;

	public Level (int number) {
		// Clears the objects of any earlier level first, so the frames and FindObjectsOfType see
		// only this level's objects.
		Host.Reset ();
		// Saved before the first frame, which is when the scripts' Start methods run.
		PlayerPrefs.SetInt ("CurrentLevel", number);
		GameManager m = manager = new GameObject ("GameManager").AddComponent<GameManager> ();
		// Each object the scene hands the manager gets an object named as its field.
		foreach (FieldInfo field in typeof (GameManager).GetFields ()) {
			// Fields of any other type keep their defaults. A Component field gets a fresh object
			// carrying that component, and a Transform type takes the place of the object's own
			// transform.
			if (field.FieldType == typeof (GameObject)) {
				field.SetValue (m, new GameObject (field.Name));
			} else if (field.FieldType.IsSubclassOf (typeof (Component))) {
				field.SetValue (m, new GameObject (field.Name).AddComponent (field.FieldType));
			} else if (field.FieldType == typeof (AudioClip)) {
				field.SetValue (m, new AudioClip { name = field.Name });
			}
		}
		m.WaterPoints = Places ("WaterPoint", 50);
		m.FinishPoints = Places ("FinishPoint", 150);
		m.FirePoints = Places ("FirePoint", 170);
		// Places 42 fire spots under FireArea, 7 across by 6 deep. For i = 9, x = 9 % 7 * 2 − 6 =
		// −2 and z = 9 / 7 * 2 = 2, so x runs from −6 to 6 and z from 0 to 10, in steps of 2.
		for (int i = 0; i < 42; i++) {
			Place ("FireSpot", new Vector3 (i % 7 * 2 - 6, 0, i / 7 * 2), m.FireArea);
		}
		m.BuringFire.AddComponent<AudioSource> ().Play ();
		m.BuringFire.AddComponent<FireScript> ();
		// The flames must be the fire's child 0, which WaterScript reads. Each hit takes one of
		// the 100 particles, so 100 frames of aimed water drain one fire.
		Place ("Flames", new Vector3 (), m.BuringFire).AddComponent<ParticleSystem> ().maxParticles = 100;

		// A RectTransform takes the place of each panel's plain Transform.
		foreach (GameObject panel in new[] { m.canvas, m.GameOver, m.MissionComplete, m.Rateus }) {
			panel.AddComponent<RectTransform> ();
		}
		m.canvas.GetComponent<RectTransform> ().sizeDelta = new Vector2 (800, 480);
		m.TimerObject.AddComponent<Text> ();
		m.TimerObject.AddComponent<TimerScript> ();
		m.waterbutton.AddComponent<Button> ();
		// The race button's click goes to TestScript.Getint, with the player as its car.
		TestScript test = m.race.AddComponent<TestScript> ();
		test.car = m.Player;
		test.intputt = m.race.AddComponent<Button> ();
		test.intputt.onClick.AddListener (test.Getint);
		m.PoliceCarPoint.transform.position = new Vector3 (0, 0, 10);

		truck = m.Player;
		CalculateSpeed speed = truck.AddComponent<CalculateSpeed> ();
		// Drive sets this body's velocity. No physics runs, so nothing ever moves the truck.
		speed.rb = truck.AddComponent<Rigidbody> ();
		truck.AddComponent<AudioSource> ().Play ();
		// The four lights are children of the truck. Status lists those whose own flag is on.
		speed.RedLights = Place ("RedLights", new Vector3 (), truck);
		speed.BlueLights = Place ("BlueLights", new Vector3 (), truck);
		speed.HeadLight1 = Place ("HeadLight1", new Vector3 (), truck);
		speed.HeadLight2 = Place ("HeadLight2", new Vector3 (), truck);
		truck.AddComponent<CarDoor> ().cardoorUI = new GameObject ("DoorPanel");
		new GameObject ("CarMapMarker").AddComponent<CarMarker> ().Vehicle = truck;
		// The parent is set before the local position, because setting the parent keeps the world
		// position; this way the spray sits 3 above the truck.
		m.SteamSpray.transform.parent = truck.transform;
		m.SteamSpray.transform.localPosition = new Vector3 (0, 3, 0);
		// While disabled, Frame calls no Update on it, so the mouse leaves the spray alone until
		// something enables it.
		m.SteamSpray.AddComponent<MouseLooking> ().enabled = false;
		// The jet is a child of the spray, so Wait's activeInHierarchy check needs the spray shown
		// and the jet toggled on.
		jet = Place ("WaterJet", new Vector3 (), m.SteamSpray);
		// Each click of the water button flips the jet's own active flag.
		m.waterbutton.GetComponent<Button> ().onClick.AddListener (jet.AddComponent<WaterScript> ().WaterOnOff);

		GameObject camera = m.MainCamera.gameObject;
		camera.transform.parent = truck.transform;
		// Puts the camera 4 up and 8 behind the truck; that offset is what RotateCamera orbits
		// once it is enabled.
		camera.transform.localPosition = new Vector3 (0, 4, -8);
		camera.AddComponent<AudioSource> ().Play ();
		camera.AddComponent<Skybox> ();
		RotateCamera orbit = camera.AddComponent<RotateCamera> ();
		orbit.target = truck;
		orbit.enabled = false;

		// Hidden before the first frame, so their behaviours get no Start or Update until shown.
		// Because the jet starts off, no water is used before the first click.
		foreach (GameObject hidden in new[] { m.BuringFire, m.GameOver, m.MissionComplete, m.EscapeInstructions, m.waterbutton, m.SteamSpray, jet, m.PoliceCar }) {
			hidden.SetActive (false);
		}
		// One frame of 1/60 s runs Start and then the first Update of each shown, enabled
		// behaviour.
		Host.Frame (1 / 60f);
		// Read after that frame and only from shown objects, so the hidden BuringFire template is
		// not counted.
		fires = GameObject.FindObjectsOfType<FireScript> ();
	}

	static GameObject Place (string name, Vector3 at, GameObject parent = null) {
		GameObject place = new GameObject (name);
		// A null parent leaves the object at the root, where localPosition is its world position.
		place.transform.parent = parent?.transform;
		place.transform.localPosition = at;
		return place;
	}

	/// <summary>
	/// One place a level, at distinct places: level n's at x = 100 n.
	/// </summary>
	static GameObject[] Places (string name, float z) {
		// Makes points 1 to 21; for example Places ("WaterPoint", 50) puts WaterPoint3 at (300, 0,
		// 50).
		return Enumerable.Range (1, 21).Select (n => Place (name + n, new Vector3 (100 * n, 0, z))).ToArray ();
	}

	/// <summary>
	/// Runs frames of 1/60 s for that many seconds. While the jet runs, one water particle a frame
	/// hits the fire aimed at, if it still burns.
	/// </summary>
	public void Wait (float seconds) {
		// The frame count is rounded: 0.1 s gives 6 frames, 9.9 s gives 594, and 100/60 s gives
		// exactly 100, which drains one fire's 100 flame particles.
		for (int frame = 0; frame < Math.Round (seconds * 60); frame++) {
			// A hit needs a shown jet, an aimed fire and a fire whose own flag is still on, so
			// aiming at a fire already put out does nothing.
			if (jet.activeInHierarchy && aimedFire > 0 && fires [aimedFire - 1].gameObject.activeSelf) {
				jet.SendMessage ("OnParticleCollision", fires [aimedFire - 1].gameObject);
			}
			Host.Frame (1 / 60f);
		}
	}

	public void Drive (float x, float z, float speed) {
		// The truck stays exactly where it is put. The velocity, all along z, is there only for
		// scripts that read it.
		truck.transform.position = new Vector3 (x, 0, z);
		truck.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, speed);
	}

	/// <summary>
	/// Clicks the button if it is shown.
	/// </summary>
	public void Click (GameObject button) {
		// Uses activeInHierarchy, so a button under a hidden parent counts as not shown.
		if (button.activeInHierarchy) {
			button.GetComponent<Button> ().onClick.Invoke ();
		} else {
			Console.WriteLine (button.name + " is not shown");
		}
	}

	public void Hit (string name) {
		// The collision carries nothing but the new object's name; that object stays in the scene
		// as a shown root object.
		truck.SendMessage ("OnCollisionEnter", new Collision { transform = new GameObject (name).transform });
	}

	public string Status () {
		GameManager m = manager;
		CalculateSpeed speed = truck.GetComponent<CalculateSpeed> ();
		// Panels are listed by their own flags, not their parents'.
		GameObject[] panels = { m.StartingInstructions, m.EscapeInstructions, m.GameOver, m.MissionComplete, m.Rateus, m.waterbutton, truck.GetComponent<CarDoor> ().cardoorUI };
		GameObject[] lights = { speed.RedLights, speed.BlueLights, speed.HeadLight1, speed.HeadLight2 };
		// Fields come in this order, joined by " | ". Range (2, 20) covers levels 2 to 21, and a
		// missing scene name prints as "-".
		return string.Join (" | ",
			m.TimerObject.activeSelf ? m.TimerObject.GetComponent<Text> ().text : "no timer",
			"water " + m.WaterLevel.value + "/" + m.WaterLevel.maxValue,
			"heat " + m.HeatLevel.value + "/" + m.HeatLevel.maxValue,
			m.CollisionText.text,
			"fires " + GameObject.FindObjectsOfType<FireScript> ().Length,
			"shown: " + string.Join (" ", panels.Where (o => o.activeSelf).Select (o => o.name)),
			"coins " + Parameters.Variables.coins,
			"unlocked: " + string.Join (" ", Enumerable.Range (2, 20).Where (n => PlayerPrefs.GetInt ("Level" + n) == 1)),
			"scene " + (Application.loadedLevelName ?? "-"),
			"music " + (m.MainCamera.audio.isPlaying ? "on" : "off"),
			"lights: " + string.Join (" ", lights.Where (o => o.activeSelf).Select (o => o.name)));
	}
}
