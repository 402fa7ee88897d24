/*
 * Switches between UI screens and orbits this camera around a car model, turning it to the device
 * rotation from SensorHelper. Entering screen 2 shows an interstitial and runs a loading
 * coroutine. That coroutine enables the sensor and sets the orbit target, then moves on to screen
 * 3. StartZoom and StopZoom drive the distance that Update eases toward, and Escape routes to the
 * exit button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MainController : MonoBehaviour
{
	public float speed = 3.0f;
	public float distance = 2.0f;
	public int screenN = 1;
	public WebCamTexture webCamTexture;
	public RawImage imgCam;
	public GameObject[] goScreen;
	public Image imgCar;
	private int carId = 0;
	public Transform goModel;
	public Transform goEngine;
	public GameObject[] goCarParts;
	private Transform target;
	private bool isGyroAvaliable = false;
	private bool zoom = false;
	private float zoomStep = 0;
	private float targDist = 0;
	private float distanceVelocity;
	private Vector3 targetVelocity;
	private Vector3 curTarget;

	// Use this for initialization
	void Awake()
	{
		// Starting the target equal to distance means the camera does not drift until a zoom is
		// requested.
		this.targDist = distance;
		this.SetScreen(0);
	}

	public void StopZoom()
	{
		this.zoom = false;
	}

	/// <summary>
	/// Sign of step picks direction: targDist changes by 2·step per second, so step 1 at 60 fps
	/// adds about 0.033 each frame.
	/// </summary>
	public void StartZoom(float step)
	{
		this.zoom = true;
		this.zoomStep = step;
	}

	public void SetScreen(int number)
	{
		screenN = number;
		foreach (GameObject go in goScreen)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}

		// An out-of-range number leaves every screen hidden.
		if (number >= 0 && goScreen.Length > number && goScreen[number] != null)
		{
			goScreen[number].SetActive(true);
		}

		if (number == 2)
		{
			AdController.ShowInterstitial(true);
			// The coroutine is started by name, so the string must match the method name.
			StartCoroutine("LoadingScene");
		}
	}

	private IEnumerator LoadingScene()
	{
		// Orbiting stays off until target is assigned, because Update reads target.position.
		this.isGyroAvaliable = false;
		SensorHelper.ActivateRotation();
		yield return new WaitForSeconds(0.3f);
		this.GetComponent<DirtGenerator>().DoDirt();
		target = this.goModel;
		this.isGyroAvaliable = true;
		yield return new WaitForSeconds(2.3f);
		// This runs about 2.6 s after the coroutine began.
		SetScreen(3);

	}

	// Update is called once per frame
	void Update()
	{
		// Zoom In/Out
		if (this.zoom)
		{
			this.targDist += this.zoomStep * Time.deltaTime * 2.0f;
			// Clamping keeps the camera from passing through the target.
			if (this.targDist < 0.0f)
			{
				this.targDist = 0.0f;
			}

			this.distance = Mathf.SmoothDamp(this.distance, this.targDist, ref this.distanceVelocity, 0.01f);
		}

		// Both damps share distanceVelocity. This one runs every frame, so distance keeps easing
		// toward targDist after zooming stops.
		this.distance = Mathf.SmoothDamp(this.distance, this.targDist, ref this.distanceVelocity, 1.0f);

		if (isGyroAvaliable)
		{
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, SensorHelper.rotation, Time.deltaTime * speed);

            this.curTarget = Vector3.SmoothDamp(this.curTarget, this.target.position, ref this.targetVelocity, 1.0f);
            // Places the camera behind the target along its view direction: with distance 2,
            // forward (0,0,1) and the target at the origin, the position is (0,0,-2).
            this.transform.position = this.curTarget + this.transform.forward * -this.distance;
        }


		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.BtnExit_Click();
		}

	}

	public void BtnExit_Click()
	{
		// Only screens 0 and 3 react; on any other screen the button does nothing.
		if (this.screenN == 0)
		{
			Application.Quit();
		}
		else if (this.screenN == 3)
		{
			AdController.ShowInterstitial(AdController.ADProvider.UnityAD);
			this.SetScreen(0);
		}
	}
}
