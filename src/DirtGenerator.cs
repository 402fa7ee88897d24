/*
 * Scatters dirt copies over the object tagged "car" by casting rays onto its two side faces and
 * its top, then runs two coroutines. BrushClean removes dirt near the brush and shows the fraction
 * left on a scrollbar. FlameIt adds dirt back on top after some has been removed. Update moves the
 * brush to where the mouse ray hits, and switches the brush, sound and water emitters only when
 * that state changes. DoDirt must run first, since both coroutines read lstDirt, startCount and
 * carCol; calling it again stops both coroutines and destroys the old dirt before spawning new
 * dirt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class DirtGenerator: MonoBehaviour{
	GameObject target;
	BoxCollider carCol;
	public float rows=10;
	public float cols=10;
	public Transform brush;
	public GameObject[] dirtPref;
	List<Transform> lstDirt;
	public EllipsoidParticleEmitter[] water;
	float radius = 0.1f;
	AudioSource aS;
	public Scrollbar slClean;
	int startCount;
	bool act=true;
	bool actold=true;
	/// <summary>
	/// Planes the rays start from, built from the collider's extents alone, so they are measured
	/// from the world origin.
	/// </summary>
	float right,left,top,front,back;

	void Start(){
		aS = GetComponent<AudioSource>();
	}

	public void DoDirt() {
		if (lstDirt == null) {
			lstDirt = new List<Transform> ();
		} else {
			StopCoroutine ("BrushClean");
			StopCoroutine("FlameIt");
			foreach (Transform t in lstDirt)
				Destroy (t.gameObject);
			lstDirt.Clear ();
		}
		target = GameObject.FindGameObjectWithTag ("car");
		carCol = target.GetComponent<BoxCollider>();
		if (target && carCol) {
			Debug.Log ("Car found!",target);
		}
		Vector3 pos=new Vector3();
		RaycastHit rh=new RaycastHit();
		Transform newD=null;
		// Each plane is 3 units outside the box, and rays reach 10 units on layer mask 256; with
		// extents.x 1, right is 4 and a leftward ray ends at x = -6.
		right = carCol.bounds.extents.x + 3f;
		left = -carCol.bounds.extents.x - 3f;
		top = carCol.bounds.extents.y + 3f;
		front = carCol.bounds.extents.z + 3f;
		back = -carCol.bounds.extents.z - 3f;
		float p = 0.2f;
		// The step is size/cols, so with extents.z 2 and cols 10, z runs -2, -1.6, and so on up to
		// about 2.
		for (float z = -carCol.bounds.extents.z; z <= carCol.bounds.extents.z; z += carCol.bounds.size.z / cols) {
			for (float y = -carCol.bounds.extents.y; y <= carCol.bounds.extents.y; y += carCol.bounds.size.y / rows) {
				pos = new Vector3 (right, y, z) + Random.insideUnitSphere * radius;
				if (Physics.Raycast (pos, Vector3.left, out rh, 10, 256)) {
					// Only about one hit in five spawns dirt.
					if (Random.value < p) {
						// The copy sits 0.01 off the surface, faces along the hit normal and gets
						// a random spin about it.
						newD = ((GameObject)Instantiate (dirtPref [Random.Range (0, dirtPref.Length)], rh.point + rh.normal * 0.01f, Quaternion.identity)).transform;
						newD.up = rh.normal;
						newD.Rotate (Vector3.up, Random.Range (0f, 360f));
						lstDirt.Add (newD);
					}
				}

				pos = new Vector3 (left, y, z) + Random.insideUnitSphere * radius;
				if (Physics.Raycast (pos, Vector3.right, out rh, 10, 256)) {
					if (Random.value < p) {
						newD = ((GameObject)Instantiate (dirtPref [Random.Range (0, dirtPref.Length)], rh.point + rh.normal * 0.01f, Quaternion.identity)).transform;
						newD.up = rh.normal;
						newD.Rotate (Vector3.up, Random.Range (0f, 360f));
						lstDirt.Add (newD);
					}
				}
					
			}
		}
		for (float z = -carCol.bounds.extents.z; z <= carCol.bounds.extents.z; z += carCol.bounds.size.z / cols) {
			for (float x = -carCol.bounds.extents.x; x <= carCol.bounds.extents.x; x += carCol.bounds.size.x / rows) {
				pos = new Vector3(x,top,z)+Random.insideUnitSphere*radius;
				if (Physics.Raycast (pos, Vector3.down, out rh, 10, 256)) {
					if (Random.value < p) {
						newD=((GameObject)Instantiate(dirtPref[Random.Range(0,dirtPref.Length)],rh.point + rh.normal * 0.01f, Quaternion.identity)).transform;
						newD.up = rh.normal;
						newD.Rotate (Vector3.up, Random.Range (0f, 360f));
						lstDirt.Add(newD);
					}
				}
			}
		}
		// startCount is the scrollbar's denominator and FlameIt's ceiling.
		startCount = lstDirt.Count;
		foreach (Transform t in lstDirt)
			t.parent = target.transform;
		StartCoroutine("BrushClean");
		StartCoroutine("FlameIt");
	}
	IEnumerator FlameIt() {
		Transform newD=null;
		while (true) {
			yield return new WaitForSeconds (3f);
			// Adds at most one piece every 3 seconds, only while some but not all dirt is gone,
			// and stops once the count climbs back to startCount.
			if (lstDirt != null && lstDirt.Count > 0 && lstDirt.Count < startCount) {
				float z = Random.Range (-carCol.bounds.extents.z, carCol.bounds.extents.z);
				float x = Random.Range (-carCol.bounds.extents.x, carCol.bounds.extents.x);
				Vector3 posStart = new Vector3 (x, top, z);
				RaycastHit rh;
				if (Physics.Raycast (posStart, Vector3.down, out rh, 10, 256)) {

					newD=((GameObject)Instantiate(dirtPref[Random.Range(0,dirtPref.Length)],rh.point + rh.normal * 0.01f, Quaternion.identity)).transform;
					newD.up = rh.normal;
					newD.Rotate (Vector3.up, Random.Range (0f, 360f));
					lstDirt.Add(newD);
				}
			}
		}
	}

	IEnumerator BrushClean(){
		int count=0;
		int countInTime=100;
		float distance = 0.2f;
		while (true) {
			if (lstDirt != null && lstDirt.Count > 0 && brush.gameObject.activeSelf) {
				for (int i = 0; i < countInTime; i++) {
					// count survives between ticks, so up to 100 entries are checked per tick in
					// round-robin order; one within 0.2 of the brush is removed with 50% chance.
					if (Vector3.SqrMagnitude (lstDirt [count].position - brush.position) <= distance * distance && Random.value <= 0.5f) {
						Destroy (lstDirt [count].gameObject);
						lstDirt.RemoveAt (count);
						// After RemoveAt the next element shifts into this slot, so stepping back
						// makes it the next one checked.
						count--;
					}
					count++;
					if (count >= lstDirt.Count) {
						count=0;
						// A list shorter than 100 gets one full pass per tick.
						if (lstDirt.Count < countInTime)
							break;
					}
				}
			}
			// For example, 30 pieces left of 120 gives 0.25.
			slClean.value=(float)lstDirt.Count/startCount;
			yield return new WaitForSeconds(0.01f);
		}
	}

	void Update () {
		// act is true only on frames where a held press hits layer 8.
		act = false;
		if (Input.GetMouseButton(0)) {
			// This is the point 10 units in front of the camera under the cursor.
			Vector3 endP= Camera.main.ScreenToWorldPoint(Input.mousePosition+Vector3.forward*10f);
			Debug.DrawLine(transform.position,endP,Color.red,3f);
			RaycastHit rh;
			if (Physics.Linecast (transform.position,endP, out rh, 256)) {
				act = true;
				brush.transform.position = rh.point;
				Debug.DrawLine (transform.position, rh.point, Color.yellow, 3f);
				// Points the emitters' parent up axis at half a unit above the hit.
				water [0].transform.parent.up = rh.point + Vector3.up * 0.5f - water [0].transform.parent.position;
			}
		}
		// Acting only on change keeps the audio from restarting every frame.
		if (act != actold) {
			if (act)
				aS.Play();
			else
				aS.Pause();
			brush.gameObject.SetActive(act);
			foreach (EllipsoidParticleEmitter e in water)
				e.emit = act;
			
			actold = act;
		}
	}
}
