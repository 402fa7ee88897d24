/*
 * Three choices of sensor data for deriving device rotation.
 */
using UnityEngine;

public enum RotationFallbackType
{
    RotationQuaternion,
    OrientationAndAcceleration,
    MagneticField
}
