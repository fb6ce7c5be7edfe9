// Stand-in for the Chartboost ad SDK: an ad or the more-apps page is a log line; nothing pauses the game.
using UnityEngine;

namespace Chartboost {
	public static class CBManager {
		public static bool isPaused;
		public static void showInterstitial(string location) { Debug.Log("ad: interstitial at " + location); }
		public static void showMoreApps() { Debug.Log("ad: more apps page"); }
	}
}
