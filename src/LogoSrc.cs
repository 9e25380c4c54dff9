/*
 * Plays the logo's On animation for 0.6 s after a 0.3 s delay, then waits one more second and
 * loads the Menu scene, about 1.9 s after start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoSrc : MonoBehaviour {
	public GameObject logo;

	void Start() {
		StartCoroutine(Anim());
	}

	IEnumerator Anim() {
		yield return new WaitForSeconds(0.3f);
		logo.GetComponent<Animator>().SetBool("On", true);
		yield return new WaitForSeconds(0.6f);
		logo.GetComponent<Animator>().SetBool("On", false);
		yield return new WaitForSeconds(1.0f);
		Menu();
	}

	void Menu() {
		SceneManager.LoadScene("Menu");
	}
}
