/*
 * Runs the main menu. It activates Google Play Games and signs the player in, then shows the menu.
 * At that point it loads saved settings, achievement flags and the best score into statics that
 * GameController, Attack and Enemy read during play. Each navigation method sets all five panels,
 * leaving exactly one active. The back button or Backspace steps back from whichever panel is
 * open. The leaderboard and achievement screens sign in first when needed, and external links go
 * through a confirmation panel before they open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using System;

public class MainMenu : MonoBehaviour {

	public GameObject optionsPanel;
	public GameObject loadingPanel;
	public GameObject creditsPanel;
	public GameObject urlPanel;
	public GameObject menuPanel;
	public Text loadingText;
    public Toggle mus;
    public Toggle son;
	public static bool music;
	public static bool sound;
	public static bool ach1;
	public static bool ach2;
	public static bool ach3;
	public static bool ach4;
	public static bool ach5;
	public static bool ach6;
	public static int timesPlayed;

	private AsyncOperation game;
	private string linkURL;

    /// <summary>
    /// Built when the field is initialised and passed to InitializeInstance in Start, before
    /// Activate.
    /// </summary>
    private PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .RequireGooglePlus()
        .Build ();
	
	void Start () {
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

		loadingPanel.SetActive (true);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (false);

        // If sign-in fails, the loading panel stays up with a message and LoadMenu never runs, so
        // the settings statics keep their earlier values.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate ((bool sucess) => {
                if (sucess)
                {
                    LoadMenu ();
                }

                else
                {
                    loadingText.text = "Failed to login into Google Play Games. Please, verify your connection and try again.";
                }
            });
        }

        else
        {
            LoadMenu ();
        }
	}

	private void LoadMenu()
	{
		loadingPanel.SetActive (false);
		menuPanel.SetActive (true);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (false);

		// When keys are missing, music and sound default to on, the achievement flags to off, and
		// timesPlayed to 0.
		music = PlayerPrefs.GetInt ("Music", 1) == 1 ? true : false;
		sound = PlayerPrefs.GetInt ("Sound", 1) == 1 ? true : false;
		timesPlayed = PlayerPrefs.GetInt ("TP", 0);

		ach1 = PlayerPrefs.GetInt ("Ach1", 0) == 1 ? true : false;
		ach2 = PlayerPrefs.GetInt ("Ach2", 0) == 1 ? true : false;
		ach3 = PlayerPrefs.GetInt ("Ach3", 0) == 1 ? true : false;
		ach4 = PlayerPrefs.GetInt ("Ach4", 0) == 1 ? true : false;
		ach5 = PlayerPrefs.GetInt ("Ach5", 0) == 1 ? true : false;
		ach6 = PlayerPrefs.GetInt ("Ach6", 0) == 1 ? true : false;

		// Asks for one player-centred, social, all-time score. bScore is set whenever the callback
		// runs, and to 0 if the result is invalid.
		PlayGamesPlatform.Instance.LoadScores ("LEADERBOARD_ID", LeaderboardStart.PlayerCentered, 1, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) => {
			if (data.Valid)
            {
				GameController.bScore = data.PlayerScore.value;
			}
            
            else
            {
				GameController.bScore = 0;
			}
		});
	}
	
	void Update () {

		// From the menu the back key quits. From options it returns and saves settings, from
		// credits it returns without saving, and from the link panel it goes back to credits.
		if (Input.GetButtonUp ("Cancel") || Input.GetKeyUp (KeyCode.Backspace))
        {
			if (menuPanel.activeSelf)
            {
				Quit ();
			}
            
            else if (optionsPanel.activeSelf)
            {
				BackMenu (true);
			}
            
            else if (creditsPanel.activeSelf)
            {
				BackMenu (false);
			}
            
            else if (urlPanel.activeSelf)
            {
				No ();
			}
		}
	}

	public void LoadScene()
    {
		game = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
		game.allowSceneActivation = true;
		loadingPanel.SetActive (true);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (false);
	}

	public void Options()
    {
		loadingPanel.SetActive (false);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (true);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (false);

		// The toggles are set from the statics. Mute and MusicMute copy a toggle's state back into
		// them.
		mus.isOn = music;
		son.isOn = sound;
	}

	public void BackMenu(bool options)
    {
		loadingPanel.SetActive (false);
		menuPanel.SetActive (true);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (false);

		// Music and sound are only written to PlayerPrefs when leaving options. Mute and MusicMute
		// change only the statics.
		if (options)
        {
			PlayerPrefs.SetInt ("Music", music == true ? 1 : 0);
			PlayerPrefs.SetInt ("Sound", sound == true ? 1 : 0);
			PlayerPrefs.Save ();
		}
	}

	public void Mute (Toggle vol)
    {
		sound = vol.isOn;
	}

	public void MusicMute (Toggle vol)
    {
		music = vol.isOn;
	}

	public void Quit()
    {
        Application.Quit ();
	}

	public void ShowLeaderboard()
    {
		if (Social.localUser.authenticated)
        {
			Social.ShowLeaderboardUI();
		}
        
        else
        {
			Social.localUser.Authenticate ((bool sucess) => {
                if (sucess)
                {
                    Social.ShowLeaderboardUI();
                }
			});
		}
	}

	public void ShowAchievements()
	{
		if (Social.localUser.authenticated)
        {
			Social.ShowAchievementsUI();
		}
        
        else
        {
			Social.localUser.Authenticate ((bool sucess) => {
                if (sucess)
                {
                    Social.ShowAchievementsUI();
                }
			});
		}
	}

	public void Credits()
    {
		loadingPanel.SetActive (false);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (true);
		urlPanel.SetActive (false);
	}

	public void VerifyOpenUrl(string link)
    {
		loadingPanel.SetActive (false);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (false);
		urlPanel.SetActive (true);
		// Kept until Yes opens it. The next VerifyOpenUrl call overwrites it.
		linkURL = link;
	}

	public void No()
    {
		loadingPanel.SetActive (false);
		menuPanel.SetActive (false);
		optionsPanel.SetActive (false);
		creditsPanel.SetActive (true);
		urlPanel.SetActive (false);
	}

	public void Yes()
    {
		Application.OpenURL (linkURL);
		No ();
	}
}
