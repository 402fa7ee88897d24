// Stand-in for the Unity Ads SDK: showing an ad prints a line.
using System;

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static void Show() { Console.WriteLine("Unity Ads interstitial shown"); }
	}
}
