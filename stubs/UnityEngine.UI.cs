// Stand-in for the engine's UI (namespace UnityEngine.UI): only the members that the scripts and
// the example call.
using System;

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	/// <summary>
	/// Starts at 0 to 1, as the engine's does, and clamps its value to that range.
	/// </summary>
	public class Slider : Behaviour {
		float current;
		public float minValue;
		public float maxValue = 1;

		public float value {
			get { return current; }
			set { current = Math.Max (minValue, Math.Min (maxValue, value)); }
		}
	}

	public class Button : Behaviour {
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public class ButtonClickedEvent {
			Action calls;

			public void AddListener (Action call) {
				calls += call;
			}

			public void Invoke () {
				calls?.Invoke ();
			}
		}
	}
}
