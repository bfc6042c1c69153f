// The start: does Unity's part for the game's scripts. It builds the two scenes that they load, runs the
// stand-in's frame loop, reads the player's actions from standard input, one a line, and after each
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program {

	// The program's arguments are an action before the start, such as: network off
	public static void Main (string [] args) {
		// Runs before Boot so that a setting such as network off is in place when the menu's
		// scripts first start.
		Act (string.Join (" ", args));
		Boot ();
		Console.WriteLine (Screen ());
		string line;
		// Ends when Application.Quit clears isPlaying or when input closes; the screen prints
		// after every line, even one that names no action.
		while (Application.isPlaying && (line = Console.ReadLine ()) != null) {
			Act (line);
			Console.WriteLine (Screen ());
		}
	}

	public static void Boot () {
		// The hook must be set before the load, because LoadScene only records the scene; this
		// Frame then calls Build at its end and runs Start on the new behaviours.
		Engine.build = Build;
		SceneManager.LoadScene ("Main_Menu");
		Engine.Frame ();
	}

	// tap X, back, press NAME [ARG], wait S, network on|off
	public static void Act (string line) {
		var words = line.Split (' ');
		switch (words [0]) {
		case "tap":
			// Input.down is cleared at the end of each Frame, so the tap lasts one frame; 100 and
			// 700 fall left and right of the middle of the 800-wide screen.
			Input.down.Add (KeyCode.Mouse0);
			Input.mousePosition = new Vector3 (float.Parse (words [1], CultureInfo.InvariantCulture), 0, 0);
			Engine.Frame ();
			break;
		case "back":
			// Cancel is down in one frame and up in the next, so a script reading either
			// GetButtonDown or GetButtonUp sees it.
			Input.down.Add ("Cancel");
			Engine.Frame ();
			Input.up.Add ("Cancel");
			Engine.Frame ();
			break;
		case "press":
			// The frame afterwards lets a scene load asked for by the method take effect, since
			// Engine.Frame swaps scenes only at its end.
			Press (words [1], words.Length > 2 ? words [2] : null);
			Engine.Frame ();
			break;
		case "wait":
			// Runs one frame per 0.02 s, rounded: wait 8 runs 400 frames and wait 0.1 runs 5;
			// while Time.timeScale is 0 the frames pass but game time does not.
			for (int i = 0; i < Math.Round (float.Parse (words [1], CultureInfo.InvariantCulture) / Engine.fixedStep); i++)
				Engine.Frame ();
			break;
		case "network":
			PlayGamesPlatform.online = words [1] == "on";
			break;
		}
	}

	// A button of the scene's UI: a toggle named as the argument flips before the call.
	static void Press (string name, string argument) {
		// Each scene that Build makes holds one of these two scripts, so this picks the script of
		// the running scene.
		MonoBehaviour target = Find<MainMenu> () ?? (MonoBehaviour)Find<GameController> ();
		var method = target.GetType ().GetMethod (name);
		// Only the first parameter's type counts, and it is null when there is none. Example:
		// press MusicMute Music flips the Toggle on the object named Music from on to off and
		// passes that Toggle; a link given to VerifyOpenUrl is passed as a string.
		var type = method.GetParameters ().Select (p => p.ParameterType).FirstOrDefault ();
		object value = argument;
		if (type == typeof (bool))
			value = bool.Parse (argument);
		if (type == typeof (Toggle)) {
			var toggle = GameObject.Find (argument).GetComponent<Toggle> ();
			toggle.isOn = !toggle.isOn;
			value = toggle;
		}
		method.Invoke (target, type == null ? null : new [] { value });
	}

	public static string Screen () {
		var shown = new List<string> { Engine.scene };
		var menu = Find<MainMenu> ();
		var game = Find<GameController> ();
		if (menu != null) {
			var panels = new [] { menu.menuPanel, menu.loadingPanel, menu.optionsPanel, menu.creditsPanel, menu.urlPanel };
			// Active panels are listed in this fixed order, not in the order they were opened.
			shown.Add ("open: " + string.Join (", ", panels.Where (p => p.activeSelf).Select (p => p.name)));
			if (menu.loadingPanel.activeSelf)
				shown.Add (menu.loadingText.text);
			if (menu.optionsPanel.activeSelf)
				shown.Add ("Music " + (menu.mus.isOn ? "on" : "off") + ", Sound " + (menu.son.isOn ? "on" : "off"));
		}
		if (game != null) {
			shown.Add (GameObject.Find ("Score").GetComponent<Text> ().text);
			if (game.pausePanel.activeSelf)
				shown.Add ("Paused");
			if (game.gameOverPanel.activeSelf)
				shown.Add ("Game over: score " + game.score.text + ", best " + game.bestScore.text);
			if (game.berserk.enabled)
				shown.Add (game.berserk.text);
			shown.Add ("special bar " + game.specialBar.fillAmount.ToString ("0.00"));
			// Only a y-angle that rounds to 270 prints left; the 90 set in Build, or any other
			// angle, prints right.
			shown.Add ("Viking faces " + (Mathf.Round (game.player.transform.eulerAngles.y) == 270 ? "left" : "right") + (Attack.isDead ? ", dead" : ""));
			var enemies = Engine.objects.Where (o => o.GetComponent<Enemy> () != null);
			shown.Add ("enemies at " + string.Join (" ", enemies.Select (e => e.transform.position.x.ToString ("0.0") + (e.GetComponent<Animator> ().GetBool ("IsDead") ? " dying" : ""))));
		}
		return string.Join (" | ", shown);
	}

	static void Build (string scene) {
		if (scene == "Main_Menu") {
			var menu = new GameObject ("Main Menu").AddComponent<MainMenu> ();
			menu.menuPanel = new GameObject ("Menu");
			menu.optionsPanel = new GameObject ("Options");
			menu.loadingPanel = new GameObject ("Loading");
			menu.loadingText = menu.loadingPanel.AddComponent<Text> ();
			menu.loadingText.text = "Loading...";
			menu.creditsPanel = new GameObject ("Credits");
			menu.urlPanel = new GameObject ("Open link?");
			menu.mus = new GameObject ("Music").AddComponent<Toggle> ();
			menu.son = new GameObject ("Sound").AddComponent<Toggle> ();
			return;
		}
		var viking = Actor ("Viking", "Axe");
		viking.transform.eulerAngles = new Vector3 (0, 90, 0);
		viking.AddComponent<Attack> ().axeSound = viking.GetComponent<AudioSource> ().clip;
		var game = new GameObject ("Game").AddComponent<GameController> ();
		game.pausePanel = new GameObject ("Pause");
		game.pausePanel.SetActive (false);
		game.gameOverPanel = new GameObject ("Game Over");
		game.score = game.gameOverPanel.AddComponent<Text> ();
		game.bestScore = new GameObject ("Best Score").AddComponent<Text> ();
		game.mainMusic = game.gameObject.AddComponent<AudioSource> ();
		game.mainMusic.clip = new AudioClip { name = "Main Music" };
		game.player = viking;
		game.specialBar = new GameObject ("Special Bar").AddComponent<Image> ();
		game.berserk = new GameObject ("Berserk").AddComponent<Text> ();
		game.berserk.text = "Berserk";
		// Screen finds this text by the object name Score.
		var score = new GameObject ("Score").AddComponent<Text> ();
		score.text = "Score: 0";
		score.gameObject.AddComponent<ScoreManager> ();
		// Prefabs are templates outside the scene.
		var enemy = Actor ("Enemy", "Enemy Death");
		enemy.AddComponent<Enemy> ().blood = new GameObject ("Blood");
		// A new GameObject enters Engine.objects, so the template and its blood are taken out: no
		// frame runs them, and Screen and Find skip them, while Instantiate still copies from
		// them.
		Engine.objects.Remove (enemy);
		Engine.objects.Remove (enemy.GetComponent<Enemy> ().blood);
		var manager = new GameObject ("Enemy Manager").AddComponent<EnemyManager> ();
		manager.enemy = enemy;
		// The left point, turned 90°, has forward (1, 0, 0), and the right point, turned 270°, has
		// forward (-1, 0, 0), so each faces the middle.
		manager.spawnPoints = new [] { SpawnPoint (-6, 90), SpawnPoint (6, 270) };
	}

	static GameObject Actor (string name, string sound) {
		var actor = new GameObject (name);
		actor.AddComponent<Animator> ().state = "Base Layer.Idle";
		actor.AddComponent<AudioSource> ().clip = new AudioClip { name = sound };
		return actor;
	}

	static Transform SpawnPoint (float x, float turn) {
		var point = new GameObject ("Spawn Point").transform;
		point.position = new Vector3 (x, 0, 0);
		point.eulerAngles = new Vector3 (0, turn, 0);
		return point;
	}

	static T Find<T> () where T : Component {
		// Returns the first match in Engine.objects order, whether active or not, and null when
		// there is none.
		return Engine.objects.Select (o => o.GetComponent<T> ()).FirstOrDefault (c => c != null);
	}
}
