/*
 * Works as a pickup that heals a player or adds a continue, depending on its active child model.
 * While a player stands in the trigger, a coroutine keeps writing this object into that player's
 * pegar field, and leaving clears it. PegarItem hides the item, applies a capped effect, plays the
 * model's sound and destroys the object. A life of -1 makes both triggers ignore players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LifesSrc : MonoBehaviour {
	public int life;
	public string nome;
	public GameObject models;

	public List<GameObject> mds;
	public GameObject model;
	public Material flash;

	private GameObject plr;
	private GameSrc game;
	
	void Start() {
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		// If several models are active, the last one in the list wins. If model ends up null,
		// Start returns before the flashing starts.
		foreach (GameObject md in mds) {
			if (md.activeSelf == true)
				model = md;
		}
		if (model == null)
			return;
		// A Bottle heals 30 and a Life heals 100; any other model keeps the Inspector value.
		if (model.name == "Bottle")
			life = 30;
		if (model.name == "Life")
			life = 100;
		Invoke("FlashOn", Random.Range(0.2f, 1.2f));
	}

	IEnumerator ChkItem() {
		while (plr != null) {
			PlayerSrc psrc = plr.GetComponent<PlayerSrc>();
			psrc.pegar = gameObject;
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(0.1f);
	}

	void OnTriggerEnter(Collider other) {
		if (life == -1)
			return;
		if (other.gameObject.tag == "Player") {
			plr = other.gameObject;
			StartCoroutine("ChkItem");
		}
	}

	public IEnumerator PegarItem(GameObject plr) {
		// Once the item is taken, models is hidden, so later calls do nothing. Nothing happens
		// while the player's Fire flag is set.
		if (model != null && models.activeSelf == true && plr.GetComponent<Animator>().GetBool("Fire") == false) {
			GetComponent<Collider>().enabled = false;
			models.SetActive(false);

			plr.GetComponent<Animator>().SetBool("Pick", true);
			yield return new WaitForSeconds(0.15f);
			if (model.name == "Life" || model.name == "Bottle") {
				if (life != -1) {
					plr.gameObject.GetComponent<PlayerSrc>().health += life;
					// Example: health 85 plus a Bottle's 30 gives 115, which is capped to 100.
					if (plr.gameObject.GetComponent<PlayerSrc>().health > 100f)
						plr.gameObject.GetComponent<PlayerSrc>().health = 100f;

					GetComponent<AudioSource>().clip = model.GetComponent<AudioSource>().clip;
					GetComponent<AudioSource>().Play();

					Destroy(gameObject, 0.85f);
				}
			}
			else if (model.name == "Boots" || model.name == "Hat") {
				plr.gameObject.GetComponent<PlayerSrc>().continues += 1;
				if (plr.gameObject.GetComponent<PlayerSrc>().continues > game.stt_continues)
					plr.gameObject.GetComponent<PlayerSrc>().continues = game.stt_continues;

				GetComponent<AudioSource>().clip = model.GetComponent<AudioSource>().clip;
				GetComponent<AudioSource>().Play();

				Destroy(gameObject, 0.85f);
			}
			plr.GetComponent<Animator>().SetBool("Pick", false);
		}
		yield return new WaitForSeconds(0.1f);
	}

	void OnTriggerExit(Collider other) {
		if (life == -1)
			return;
		if (model != null && other.gameObject.tag == "Player" && plr == other.gameObject) {
			plr.GetComponent<PlayerSrc>().pegar = null;
			plr = null;
			StopCoroutine("ChkItem");
		} else if (model != null && other.gameObject.tag == "Player" && other.gameObject.GetComponent<PlayerSrc>().pegar == gameObject) {
			// A player who stood here before the other one came leaves with it unmarked.
			other.gameObject.GetComponent<PlayerSrc>().pegar = null;
		}
	}

	/// <summary>
	/// Needs at least two materials. Slot 1 holds flash for 0.1 s, then stays empty for 1 s, and
	/// this repeats.
	/// </summary>
	void FlashOn() {
		Material[] mts = model.GetComponent<Renderer> ().materials;
		mts[1] = flash;
		model.GetComponent<Renderer> ().materials = mts;
		Invoke("FlashOff", 0.1f);
	}

	void FlashOff() {
		Material[] mts = model.GetComponent<Renderer> ().materials;
		mts[1] = null;
		model.GetComponent<Renderer> ().materials = mts;
		Invoke("FlashOn", 1f);
	}
}
