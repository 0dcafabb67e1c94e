/*
 * Checks the truck, map-marker and fire scripts by building GameObjects by hand and stepping
 * simulated time with Host.Frame and Game.Wait. Each test calls Game.Reset first, so values such
 * as Parameters.Variables.collision start fresh for that test.
 */
using System;
using UnityEngine;
using Xunit;

public class ScriptTests {
	/// <summary>
	/// Builds a truck with every component, then wires the light, rigidbody and door-panel fields
	/// by hand, because adding components leaves those references unset.
	/// </summary>
	static CalculateSpeed Truck () {
		Game.Reset ();
		GameObject truck = new GameObject ("Truck", typeof (Rigidbody), typeof (AudioSource), typeof (CalculateSpeed), typeof (CarDoor));
		CalculateSpeed speed = truck.GetComponent<CalculateSpeed> ();
		speed.rb = truck.GetComponent<Rigidbody> ();
		speed.RedLights = new GameObject ("RedLights");
		speed.BlueLights = new GameObject ("BlueLights");
		speed.HeadLight1 = new GameObject ("HeadLight1");
		speed.HeadLight2 = new GameObject ("HeadLight2");
		truck.GetComponent<CarDoor> ().cardoorUI = new GameObject ("DoorPanel");
		return speed;
	}

	/// <summary>
	/// Delivers a collision whose only data is the other object's name, so the expected outcome
	/// depends on that name alone.
	/// </summary>
	static void Hit (CalculateSpeed speed, string name) {
		speed.gameObject.SendMessage ("OnCollisionEnter", new Collision { transform = new GameObject (name).transform });
	}

	[Fact]
	public void TruckSpeedAndCollisions () {
		CalculateSpeed speed = Truck ();
		speed.rb.velocity = new Vector3 (3, 0, 4);
		Host.Frame (1 / 60f);
		// A velocity of (3,0,4) has magnitude 5, so trainspeed is the rigidbody's speed.
		Assert.Equal (5, speed.trainspeed);

		Hit (speed, "Terrain");
		Hit (speed, "Wall");
		// Terrain and a Wall hit in the first second are both expected to leave the count at 0.
		Assert.Equal (0, Parameters.Variables.collision);
		Game.Wait (1.1f);
		Hit (speed, "Mesh1");
		Game.Wait (1.1f);
		Hit (speed, "Wall");
		Game.Wait (0.9f);
		Hit (speed, "Wall");
		// Mesh1 is not counted. A Wall hit 2.2 s in counts, but another 0.9 s later does not.
		Assert.Equal (1, Parameters.Variables.collision);
		Game.Wait (0.2f);
		Hit (speed, "Wall");
		// A Wall hit 1.1 s after the last counted one counts again.
		Assert.Equal (2, Parameters.Variables.collision);
	}

	static (int red, int blue) LitFrames (CalculateSpeed speed, float seconds) {
		int red = 0, blue = 0;
		// 1.5 s gives 90 frames, so the range 1..89 below means lit on some frames but not all.
		for (int frame = 0; frame < Math.Round (seconds * 60); frame++) {
			Host.Frame (1 / 60f);
			red += speed.RedLights.activeSelf ? 1 : 0;
			blue += speed.BlueLights.activeSelf ? 1 : 0;
		}
		return (red, blue);
	}

	[Fact]
	public void TruckLightsBlinkSwapAndAlternate () {
		CalculateSpeed speed = Truck ();
		Game.Wait (9 / 60f);
		bool first = speed.HeadLight1.activeSelf;
		// The headlights are expected to be in opposite states and to swap after 9 more frames.
		Assert.NotEqual (first, speed.HeadLight2.activeSelf);
		Game.Wait (9 / 60f);
		Assert.True (speed.HeadLight1.activeSelf != first && speed.HeadLight2.activeSelf == first);

		var (red, blue) = LitFrames (speed, 1.5f);
		Assert.InRange (red, 1, 89);
		Assert.Equal (0, blue);
		Game.Wait (0.4f);
		(red, blue) = LitFrames (speed, 1.6f);
		Assert.Equal (0, red);
		// 1.6 s gives 96 frames, hence the upper bound of 95.
		Assert.InRange (blue, 1, 95);
		Game.Wait (0.4f);
		(red, blue) = LitFrames (speed, 1.5f);
		Assert.InRange (red, 1, 89);
		Assert.Equal (0, blue);
	}

	[Fact]
	public void DoorPanelShowsOnlyBelowHalfSpeed () {
		CalculateSpeed speed = Truck ();
		GameObject panel = speed.GetComponent<CarDoor> ().cardoorUI;
		speed.rb.velocity = new Vector3 (0.4f, 0, 0);
		Game.Wait (0.1f);
		Assert.True (panel.activeSelf);
		speed.rb.velocity = new Vector3 (0.5f, 0, 0);
		Game.Wait (0.1f);
		// At 0.4 the panel shows; at 0.5 it hides, so the limit is strictly below 0.5.
		Assert.False (panel.activeSelf);
	}

	[Fact]
	public void MapMarkerFollowsTheVehicleAtAFixedHeight () {
		Game.Reset ();
		GameObject marker = new GameObject ("CarMapMarker", typeof (CarMarker));
		GameObject vehicle = new GameObject ("Truck");
		marker.GetComponent<CarMarker> ().Vehicle = vehicle;
		vehicle.transform.position = new Vector3 (5, 2, 7);
		vehicle.transform.eulerAngles = new Vector3 (10, 90, 0);
		Host.Frame (1 / 60f);
		// The marker keeps x and z, ignores the vehicle's height, turns x to 270 and keeps the
		// yaw.
		Assert.Equal (new Vector3 (5, 193.14f, 7), marker.transform.position);
		Assert.Equal (new Vector3 (270, 90, 0), marker.transform.eulerAngles);
	}

	static GameObject Fire () {
		GameObject fire = new GameObject ("Fire", typeof (AudioSource), typeof (FireScript));
		new GameObject ("Flames", typeof (ParticleSystem)).transform.parent = fire.transform;
		// Sound starts playing here, so the later assertion shows FireScript stopping it when
		// Parameters.Variables.Sound is false.
		fire.GetComponent<AudioSource> ().Play ();
		return fire;
	}

	[Fact]
	public void FireSoundFollowsTheSettingAndTheFireGoesOut2SecondsAfterItsFlames () {
		Game.Reset ();
		GameObject fire = Fire ();
		Host.Frame (1 / 60f);
		Assert.True (fire.GetComponent<AudioSource> ().isPlaying);

		fire.transform.GetChild (0).GetComponent<ParticleSystem> ().maxParticles = 0;
		Game.Wait (1.9f);
		// With maxParticles set to 0, the fire is still active at 1.9 s and gone by 2.1 s.
		Assert.True (fire.activeSelf);
		Game.Wait (0.2f);
		Assert.False (fire.activeSelf);

		Parameters.Variables.Sound = false;
		fire = Fire ();
		Host.Frame (1 / 60f);
		Assert.False (fire.GetComponent<AudioSource> ().isPlaying);
	}
}
