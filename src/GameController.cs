/*
 * Runs one game session. It resets shared state on start, applies pause through Time.timeScale and
 * the pause panel each frame, and ends the run once Attack.isDead is set. It also fills or drains
 * the special bar that gates berserk. The death count and any score the leaderboard has not yet
 * accepted are kept in PlayerPrefs and sent through Social.ReportScore and Social.ReportProgress.
 * Sound settings and achievement flags come from the statics that MainMenu.LoadMenu reads from
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using UnityEngine.Advertisements;
using System;

public class GameController : MonoBehaviour {

	public GameObject pausePanel;
	public GameObject gameOverPanel;
	public Text score;
	public Text bestScore;
	public AudioSource mainMusic;
	public GameObject player;
	public Image specialBar;
    public Text berserk;

	public float offlinePoints;
	public int deaths;

	public static bool isPaused = false;
	public static float special;
	/// <summary>
	/// Best score. MainMenu sets it from the leaderboard and GameOver raises it. Being static, it
	/// keeps its value across scene loads.
	/// </summary>
	public static float bScore;

	private float specialBarToFill;

    private bool isOver;

	void Start() {

        NewGame();
	}

	private void NewGame()
	{
		MainMenu.timesPlayed++;

		isPaused = false;
		isOver = false;
		special = 0;
		// The bar moves toward special by this step each FixedUpdate, so filling it from 0 to 1
		// takes 2000 steps.
		specialBarToFill = 0.0005f;
		specialBar.fillAmount = 0;
		gameOverPanel.SetActive (false);

		if (MainMenu.music)
		{
			mainMusic.Play();
		}

        this.berserk.enabled = false;

		// timesPlayed goes 1, 2, 3, then 4, which shows an ad and resets it to 0, so every fourth
		// start shows one.
		if (MainMenu.timesPlayed > 3)
		{
			MainMenu.timesPlayed = 0;
            ShowAd();
		}

		deaths = PlayerPrefs.GetInt("Deaths", 0);

		offlinePoints = PlayerPrefs.GetFloat ("OfflinePoints", 0);

		if (offlinePoints > 0) {
			SubmitOfflinePoints ();
		}
	}

    public void ShowAd()
    {
        // timeScale stays 0 only until Update next runs with no ad showing and no pause;
        // PauseGame(false) then sets it back to 1.
        Time.timeScale = 0;

        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

	public void VerifyAchievements()
	{
		// Each threshold checks either the live score or the stored offline score. The MainMenu
		// flags change only when LoadMenu rereads PlayerPrefs, so within a run a threshold already
		// met is reported again on every call.
		if (ScoreManager.score >= 500 || offlinePoints >= 500) {
			if(MainMenu.ach1 == false)
			{
				Social.ReportProgress ("ACHIEVEMENT_ID_1", 100.0f, (bool sucess) => {
					PlayerPrefs.SetInt ("Ach1", 1);
					PlayerPrefs.Save ();
				});
			}
		}

		if ((ScoreManager.score >= 1000 || offlinePoints >= 1000) && MainMenu.ach2 == false)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_2", 100.0f, (bool sucess) => {
				PlayerPrefs.SetInt ("Ach2", 1);
				PlayerPrefs.Save ();
			});
		}

		if ((ScoreManager.score >= 3000 || offlinePoints >= 3000) && MainMenu.ach3 == false)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_3", 100.0f, (bool sucess) => {
				PlayerPrefs.SetInt ("Ach3", 1);
				PlayerPrefs.Save ();
			});
		}

		if ((ScoreManager.score >= 5000 || offlinePoints >= 5000) && MainMenu.ach4 == false)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_4", 100.0f, (bool sucess) => {
				PlayerPrefs.SetInt ("Ach4", 1);
				PlayerPrefs.Save ();
			});
		}

		// GameOver caps deaths at 50, which matches the highest threshold here.
		if (deaths >= 25 && MainMenu.ach5 == false)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_5", 100.0f, (bool sucess) => {
				PlayerPrefs.SetInt ("Ach5", 1);
				PlayerPrefs.Save ();
			});
		}

		if (deaths >= 50 && MainMenu.ach6 == false)
		{
			Social.ReportProgress ("ACHIEVEMENT_ID_6", 100.0f, (bool sucess) => {
				PlayerPrefs.SetInt ("Ach6", 1);
				PlayerPrefs.Save ();
			});
		}
	}

	void Update () {

		// While an ad is showing or the run is over, timeScale, pause input and achievement checks
		// are all left alone.
		if (!isOver && !Advertisement.isShowing)
		{
			if (isPaused)
			{
				PauseGame (true);
			}
			
			else
			{
				PauseGame (false);
			}
			
			VerifyAchievements();
			
			if (Input.GetButtonDown ("Cancel") || Input.GetKeyDown (KeyCode.Backspace))
			{
				SwitchPause ();
			}
			
			// GameOver sets isOver, so this runs once per run.
			if (!isPaused && Attack.isDead == true)
			{
				GameOver ();
			}
		}
	}
	
	void FixedUpdate () {

		if (player.GetComponent<Attack> ().isBerserk == false) {

			// The bar climbs by fixed steps until it passes special, so it trails kills. Reaching
			// 1 shows the berserk label.
			if (specialBar.fillAmount <= special && specialBarToFill < 1.0f) {
				specialBar.fillAmount += specialBarToFill;
			}

			if (specialBar.fillAmount >= 1) {
				this.berserk.enabled = true;
			}
		}

		else {

			if (specialBar.fillAmount >= special && specialBarToFill > 0) {
				// Drains five times faster, 0.0025 per step, while the bar is at or above special.
				// When it reaches 0, berserk ends.
				specialBar.fillAmount -= specialBarToFill * 5;
			}

            this.berserk.enabled = false;

			if (specialBar.fillAmount <= 0) {
				player.GetComponent<Attack> ().isBerserk = false;
			}
		}
	}

	public void Berserk()
	{
		// Only a full bar starts berserk. FixedUpdate then drains it and clears isBerserk at 0.
		if (specialBar.fillAmount >= 1) {
			player.GetComponent<Attack> ().isBerserk = true;
		}
	}

	private void PauseGame (bool state)
	{
		if (state)
		{
			Time.timeScale = 0;
		}

		else
		{
			Time.timeScale = 1;
		}

		pausePanel.SetActive (state);
	}

	public void SwitchPause ()
	{
		isPaused = !isPaused;
	}

	public void Exit ()
	{
		SceneManager.LoadScene ("Main_Menu");
	}

	public void GameOver ()
	{
		if (deaths < 50) {
			deaths++;
			PlayerPrefs.SetInt ("Deaths", deaths);
		}

		PlayerPrefs.SetInt ("TP", MainMenu.timesPlayed);
		PlayerPrefs.Save ();

		// Runs asynchronously. On failure its callback saves the score as OfflinePoints, and
		// NewGame resends it.
		Submit ();

		if (bScore < ScoreManager.score) {
			bScore = ScoreManager.score;
		}

		bestScore.text = bScore.ToString();
		score.text = ScoreManager.score.ToString ();
		gameOverPanel.SetActive (true);
        isOver = true;
	}

	public void Retry ()
	{
		SceneManager.LoadScene ("Game");
	}

	public void SubmitOfflinePoints()
	{
		// The stored points are cleared only after the leaderboard accepts them, so a failed send
		// is tried again at the next NewGame.
		Social.ReportScore (Convert.ToInt32(offlinePoints), "LEADERBOARD_ID", (bool success) => {
			if (success) {
				PlayerPrefs.SetFloat ("OfflinePoints", 0);
			}
		});
	}

	public void Submit ()
	{
		Social.ReportScore (ScoreManager.score, "LEADERBOARD_ID", (bool success) => {
			// Keeps the larger of the unsent scores, compared with the offlinePoints value read in
			// NewGame.
			if (success == false && ScoreManager.score > offlinePoints) {
				PlayerPrefs.SetFloat ("OfflinePoints", ScoreManager.score);
				PlayerPrefs.Save ();
			}
		});
	}
}
