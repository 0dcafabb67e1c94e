using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a clean engine and Parameters, as a fresh start of the game would.
/// </summary>
static class Game {
	static readonly (FieldInfo field, object value)[] fresh = typeof (Parameters).GetNestedTypes ()
		.SelectMany (t => t.GetFields ()).Select (f => (f, f.GetValue (null))).ToArray ();

	public static void Reset () {
		foreach (var (field, value) in fresh) {
			field.SetValue (null, value);
		}
		Host.Reset ();
		PlayerPrefs.DeleteAll ();
		HZInterstitialAd.available = false;
		ChartboostSDK.CBExternal.available = false;
	}

	/// <summary>
	/// Sends what the engine logs from now on to the returned writer.
	/// </summary>
	public static StringWriter Log () {
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		return log;
	}

	public static void Wait (float seconds) {
		for (int frame = 0; frame < Math.Round (seconds * 60); frame++) {
			Host.Frame (1 / 60f);
		}
	}
}
