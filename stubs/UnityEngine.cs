// Stand-in for the Unity engine (namespace UnityEngine), so that the game's scripts build and run
// here: only the members that the scripts and the example call. No physics and no rendering; the
// host sets positions and velocities and calls Host.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		/// <summary>
		/// Copies a GameObject with its components, field by field, and its children.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = ((GameObject)original).Copy (null);
			copy.transform.position = position;
			copy.transform.eulerAngles = rotation.eulerAngles;
			return copy;
		}

		/// <summary>
		/// The components of type T on active objects.
		/// </summary>
		public static T[] FindObjectsOfType<T> () {
			return Host.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<T> ()).ToArray ();
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name, params Type[] types) {
			this.name = name;
			Host.objects.Add (this);
			AddComponent (typeof (Transform));
			foreach (Type type in types) {
				AddComponent (type);
			}
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Adds a component; a Transform (or RectTransform) takes the place of the object's transform.
		/// </summary>
		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			if (component is Transform) {
				components.Remove (transform);
				transform = (Transform)component;
			}
			components.Add (component);
			return component;
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof (T));
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on each behaviour of this object.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToArray ()) {
				Host.Call (behaviour, methodName, value);
			}
		}

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject (name) { activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			foreach (Component component in components.Where (c => c != transform)) {
				copy.components.Add (component.CopyTo (copy));
			}
			foreach (Transform child in transform.children) {
				child.gameObject.Copy (copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public new string name { get { return gameObject.name; } }
		/// <summary>
		/// The AudioSource on the same object, as the engine's old shortcut.
		/// </summary>
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		internal Component CopyTo (GameObject owner) {
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	/// <summary>
	/// Local positions and angles add up along the parents; a parent's angles do not turn its
	/// children's offsets.
	/// </summary>
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localEulerAngles;

		/// <summary>
		/// Setting the parent keeps the world position and angles.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 keptPosition = position, keptAngles = eulerAngles;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = keptPosition;
				eulerAngles = keptAngles;
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Vector3 eulerAngles {
			get { return parent == null ? localEulerAngles : parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = parent == null ? value : value - parent.eulerAngles; }
		}

		public Quaternion rotation {
			get { return new Quaternion { eulerAngles = eulerAngles }; }
		}

		public Transform GetChild (int index) {
			return children [index];
		}

		/// <summary>
		/// Turns the transform to face the point: pitch about x, heading about y.
		/// </summary>
		public void LookAt (Vector3 target) {
			Vector3 d = target - position;
			double toDegrees = 180 / Math.PI;
			eulerAngles = new Vector3 ((float)(-Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)) * toDegrees), (float)(Math.Atan2 (d.x, d.z) * toDegrees), 0);
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>
	/// Holds the rotation as angles.
	/// </summary>
	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>
		/// Runs the routine to its first yield now; the host resumes it when its wait is over.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Host.Resume (this, routine);
		}

		public static void print (object message) {
			Debug.Log (message);
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Collision {
		public Transform transform;
	}

	public class ParticleSystem : Component {
		public int maxParticles;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
		}

		public void Pause () {
			isPlaying = false;
		}

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume) {
			Debug.Log ("PlayClipAtPoint " + clip.name);
		}
	}

	public class Camera : Behaviour { }

	public class Light : Behaviour { }

	public class Skybox : Behaviour { }

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>
	/// Answers what the host set for the next frame.
	/// </summary>
	public static class Input {
		public static KeyCode keyDown;
		public static float mouseX, mouseY;

		public static bool GetKeyDown (KeyCode key) {
			return key == keyDown;
		}

		public static float GetAxis (string axisName) {
			return axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
		}
	}

	public static class Application {
		/// <summary>
		/// The scene last asked for.
		/// </summary>
		public static string loadedLevelName;

		public static void LoadLevel (string name) {
			loadedLevelName = name;
			Debug.Log ("LoadLevel " + name);
		}
	}

	/// <summary>
	/// Keeps ints in memory; 0 when missing.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key) {
			int value;
			ints.TryGetValue (key, out value);
			return value;
		}

		public static void SetInt (string key, int value) {
			ints [key] = value;
		}

		public static void DeleteAll () {
			ints.Clear ();
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	/// <summary>
	/// The engine's player loop: the host calls Frame once a frame.
	/// </summary>
	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double wake)> routines = new List<(MonoBehaviour, IEnumerator, double)> ();
		static double time;

		/// <summary>
		/// Unloads the scene: its objects and coroutines go, game time and its scale start anew.
		/// </summary>
		public static void Reset () {
			objects.Clear ();
			started.Clear ();
			routines.Clear ();
			time = 0;
			Time.timeScale = 1;
			Application.loadedLevelName = null;
		}

		/// <summary>
		/// Runs one frame of that many real seconds: the Starts not yet run, the Updates, then the
		/// coroutines whose wait is over. The frame's input is cleared after it.
		/// </summary>
		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (behaviour.isActiveAndEnabled && started.Add (behaviour)) {
					Call (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (behaviour.isActiveAndEnabled && started.Contains (behaviour)) {
					Call (behaviour, "Update");
				}
			}
			routines.RemoveAll (r => !r.owner.gameObject.activeInHierarchy);
			foreach (var r in routines.Where (r => r.wake <= time).ToArray ()) {
				routines.Remove (r);
				Resume (r.owner, r.routine);
			}
			Input.keyDown = KeyCode.None;
			Input.mouseX = Input.mouseY = 0;
		}

		static MonoBehaviour[] Behaviours () {
			return objects.SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToArray ();
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) {
				routines.Add ((owner, routine, time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
			}
		}

		internal static void Call (MonoBehaviour behaviour, string methodName, params object[] args) {
			MethodInfo method = behaviour.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : args, null);
		}
	}
}
