// Stand-in for the device's rotation-sensor plug-in: the host sets the rotation the device reports.
using UnityEngine;

public static class SensorHelper {
	public static Quaternion rotation = Quaternion.identity;
	// The sensor here is the host's value, so there is nothing to switch on.
	public static void ActivateRotation() {
	}
}
