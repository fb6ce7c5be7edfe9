// Stand-in for the Soomla store: no purchase is ever paid here and there is nothing to restore.
using UnityEngine;

namespace Soomla.Example {
	public class SoomlaDemo {
		public static SoomlaDemo instance = new SoomlaDemo();
		// Whether "no ads" is owned; the store never sets it, only a test may.
		public bool noAdsOwned;
		public void BuyNoAds() { Debug.Log("store: purchase of no ads not paid"); }
		public void RestoreTransaction() { Debug.Log("store: nothing to restore"); }
	}
}
