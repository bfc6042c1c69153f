// Stand-in for Unity's UI (UnityEngine.UI), scene manager (UnityEngine.SceneManagement) and social API
// (UnityEngine.Social, UnityEngine.SocialPlatforms): the members that the scripts in src/ call.
using System;

namespace UnityEngine.UI {

	public class Text : Behaviour {

		public string text = "";
	}

	public class Image : Behaviour {

		float fill;

		public float fillAmount {
			get { return fill; }
			set { fill = Math.Clamp (value, 0, 1); }
		}
	}

	public class Toggle : Behaviour {

		/// <summary>
		/// Setting isOn calls no listener, whereas Unity's Toggle calls onValueChanged.
		/// </summary>
		public bool isOn = true;
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode { Single }

	// The named scene replaces the running one at the end of the frame (Engine.Frame).
	public static class SceneManager {

		public static void LoadScene (string sceneName) {
			LoadSceneAsync (sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode) {
			return Engine.loading = new AsyncOperation { scene = sceneName };
		}
	}
}

namespace UnityEngine.SocialPlatforms {

	public interface ILocalUser {

		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface IScore {

		long value { get; }
	}

	public interface ISocialPlatform {

		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI ();
		void ShowLeaderboardUI ();
	}
}

namespace UnityEngine {

	public static class Social {

		/// <summary>
		/// Null until PlayGamesPlatform.Activate sets it; Unity starts with its local platform.
		/// </summary>
		public static SocialPlatforms.ISocialPlatform Active;

		public static SocialPlatforms.ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static void ReportScore (long score, string board, Action<bool> callback) {
			Active.ReportScore (score, board, callback);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void ShowAchievementsUI () {
			Active.ShowAchievementsUI ();
		}

		public static void ShowLeaderboardUI () {
			Active.ShowLeaderboardUI ();
		}
	}
}
