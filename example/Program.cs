/*
 * Reads commands from standard input, one a line, until the input ends. "sound" and "level" work
 * at any time; the rest need a loaded level. Each understood command changes the level or the
 * engine's input and is followed by the level's Status line. A bad number or a missing word prints
 * "not understood" instead, with no status.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: reads commands one a line, plays them on the level, and prints a status line after
/// each.
/// </summary>
static class Program {
	static float Number (string word) {
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	static void Main () {
		Level level = null;
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Repeated spaces give no empty words, and a blank line is skipped with no output.
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			try {
				// Needs no level. It only sets the static, which building a new Level does not
				// reset.
				if (words [0] == "sound" && (words [1] == "on" || words [1] == "off")) {
					Parameters.Variables.Sound = words [1] == "on";
				} else if (words [0] == "level" && int.Parse (words [1]) is int number && number >= 1 && number <= 21) {
					level = new Level (number);
					Console.WriteLine ("level " + number + ": water point at " + level.manager.WaterPoint.transform.position + ", finish at " + level.manager.FinishPoint.transform.position);
				} else if (level == null) {
					Console.WriteLine ("not understood, or no level loaded: " + line);
					continue;
				} else if (words [0] == "wait") {
					level.Wait (Number (words [1]));
				} else if (words [0] == "drive") {
					level.Drive (Number (words [1]), Number (words [2]), Number (words [3]));
				} else if (words [0] == "hit") {
					level.Hit (words [1]);
				} else if (words [0] == "mouse") {
					// Mouse and escape only set input. Frame reads them in the next frame and
					// clears them after it, so they act in the first frame of the next wait only.
					Input.mouseX = Number (words [1]);
					Input.mouseY = Number (words [2]);
				} else if (words [0] == "race") {
					level.Click (level.manager.race);
				} else if (words [0] == "water") {
					level.Click (level.manager.waterbutton);
				} else if (words [0] == "aim" && int.Parse (words [1]) is int fire && fire >= 0 && fire <= level.fires.Length) {
					level.aimedFire = fire;
				} else if (words [0] == "escape") {
					Input.keyDown = KeyCode.Escape;
				} else {
					Console.WriteLine ("not understood: " + line);
					continue;
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine ("not understood: " + line);
				continue;
			}
			if (level != null) {
				Console.WriteLine (level.Status ());
			}
		}
	}
}
