/*
 * Runs a pickup that marks itself as the pegar target of a player inside its trigger, re-asserting
 * that mark until the player leaves. When PegarItem runs it hides the item, and for a Skull model
 * it adds qtd to the player's especiais, capped by GameSrc.stt_especiais, then turns on that
 * player's control and HUD. Start chooses the active model and begins a blink loop in which
 * FlashOn and FlashOff schedule each other. A qtd of -1 makes both trigger handlers ignore
 * players.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class EspecsSrc : MonoBehaviour
{
	public int qtd;
	public GameObject models;
	public List<GameObject> mds;

	public GameObject model;
	public Material flash;
	private GameObject plr;

	private GameSrc game;


	void Start ()
	{
		game = GameObject.Find ("Game").GetComponent<GameSrc> ();		
		
		// Each active entry overwrites model, so with several active the last one in list order is
		// used.
		foreach (GameObject md in mds) {
			if (md.activeSelf) {
				model = md;
			}
		}

		// With no active model the blink loop never starts and qtd keeps its inspector value.
		if (model == null) {
			return; 
		}
		if (model.name == "Skull") {
			qtd = 1;
		}
		// The random 0.2–1.2 s first delay staggers when separate items start blinking.
		Invoke ("FlashOn", Random.Range (0.2f, 1.2f));

	}

	IEnumerator ChkItem ()
	{
		// While a player stands in the trigger the claim on pegar is set again every 0.3 s, so a
		// clear made elsewhere lasts at most that long.
		while (plr != null) {
			PlayerSrc psrc = plr.GetComponent<PlayerSrc> ();
			psrc.pegar = this.gameObject;

			yield return new WaitForSeconds (0.3f);
		}
		yield return new WaitForSeconds (0.1f);
	}

	void OnTriggerEnter (Collider other)
	{
		if (qtd == -1) {
			return;
		}

		if (other.gameObject.tag == "Player") {
			plr = other.gameObject;
			StartCoroutine ("ChkItem");
		}
	}

	public IEnumerator PegarItem (GameObject plr)
	{
		// These guards also stop a second pick, because the first pass hides models and
		// models.activeSelf is then false.
		if (model != null && models.activeSelf) {

			// A player whose Animator has Fire set gets nothing, and the item stays available.
			if (!plr.GetComponent<Animator> ().GetBool ("Fire")) {
				GetComponent<Collider> ().enabled = false;
				models.SetActive (false);

				plr.GetComponent<Animator> ().SetBool ("Pick", true);

				yield return new WaitForSeconds (0.15f);

				// Worked cap: especiais 2, qtd 1 and stt_especiais 2 give 3, which is clamped back
				// to 2.
				if (model.name == "Skull" && qtd != -1) {
					plr.gameObject.GetComponent<PlayerSrc> ().especiais += qtd;
					if (plr.gameObject.GetComponent<PlayerSrc> ().especiais > game.stt_especiais) {
						plr.gameObject.GetComponent<PlayerSrc> ().especiais = game.stt_especiais;
					}
					// The pickup sound is the chosen model's clip, played through this object's
					// own AudioSource.
					GetComponent<AudioSource> ().clip = model.GetComponent<AudioSource> ().clip;
					GetComponent<AudioSource> ().Play ();

					// Two-player saves use the picking player's control and HUD (control1 or
					// control2); every other count uses controlx.
					if (PlayerPrefs.GetInt ("PLAYERS_" + game.slot) == 2) {

						(plr.GetComponent<PlayerSrc> ().id == 2 ? game.control2 : game.control1).SetActive (true);
						(plr.GetComponent<PlayerSrc> ().id == 2 ? game.menu.GetComponent<MenuSrc> ().hudp2 : game.menu.GetComponent<MenuSrc> ().hudp1).SetActive (true);
						(plr.GetComponent<PlayerSrc> ().id == 2 ? game.control2 : game.control1).GetComponent<ControlSrc> ().Especial (plr.gameObject.GetComponent<PlayerSrc> ().especiais);										

					} else {
						game.controlx.SetActive (true);
						game.menu.GetComponent<MenuSrc> ().hudp1.SetActive (true);
						game.controlx.GetComponent<ControlSrc> ().Especial (plr.gameObject.GetComponent<PlayerSrc> ().especiais);
					}




					// Destruction waits 0.85 s of scaled time, which keeps this AudioSource alive
					// meanwhile.
					Destroy (this.gameObject, 0.85f);

				}
				// Pick is reset 0.15 s after it was set, whether or not the model was a Skull.
				plr.GetComponent<Animator> ().SetBool ("Pick", false);
			} // se nao estiver atirando
		}
		yield return new WaitForSeconds (0.1f);
	}

	void OnTriggerExit (Collider other)
	{
		if (qtd == -1) {
			return;
		}
		if (model != null) {
			if (other.gameObject.tag == "Player") {
				if (plr == other.gameObject) {
					plr.GetComponent<PlayerSrc> ().pegar = null;
					plr = null;
					// ChkItem was started by name, so this stops every loop it has running.
					StopCoroutine ("ChkItem");
				} else if (other.gameObject.GetComponent<PlayerSrc> ().pegar == gameObject) {
					// A player who stood here before the other one came leaves with it unmarked.
					other.gameObject.GetComponent<PlayerSrc> ().pegar = null;
				}

			}
		}
	}

	private void FlashOn ()
	{
		// Renderer.materials returns a copy of the array, so the edited array must be assigned
		// back; the renderer needs at least two material slots.
		Material[] mats = model.GetComponent<Renderer> ().materials;
		mats [1] = flash;
		model.GetComponent<Renderer> ().materials = mats;

		Invoke ("FlashOff", 0.1f);
	}

	private void FlashOff ()
	{
		Material[] mats = model.GetComponent<Renderer> ().materials;
		mats [1] = null;
		model.GetComponent<Renderer> ().materials = mats;
		// The flash lasts 0.1 s and the gap lasts 1.0 s, giving a 1.1 s blink cycle.
		Invoke ("FlashOn", 1.0f);
	}

}
