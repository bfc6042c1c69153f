// Stand-in for Unity's engine (UnityEngine), which no registry serves: the members that the scripts in
// src/ call, and Engine, the running scene and the frame loop that Unity runs them in. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Analytics { }

namespace UnityEngine {

	public class Object {

		public string name;

		/// <summary>
		/// Components are copied shallowly with MemberwiseClone, so a field that refers to another
		/// object, such as an enemy's blood, still points to the same one; Unity also copies child
		/// objects and remaps references inside the copy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var source = (GameObject)original;
			var clone = new GameObject (source.name + "(Clone)");
			clone.components = source.components.Select (c => c.Copy ()).ToList ();
			clone.components.ForEach (c => c.gameObject = clone);
			clone.transform = clone.GetComponent<Transform> ();
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		public static void Destroy (Object obj, float t) {
			// Only a GameObject may be passed, as the cast shows; Unity accepts any Object, a
			// component too.
			Engine.destroys.Add (((GameObject)obj, Engine.time + t));
		}

		internal virtual Component Copy () {
			return (Component)MemberwiseClone ();
		}
	}

	public class GameObject : Object {

		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public T AddComponent<T> () where T : Component, new () {
			var component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Finds inactive objects too, whereas Unity's Find returns only active ones.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault (o => o.name == name);
		}
	}

	public class Component : Object {

		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {

		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {

		internal bool started;

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.invokes.Add ((this, methodName, Engine.time + time, repeatRate));
		}

		public void CancelInvoke (string methodName) {
			Engine.invokes.RemoveAll (i => i.target == this && i.method == methodName);
		}
	}

	public class Transform : Component {

		public Vector3 position;
		public Vector3 eulerAngles;

		public Quaternion rotation {
			get { return new Quaternion { eulerAngles = eulerAngles }; }
			set { eulerAngles = value.eulerAngles; }
		}

		public Vector3 forward {
			get {
				double turn = eulerAngles.y * Math.PI / 180;
				return new Vector3 ((float)Math.Sin (turn), 0, (float)Math.Cos (turn));
			}
		}

		public void Rotate (float xAngle, float yAngle, float zAngle) {
			eulerAngles = new Vector3 ((eulerAngles.x + xAngle) % 360, (eulerAngles.y + yAngle) % 360, (eulerAngles.z + zAngle) % 360);
		}
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (float)Math.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}
	}

	// Holds the turn given to Instantiate, as euler angles.
	public struct Quaternion {

		public Vector3 eulerAngles;
	}

	public static class Mathf {

		public static float Round (float f) {
			return (float)Math.Round (f);
		}
	}

	public static class Random {

		static System.Random random = new System.Random ();

		public static int Range (int min, int max) {
			return random.Next (min, max);
		}

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Screen {

		public static int width = 800;
	}

	public static class Time {

		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Backspace, Mouse0 }

	public static class Input {

		// What the player does in this frame, key codes and button names, put here by the start.
		public static List<object> down = new List<object> (), up = new List<object> ();
		public static Vector3 mousePosition;

		public static bool GetKeyDown (KeyCode key) {
			return down.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key) {
			return up.Contains (key);
		}

		public static bool GetButtonDown (string buttonName) {
			return down.Contains (buttonName);
		}

		public static bool GetButtonUp (string buttonName) {
			return up.Contains (buttonName);
		}
	}

	public static class Application {

		public static bool isPlaying = true;

		public static void Quit () {
			isPlaying = false;
		}

		public static void OpenURL (string url) {
			Console.WriteLine ("Opens " + url);
		}
	}

	public static class PlayerPrefs {

		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p [0], p => p [1]) : new Dictionary<string, string> ();

		public static int GetInt (string key, int defaultValue) {
			return prefs.ContainsKey (key) ? int.Parse (prefs [key]) : defaultValue;
		}

