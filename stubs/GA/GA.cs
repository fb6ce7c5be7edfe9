// Stand-in for the GameAnalytics SDK: a design event is a log line.
using UnityEngine;

public static class GA {
	public static class API {
		public static class Design {
			public static void NewEvent(string eventName) { Debug.Log("analytics: " + eventName); }
		}
	}
}
