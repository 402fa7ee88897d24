// Stand-in for Unity Analytics: an event is printed instead of sent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Console.WriteLine("Analytics.CustomEvent(" + customEventName + ")");
		}
	}
}