		public static float GetFloat (string key, float defaultValue) {
			return prefs.ContainsKey (key) ? float.Parse (prefs [key], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt (string key, int value) {
			prefs [key] = value.ToString ();
		}

		public static void SetFloat (string key, float value) {
			prefs [key] = value.ToString (CultureInfo.InvariantCulture);
		}

		public static void Save () {
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public struct AnimatorStateInfo {

		public int fullPathHash;
	}

	public class Animator : Behaviour {

		// The animator controller is missing art: the start gives its placeholder's one state.
		public string state;
		Dictionary<string, bool> parameters = new Dictionary<string, bool> ();

		public static int StringToHash (string name) {
			// In .NET, string.GetHashCode may differ between runs, so hashes match only within one
			// run; Unity's hash is fixed.
			return name.GetHashCode ();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) {
			// The layer is ignored, and SetBool moves no state, so this reports whatever state was
			// assigned; in Unity the controller's transitions change the state.
			return new AnimatorStateInfo { fullPathHash = StringToHash (state) };
		}

		public void SetBool (string name, bool value) {
			parameters [name] = value;
		}

		public bool GetBool (string name) {
			return parameters.ContainsKey (name) && parameters [name];
		}

		internal override Component Copy () {
			var copy = (Animator)base.Copy ();
			copy.parameters = new Dictionary<string, bool> (parameters);
			return copy;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {

		public AudioClip clip;
		public float pitch = 1;

		public void Play () {
			PlayOneShot (clip, 1);
		}

		public void PlayDelayed (float delay) {
			// Plays at once and ignores the delay; PlayOneShot likewise ignores the volume.
			Play ();
		}

		public void PlayOneShot (AudioClip clip, float volumeScale) {
			Console.WriteLine ("Sound: " + clip.name);
		}
	}

	public class AsyncOperation {

		public bool allowSceneActivation = true;
		internal string scene;
	}

	// The running scene and Unity's frame loop, which runs the behaviours of active objects; the start builds each scene that is loaded, in build.
	public static class Engine {

		public const float fixedStep = 0.02f;
		public static Action<string> build;
		public static string scene;
		public static List<GameObject> objects = new List<GameObject> ();
		internal static float time;
		internal static AsyncOperation loading;
		internal static List<(MonoBehaviour target, string method, float due, float rate)> invokes = new List<(MonoBehaviour, string, float, float)> ();
		internal static List<(GameObject target, float due)> destroys = new List<(GameObject, float)> ();

		public static void Frame () {
			// Runs one FixedUpdate per frame on a fixed 0.02 s step, where Unity may run several
			// or none per frame.
			Time.deltaTime = fixedStep * Time.timeScale;
			time += Time.deltaTime;
			var behaviours = Behaviours ();
			if (Time.timeScale > 0)
				behaviours.ForEach (b => Call (b, "FixedUpdate"));
			behaviours.ForEach (b => Call (b, "Update"));
			for (int i = 0; i < invokes.Count; i++) {
				var invoke = invokes [i];
				if (invoke.due <= time) {
					invokes [i] = (invoke.target, invoke.method, invoke.due + invoke.rate, invoke.rate);
					Call (invoke.target, invoke.method);
				}
			}
			foreach (var destroy in destroys.Where (d => d.due <= time)) {
				objects.Remove (destroy.target);
				invokes.RemoveAll (i => i.target.gameObject == destroy.target);
			}
			destroys.RemoveAll (d => d.due <= time);
			Input.down.Clear ();
			Input.up.Clear ();
			if (loading != null && loading.allowSceneActivation) {
				objects.Clear ();
				invokes.Clear ();
				destroys.Clear ();
				scene = loading.scene;
				loading = null;
				build (scene);
			}
			foreach (var b in Behaviours ().Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
		}

		static List<MonoBehaviour> Behaviours () {
			return objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
		}

		static void Call (object target, string method) {
			target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (target, null);
		}
	}
}
