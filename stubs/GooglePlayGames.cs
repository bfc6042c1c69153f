// Stand-in for the parts of the Google Play Games plugin that src/ lacks. Google's sign-in, leaderboard and
// achievements service is not rebuilt: this one keeps the player's best scores and achievements in memory,
// and answers only while the device's network (online) is up. The rest are declarations only.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {

		public static bool online = true;
		public static PlayGamesPlatform Instance;

		Dictionary<string, long> scores = new Dictionary<string, long> ();
		Dictionary<string, double> achievements = new Dictionary<string, double> ();

		public bool authenticated { get; private set; }

		public ILocalUser localUser {
			get { return this; }
		}

		/// <summary>
		/// The configuration is ignored, so options set on the Builder, such as RequireGooglePlus,
		/// change nothing, unlike in the plugin.
		/// </summary>
		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			Instance = Instance ?? new PlayGamesPlatform ();
		}

		public static void Activate () {
			Social.Active = Instance;
		}

		public void Authenticate (Action<bool> callback) {
			authenticated = online;
			callback (authenticated);
		}

		public void ReportScore (long score, string board, Action<bool> callback) {
			if (online && authenticated)
				scores [board] = Math.Max (score, Best (board));
			callback (online && authenticated);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			if (online && authenticated)
				achievements [achievementID] = progress;
			callback (online && authenticated);
		}

		public void ShowLeaderboardUI () {
			Console.WriteLine ("Leaderboard: " + string.Join (", ", scores.Select (s => s.Key + " " + s.Value)));
		}

		public void ShowAchievementsUI () {
			Console.WriteLine ("Achievements: " + string.Join (", ", achievements.Select (a => a.Key + " " + a.Value + "%")));
		}

		public void LoadScores (string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback) {
			// Start, row count, collection and time span are ignored and only the player's best
			// comes back, where the plugin loads the requested rows.
			callback (new LeaderboardScoreData { Valid = online, PlayerScore = new PlayGamesScore { value = Best (leaderboardId) } });
		}

		long Best (string board) {
			return scores.ContainsKey (board) ? scores [board] : 0;
		}
	}

	public class PlayGamesScore : IScore {

		public long value { get; set; }
	}
}

namespace GooglePlayGames.BasicApi {

	public class PlayGamesClientConfiguration {

		public class Builder {

			public Builder RequireGooglePlus () {
				return this;
			}

			public PlayGamesClientConfiguration Build () {
				return new PlayGamesClientConfiguration ();
			}
		}
	}

	public class LeaderboardScoreData {

		public bool Valid;
		public IScore PlayerScore;
	}

	public enum CommonStatusCodes { }

	public class PlayerStats { }

	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Multiplayer {

	public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Events {

	public interface IEvent { }
}

namespace GooglePlayGames.Native.PInvoke {

	public class PlatformConfiguration { }
}

namespace GooglePlayGames.Native.Cwrapper {

	public class Types { }
}

namespace Com.Google.Android.Gms.Common.Api {

	public class Status { }

	public class PendingResult<R> { }

	public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats {

	public class PlayerStats { }

	public class Stats_LoadPlayerStatsResultObject { }
}
