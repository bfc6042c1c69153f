/*
 * Plays the game as a player would, through the example program's Boot, Act and Screen, and checks
 * the screen text, the printed output, PlayerPrefs and the scripts' static fields. Script state
 * outlives a test, so each test first resets the prefs and the sign-in platform with New, then
 * boots the menu scene and sends its actions in order. Output goes to a writer that Printed
 * drains, so each check sees only what was printed since the last one. The helpers wait in 0.02 s
 * frames for a living enemy and strike it by tapping its side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The scripts keep their state in static fields and PlayerPrefs: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays through the start (example/): its scenes, its frame loop and the player's actions.
public class GameTests {

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own writer.
	/// </summary>
	StringWriter printed = new StringWriter ();

	public GameTests () {
		Console.SetOut (printed);
	}

	// A new player on a fresh start of the app, the network up.
	static void New () {
		// Zeroes these keys and turns music and sound on; only the prefs in memory change here, as
		// New does not call Save.
		foreach (var key in new [] { "Deaths", "TP", "Ach1", "Ach2", "Ach3", "Ach4", "Ach5", "Ach6" })
			PlayerPrefs.SetInt (key, 0);
		PlayerPrefs.SetInt ("Music", 1);
		PlayerPrefs.SetInt ("Sound", 1);
		PlayerPrefs.SetFloat ("OfflinePoints", 0);
		// With no instance left, InitializeInstance builds a fresh platform that holds no scores
		// or achievements and is not signed in.
		PlayGamesPlatform.Instance = null;
		PlayGamesPlatform.online = true;
		// A test that quit with back leaves this false.
		Application.isPlaying = true;
	}

	static void Start (params string [] actions) {
		New ();
		Program.Boot ();
		Act (actions);
	}

	static void Act (params string [] actions) {
		foreach (var action in actions)
			Program.Act (action);
	}

	string Printed () {
		var text = printed.ToString ();
		printed.GetStringBuilder ().Clear ();
		return text;
	}

	static bool Dying (GameObject enemy) {
		return enemy.GetComponent<Animator> ().GetBool ("IsDead");
	}

	static IEnumerable<GameObject> Enemies () {
		// Returns living enemies only: the prefab is not in Engine.objects, and dying enemies,
		// whose IsDead is set, are left out.
		return Engine.objects.Where (o => o.GetComponent<Enemy> () != null && !Dying (o));
	}

	// Frames until a living enemy passes the test (10 s at the most).
	static GameObject Wait (Func<GameObject, bool> test) {
		// 500 frames of 0.02 s make 10 s; if no enemy passes by then, First throws and the test
		// fails.
		for (int i = 0; i < 500 && !Enemies ().Any (test); i++)
			Act ("wait 0.02");
		return Enemies ().First (test);
	}

	// Waits for an enemy within reach and strikes it; gives where it was.
	static float Kill () {
		var x = Wait (e => Math.Abs (e.transform.position.x) < 1.7f).transform.position.x;
		// Taps the left half (100) for an enemy at negative x and the right half (700) otherwise,
		// then runs one more frame.
		Act ("tap " + (x < 0 ? 100 : 700), "wait 0.02");
		return x;
	}

	static Attack Viking () {
		return GameObject.Find ("Viking").GetComponent<Attack> ();
	}

	[Fact]
	public void SigningInOpensTheMenuWithTheOptionsAndTheBestScoreOrSaysItFailed () {
		New ();
		PlayGamesPlatform.online = false;
		Program.Boot ();
		// Offline, the sign-in fails and the loading panel stays open with its message.
		Assert.Equal ("Main_Menu | open: Loading | Failed to login into Google Play Games. Please, verify your connection and try again.", Program.Screen ());
		New ();
		PlayerPrefs.SetInt ("Sound", 0);
		GameController.bScore = 5;
		Program.Boot ();
		Assert.Equal ("Main_Menu | open: Menu", Program.Screen ());
		Assert.False (MainMenu.sound);
		// The fresh platform holds no score for the board, so its best is 0, which the test
		// expects in place of the 5 set before.
		Assert.Equal (0, GameController.bScore);
	}

	[Fact]
	public void OptionsAreSavedByBackAndHeardInTheGame () {
		Start ("press Options", "press MusicMute Music", "back");
		// Boots again without New: the music choice saved by back outlives the scene because it
		// lives in PlayerPrefs.
		Program.Boot ();
		Act ("press Options");
		Assert.Equal ("Main_Menu | open: Options | Music off, Sound on", Program.Screen ());
		Act ("back", "press LoadScene");
		Kill ();
		var heard = Printed ();
		// With music off and sound on, the axe and death sounds play but the main music does not.
		Assert.DoesNotContain ("Sound: Main Music", heard);
		Assert.Contains ("Sound: Axe", heard);
		Assert.Contains ("Sound: Enemy Death", heard);
		Act ("press Exit", "press Options", "press MusicMute Music", "press Mute Sound", "back", "press LoadScene");
		Kill ();
		heard = Printed ();
		Assert.Contains ("Sound: Main Music", heard);
		Assert.DoesNotContain ("Sound: Axe", heard);
		Assert.DoesNotContain ("Sound: Enemy Death", heard);
	}

	[Fact]
	public void ALinkOfTheCreditsAsksFirst () {
		Start ("press Credits", "press VerifyOpenUrl https://example.org/");
		Assert.Equal ("Main_Menu | open: Open link?", Program.Screen ());
		Act ("press No");
		Assert.Equal ("Main_Menu | open: Credits", Program.Screen ());
		Assert.DoesNotContain ("Opens", Printed ());
		Act ("press VerifyOpenUrl https://example.org/", "press Yes");
		Assert.Equal ("Main_Menu | open: Credits", Program.Screen ());
		Assert.Contains ("Opens https://example.org/", Printed ());
	}

	[Fact]
	public void TheBackKeyLeavesEachPanelAndQuitsFromTheMenu () {
		Start ("press Options", "back");
		Assert.Equal ("Main_Menu | open: Menu", Program.Screen ());
		Act ("press Credits", "press VerifyOpenUrl https://example.org/", "back");
		Assert.Equal ("Main_Menu | open: Credits", Program.Screen ());
		Act ("back");
		Assert.Equal ("Main_Menu | open: Menu", Program.Screen ());
		Assert.True (Application.isPlaying);
		Act ("back");
		Assert.False (Application.isPlaying);
	}

	[Fact]
	public void TapsTurnTheVikingAndStrikeOnlyTheEnemyFacedWithinReach () {
		Start ("press LoadScene");
		Assert.Equal ("Game", Engine.scene);
		Act ("wait 0.1", "tap 100");
		Assert.Contains ("Viking faces left", Program.Screen ());
		Act ("tap 700");
		Assert.Contains ("Viking faces right", Program.Screen ());
		var enemy = Wait (e => true);
		// near taps toward the side the first enemy comes from, and far taps toward the other
		// side.
		string near = enemy.transform.position.x < 0 ? "tap 100" : "tap 700", far = near == "tap 100" ? "tap 700" : "tap 100";
		Act (near, "wait 0.02");
		// Facing the enemy before it is within 1.7 of the middle does not kill it.
		Assert.False (Dying (enemy));
		Wait (e => e == enemy && Math.Abs (e.transform.position.x) < 1.7f);
		Act (far, "wait 0.02");
		Assert.False (Dying (enemy));
		Act (near, "wait 0.02");
		Assert.True (Dying (enemy));
		// Ten points per kill: every enemy still in the list with IsDead set counts.
		Assert.Equal (10 * Engine.objects.Count (o => o.GetComponent<Enemy> () != null && Dying (o)), ScoreManager.score);
	}

	[Fact]
	public void EnemiesComeFromBothSidesAndFasterAndMoreOftenAtEach100Points () {
		Start ("press LoadScene");
		var sides = new HashSet<bool> ();
		for (int i = 0; i < 20; i++)
			sides.Add (Kill () < 0);
		Assert.Equal (2, sides.Count);
		var enemy = Wait (e => true).GetComponent<Enemy> ();
		var manager = GameObject.Find ("Enemy Manager").GetComponent<EnemyManager> ();
		float speed = enemy.speedMin, spawnTime = manager.spawnTime;
		// A score of 290 leaves speed and spawn time alone; at 300, speedMin grows 1.2 times and
		// the spawn time is divided by 1.05.
		ScoreManager.score = 290;
		Act ("wait 0.02");
		Assert.Equal (speed, enemy.speedMin);
		ScoreManager.score = 300;
		Act ("wait 0.1");
		Assert.Equal (speed * 1.2, enemy.speedMin, 3);
		Assert.Equal (spawnTime / 1.05, manager.spawnTime, 3);
	}

	[Fact]
	public void KillsFillTheBarThatUnlocksTheBerserkFrenzy () {
		Start ("press LoadScene");
		Kill ();
		// One kill fills 0.05 of the bar, and pressing Berserk this early changes nothing.
		Assert.Equal (0.05f, GameController.special);
		Act ("press Berserk");
		Assert.False (Viking ().isBerserk);
		// Kills until Screen shows the Berserk text, which Screen lists only while that text is
		// enabled.
		for (int i = 0; i < 200 && !Program.Screen ().Contains ("Berserk"); i++)
			Kill ();
		Act ("press Berserk");
		Assert.True (Viking ().isBerserk);
		Assert.DoesNotContain ("Berserk", Program.Screen ());
		var bar = GameObject.Find ("Special Bar").GetComponent<UnityEngine.UI.Image> ();
		var facings = new HashSet<bool> ();
		// Runs at most 1500 frames, 30 s; during the frenzy the Viking must turn both ways, and
		// the bar shown must never fall 0.003 or more below special.
		for (int i = 0; i < 1500 && Viking ().isBerserk; i++) {
			Act ("wait 0.02");
			facings.Add (Viking ().isLeft);
			Assert.True (bar.fillAmount > GameController.special - 0.003f);
		}
		Assert.False (Viking ().isBerserk);
		Assert.False (Attack.isDead);
		Assert.Equal (2, facings.Count);
		Assert.Equal (0, bar.fillAmount);
	}

	[Fact]
	public void BackOrThePauseButtonPausesAndResumes () {
		Start ("press LoadScene", "back", "wait 2");
		Assert.Contains ("Paused", Program.Screen ());
		// While the game is paused, no enemy appears even though 100 frames run.
		Assert.Empty (Enemies ());
		Act ("back", "wait 1");
		Assert.DoesNotContain ("Paused", Program.Screen ());
		Assert.NotEmpty (Enemies ());
		Act ("press SwitchPause");
		var enemies = Program.Screen ();
		Act ("wait 1");
		// While paused, enemy positions and all else on the screen stay as they were.
		Assert.Equal (enemies, Program.Screen ());
		Act ("press SwitchPause", "wait 0.1");
		Assert.DoesNotContain ("Paused", Program.Screen ());
	}

	[Fact]
	public void GameOverCountsTheDeathSendsTheScoreAndShowsTheBest () {
		Start ("press LoadScene");
		Kill ();
		var score = ScoreManager.score;
		// After 400 frames without a strike, an enemy reaches within 0.5 of the middle and the
		// Viking dies.
		Act ("wait 8");
		Assert.True (Attack.isDead);
		Assert.Contains ("Game over: score " + score + ", best " + score, Program.Screen ());
		Assert.Contains (Engine.objects, o => o.GetComponent<Enemy> () != null && Math.Abs (o.transform.position.x) <= 0.5f);
		Assert.Equal (1, PlayerPrefs.GetInt ("Deaths", 0));
		Act ("press Retry", "wait 8");
		Assert.Contains ("Game over: score 0, best " + score, Program.Screen ());
		Assert.Equal (2, PlayerPrefs.GetInt ("Deaths", 0));
		// Cleared so that the check shows the best was loaded again from the platform on returning
		// to the menu.
		GameController.bScore = 0;
		Act ("press Exit", "press ShowLeaderboard");
		Assert.Equal (score, GameController.bScore);
		Assert.Contains ("Leaderboard: LEADERBOARD_ID " + score, Printed ());
	}

	[Fact]
	public void AScoreMadeOfflineIsKeptWhenHigherAndSentOnceTheNetworkIsBack () {
		Start ("press LoadScene");
		Kill ();
		var score = ScoreManager.score;
		Act ("network off", "wait 8");
		// Offline, the game-over score is kept in OfflinePoints, and the lower score after Retry
		// leaves it unchanged.
		Assert.Equal (score, PlayerPrefs.GetFloat ("OfflinePoints", 0));
		Act ("press Retry", "wait 8");
		Assert.Equal (score, PlayerPrefs.GetFloat ("OfflinePoints", 0));
		Act ("network on", "press Retry");
		// Back online, Retry sends the kept score and clears it.
		Assert.Equal (0, PlayerPrefs.GetFloat ("OfflinePoints", 0));
		GameController.bScore = 0;
		Act ("press Exit");
		Assert.Equal (score, GameController.bScore);
	}

	[Fact]
	public void AchievementsUnlockAtTheirPointsAndDeaths () {
		New ();
		// One more death brings the count to 25, which the test expects to unlock Ach5.
		PlayerPrefs.SetInt ("Deaths", 24);
		Program.Boot ();
		Act ("press LoadScene");
		var points = new [] { 500, 1000, 3000, 5000 };
		for (int i = 0; i < points.Length; i++) {
			// Ten points below each threshold leaves its achievement locked, and reaching the
			// threshold unlocks it.
			ScoreManager.score = points [i] - 10;
			Act ("wait 0.02");
			Assert.Equal (0, PlayerPrefs.GetInt ("Ach" + (i + 1), 0));
			ScoreManager.score = points [i];
			Act ("wait 0.02");
			Assert.Equal (1, PlayerPrefs.GetInt ("Ach" + (i + 1), 0));
		}
		Act ("wait 8", "press Retry", "wait 0.02");
		Assert.Equal (1, PlayerPrefs.GetInt ("Ach5", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("Ach6", 0));
		PlayerPrefs.SetInt ("Deaths", 49);
		Act ("press Retry", "wait 8", "press Retry", "wait 8");
		Assert.Equal (1, PlayerPrefs.GetInt ("Ach6", 0));
		Assert.Equal (50, PlayerPrefs.GetInt ("Deaths", 0));
		PlayerPrefs.SetInt ("Ach1", 0);
		// A kept offline score of 500 unlocks Ach1 again once Retry sends it.
		PlayerPrefs.SetFloat ("OfflinePoints", 500);
		Act ("press Retry", "wait 0.02");
		Assert.Equal (1, PlayerPrefs.GetInt ("Ach1", 0));
		Act ("press Exit", "press ShowAchievements");
		Assert.Contains ("ACHIEVEMENT_ID_6 100%", Printed ());
	}

	[Fact]
	public void EveryFourthGameStartsWithAnAd () {
		Start ();
		var ads = "";
		for (int game = 1; game <= 8; game++) {
			Act (game == 1 ? "press LoadScene" : "press Retry");
			ads += Printed ().Contains ("Ad shown") ? "A" : "-";
		}
		// Games 4 and 8 show an ad, so every fourth game does.
		Assert.Equal ("---A---A", ads);
		New ();
		// With TP already at 3, the first game after a restart shows an ad, so the count carries
		// over between runs.
		PlayerPrefs.SetInt ("TP", 3);
		Program.Boot ();
		Act ("press LoadScene");
		Assert.Contains ("Ad shown", Printed ());
	}
}
