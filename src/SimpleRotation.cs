using UnityEngine;

public class SimpleRotation : MonoBehaviour
{
    Vector3 tmp, curRot;
    public Vector3 rot;
    public float speed;

    // Use this for initialization
    void Start()
    {
        // Sets the initial rotation at once so the first frames do not slerp from the scene pose.
        SensorHelper.ActivateRotation();
        this.transform.rotation = SensorHelper.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, SensorHelper.rotation, Time.deltaTime * this.speed);
    }
}
