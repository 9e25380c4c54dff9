/*
 * Turns a marker toward the main camera around the vertical axis and lets its image drift down,
 * snapping it back every 0.8 s. The parent is removed on player contact or after duracao seconds.
 */
using UnityEngine;

public class MarkSrc : MonoBehaviour {
	public GameObject imgMark;
	public float duracao;
	private Vector3 orig;

	void Start() {
		Quaternion rotation = Quaternion.LookRotation(Camera.main.transform.position - transform.position);
		rotation.x = 0;
		rotation.z = 0;
		transform.rotation = rotation;

		orig = imgMark.transform.localPosition;
		InvokeRepeating("Lado", 0.8f, 0.8f);

		if (duracao != 0)
			Destroy(transform.parent.gameObject, duracao);
	}

	void Update() {
		imgMark.transform.localPosition += Vector3.up * -0.4f * Time.deltaTime;
	}

	void Lado() {
		imgMark.transform.localPosition = orig;
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player")
			Destroy(transform.parent.gameObject);
	}
}
