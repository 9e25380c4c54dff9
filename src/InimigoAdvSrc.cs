using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the advanced enemies without an AI here (ProtegidoSrc, MachadoSrc, FaquistaSrc,
/// DomadorSrc, GiradorSrc, SumidorSrc), tagged InimigoAdv, or Mestre when a boss. EnableAI
/// engages the enemy, Danos takes its hits (strikes and shots come in through OnTriggerEnter), and
/// at 0 health it dies once, as CavaleiroSrc and VoadorSrc do.
/// </summary>
public abstract class InimigoAdvSrc : PersonagemSrc {
	[Header("Classe InimigoAdvSrc")]
	public new GameObject model;
	/// <summary>
	/// The last real state, which EspecialSrc puts back into state after freezing the enemy.
	/// </summary>
	public PersonagemSrc.TState estate;

	GameObject mestre;
	GameSrc game;

	protected void Awake() {
		// Full health, which the boss bar starts at.
		health = 100;
	}

	GameSrc Game() {
		if (game == null) {
			game = GameObject.Find ("Game").GetComponent<GameSrc> ();
		}
		return game;
	}

	// mst: the boss (MestreSrc) this enemy is, or null for a wave's enemy
	public void EnableAI(GameObject mst) {
		if (mst != null) {
			mestre = mst;
			MestreSrc msrc = mestre.GetComponent<MestreSrc> ();
			msrc.foto = foto;
			msrc.nome = nome;
			HudSrc hud = Game ().hud.GetComponent<HudSrc> ();
			hud.mbar.value = health;
			hud.mfoto.sprite = foto;
			hud.nome_m.text = nome;
			hud.hudmst.SetActive (true);
		}
		state = PersonagemSrc.TState.INTRO;
		estate = state;
	}

	public IEnumerator Danos(GameObject plr) {
		MestreSrc msrc = null;
		if (mestre != null) {
			msrc = mestre.GetComponent<MestreSrc> ();
		}
		// 10 a hit; during a special an InimigoAdv dies at once and a Mestre loses 35.
		float vlr = 10;
		if (Game ().em_espec) {
			if (tag == "InimigoAdv") {
				vlr = 100;
			} else if (tag == "Mestre") {
				vlr = 35;
			}
		}
		health = health - vlr;
		if (health <= 0 && !morreu) {
			morreu = true;
			Morreu ();
		}
		HudSrc hud = Game ().hud.GetComponent<HudSrc> ();
		if (msrc != null) {
			if (health > 0) {
				hud.mbar.value = health;
			} else {
				hud.hudmst.SetActive (false);
			}
		} else if (plr != null && plr.tag == "Player") {
			StartCoroutine (hud.InimigosBar (plr, gameObject));
		}
		yield return new WaitForSeconds (0.1f);
	}

	// A player's strike (its parent is the attacker) or a shot not its own, each taken once.
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Golpe") {
			other.gameObject.SetActive (false);
			StartCoroutine (Danos (other.transform.parent.gameObject));
		}
		if (other.gameObject.tag == "Tiro" && other.GetComponent<TiroSrc> ().dono != gameObject) {
			other.gameObject.GetComponent<Collider> ().enabled = false;
			other.GetComponent<TiroSrc> ().render.SetActive (false);
			StartCoroutine (Danos (other.GetComponent<TiroSrc> ().dono));
		}
	}

	void Morreu() {
		state = PersonagemSrc.TState.DIE;
		if (model != null && model.GetComponent<Animator> ()) {
			model.GetComponent<Animator> ().SetBool ("Die", true);
		}
		if (mestre != null) {
			// The boss's death ends the fight: the regular enemies die with it.
			StartCoroutine (mestre.GetComponent<MestreSrc> ().Morreu ());
			GameObject[] inm = GameObject.FindGameObjectsWithTag ("Inimigo");
			foreach (GameObject n in inm) {
				StartCoroutine (n.GetComponent<InimigoSrc> ().Die (gameObject));
			}
		}
		// A boss hands completion to its InterfaceSrc; any other is removed.
		if (tag == "Mestre") {
			StartCoroutine (GetComponent<InterfaceSrc> ().mestre.Completo ());
		} else {
			Destroy (gameObject);
		}
	}
}
