/*
 * Moves a cloud sideways and removes it once it has drifted far enough. Only clones, whose names
 * contain "(", get a random speed, scale and height, a distance check every second and the Mover
 * coroutine; the template keeps its default speed and is never removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NuvemSrc : MonoBehaviour {
	private Vector3 orig;
	private bool destroi;
	private float sp = -0.45f;
	private void Start() {
		if(this.name.Contains("(")) {
			orig = this.transform.position;
			sp = Random.Range(-0.05f, -0.1f);
			float scl = Random.Range(0.5f, 1.25f);
			this.transform.localScale = this.transform.localScale * scl;
			this.transform.position = this.transform.position + new Vector3(0.0f, Random.Range(0.0f, 1.0f), 0.0f);
			InvokeRepeating("Check", 2.0f, 1.0f);
			StartCoroutine(Mover());
		} 
	}

	private void Update() {
		// A negative sp moves the cloud against its right axis.
		Vector3 newPos = this.transform.position + this.transform.right * sp * Time.deltaTime;
		this.transform.position = newPos;
	}

	IEnumerator Mover() {
		while(!destroi) {
			// Adds a step of Time.deltaTime·(sp − 1) every tenth of a second on top of the drift
			// from Update.
			Vector3 newPos = Vector3.Lerp(this.transform.position, this.transform.position + this.transform.right * ( sp - 1.0f), Time.deltaTime);
			this.transform.position = newPos;
			yield return new WaitForSeconds(0.1f);
		}
		CancelInvoke();
		Destroy(this.gameObject, 0.1f);
	}

	private void Check() {
		// Clones are marked for removal after drifting 10 units; Mover then removes them.
		if((this.transform.position - orig).magnitude > 10.0f) {
			destroi = true;
		}
	}
}
