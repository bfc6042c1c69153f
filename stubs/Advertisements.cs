// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt here: an ad is
// always ready, and showing one prints a line; it is closed at once, so none is ever showing.
using System;

namespace UnityEngine.Advertisements {

	public static class Advertisement {

		public static bool isShowing;

		/// <summary>
		/// Always true here. Unity Ads reports ready only once an ad has loaded.
		/// </summary>
		public static bool IsReady () {
			return true;
		}

		public static void Show () {
			Console.WriteLine ("Ad shown");
		}
	}
}
