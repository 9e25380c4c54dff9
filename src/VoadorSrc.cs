/*
 * Drives a flying enemy with the AI coroutine started in Start. The loop idles until EnableAI sets
 * INTRO, then repeats HOVER. Each HOVER pass flies to a different waypoint, descends, turns to a
 * player, fires one short burst and rises again. Update spins the propellers and bobs the agent's
 * baseOffset around 1.1 + alt as Direc flips up every half second. Hits arrive through
 * OnTriggerEnter and go into Danos, which starts Morreu at zero health. When a mestre is set, that
 * death also ends the mestre, every Inimigo-tagged object and the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// inimigo melhor preparado - voador
public class VoadorSrc : MonoBehaviour
{
	/// <summary>
	/// When false on a tagged object, Update moves the parent to the camera position every frame,
	/// unless game.em_espec is set.
	/// </summary>
	public bool clamp;
	/// <summary>
	/// Height added on top of the 1.1 base hover offset. Subir animates it toward a target.
	/// </summary>
	public float alt;
	public string nome;
	public Sprite foto;
	public bool morto;
	public float health = 100;
	public bool letal = true;

	public GameObject model;
	public GameObject arma;
	public GameObject splat;
	public GameObject smoke;
	public GameObject tiro;
	public GameObject flash;
	public GameObject impact;

	/// <summary>
	/// state is the running AI state. estate keeps the previous non-NONE state, set by ChangeState.
	/// prstate is the state WAIT resumes once a player is active again.
	/// </summary>
	public PersonagemSrc.TState state;
	public PersonagemSrc.TState estate;
	public PersonagemSrc.TState prstate;

	public GameObject mestre;
	public Material cor;
	public Renderer rnd01;
	public Renderer rnd02;

	public List<GameObject> pontos;

	/// <summary>
	/// Set only in Danos, so Morreu starts once, and it ends the AI loop. morto is set inside
	/// Morreu and checked between the HOVER waits.
	/// </summary>
	bool died;
	Animator anim;
	NavMeshAgent nav;
	string st_name;
	Quaternion orig;
	GameSrc game;
	GameObject plr;
	GameObject ponto;
	GameObject ls_ponto;
	int evt;

	//
	// CALLBACK
	//

	void Start()
	{
		// Each half-second toggle of up switches the bob target in Update between its high and low
		// point.
		InvokeRepeating("Direc", 0.5f, 0.5f);

		game = GameObject.Find ("Game").GetComponent<GameSrc> ();
		nav = GetComponent<NavMeshAgent> ();
		anim = model.GetComponent<Animator> ();
		orig = model.transform.localRotation;
		state = PersonagemSrc.TState.NONE;

		// The switch has no NONE case, so the loop idles frame by frame until EnableAI sets INTRO.
		StartCoroutine (AI());
	}

	//
	// AUXILIARES
	//

	public GameObject helice1;
	public GameObject helice2;
	bool up = false;
	bool gira = false;
	int nxpt = 0;

	void Direc() {
		up = !up;
	}

	void Update()
	{
		// With a mestre the propellers stop once morto is set. Without one they keep spinning
		// through the death sequence.
		if (mestre != null) {
			if (!morto) {
				helice1.transform.Rotate (new Vector3(0, 0, -600) * Time.deltaTime);
				helice2.transform.Rotate (new Vector3(0, 0, 600) * Time.deltaTime);
			}
		} else {
			helice1.transform.Rotate (new Vector3(0, 0, -600) * Time.deltaTime);
			helice2.transform.Rotate (new Vector3(0, 0, 600) * Time.deltaTime);
		}

		float k = nav.baseOffset;

		if (up) {
			// Targets are 1.1 + alt ± 0.05, e.g. 1.15 and 1.05 for alt 0. At 60 fps t is about
			// 0.1, so baseOffset covers roughly a tenth of the gap each frame.
			k = Mathf.Lerp (nav.baseOffset, 1.1f + alt + 0.05f, 6 * Time.deltaTime);
		}
		else {
			k = Mathf.Lerp (nav.baseOffset, 1.1f + alt - 0.05f, 6 * Time.deltaTime);
		}

		nav.baseOffset = k;

		if (gira) {
			arma.transform.Rotate (new Vector3(0, 0, 500) * Time.deltaTime);
		}

		if (!clamp && (tag != "Untagged") && !game.em_espec)
		{
			transform.parent.position = game.cam.gameObject.transform.position;
		}
	}

	/// <summary>
	/// The destination is set only when a complete path exists. Otherwise the agent keeps its
	/// previous destination.
	/// </summary>
	void Destination(Vector3 pos) {
		NavMeshPath path = new NavMeshPath();
		nav.CalculatePath (pos, path);
		if (path.status == NavMeshPathStatus.PathComplete)
		{
			nav.SetDestination(pos);
		}
	}

	// chamado na intro
	public void EnableAI(GameObject mst) {
		// Indices 0 to 4 of this object's AudioSources are used across the class, so it needs at
		// least five.
		GetComponents<AudioSource>()[0].Play();
		// A mestre makes this a boss: the boss HUD is filled with 100, the photo and the name, and
		// then shown.
		if (mst != null)
		{
			// com predador
			mestre = mst;
			state = PersonagemSrc.TState.INTRO;
			estate = PersonagemSrc.TState.INTRO;
			// configura mestre
			var m = mestre.GetComponent<MestreSrc>();
			m.foto = foto;
			m.nome = nome;
			game.hud.GetComponent<HudSrc> ().mbar.value = 100;
			game.hud.GetComponent<HudSrc> ().mfoto.sprite = foto;
			game.hud.GetComponent<HudSrc> ().nome_m.text = nome;
			game.hud.GetComponent<HudSrc> ().hudmst.gameObject.SetActive (true);
		}
		else
		{
			state = PersonagemSrc.TState.INTRO;
		}
	}

	void ClearAnims()
	{
		anim.SetBool("Axe", false);
		anim.SetBool("Forward", false);
		anim.SetBool("Run", false);
		anim.SetBool("Kick", false);
		anim.SetBool("Launch", false);
		anim.SetBool("Taunt", false);
		model.transform.localRotation = orig;
	}

	/// <summary>
	/// Ignored once Die is set or while em_espec is set. With no active Player the requested state
	/// is parked in prstate and WAIT takes over.
	/// </summary>
	void ChangeState(PersonagemSrc.TState other)
	{
		if (anim.GetBool("Die") || game.em_espec)
			return;

		var alive = false;
		GameObject[] mplrs = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject p in mplrs)
		{
			if (p.activeSelf) {
				alive = true;
			}
		}
		if (alive) {
			if(state != PersonagemSrc.TState.NONE) {
				estate = state;
			}
			state = other;
		} else {
			prstate = other;
			state = PersonagemSrc.TState.WAIT;
		}
	}

	// callback deste script
	void Arma() {
		arma.SetActive (true);
	}

	IEnumerator CheckAttack () {
		yield return 0;
	}

	IEnumerator Splat () {
		yield return new WaitForSeconds (0.8f);
		Instantiate (splat, pontos [0].transform.position, Quaternion.LookRotation(Vector3.up));
		game.cam.GetComponent<CameraSrc> ().Shake (0.3f);
	}

	// IA
	IEnumerator AI() {
		// Nothing is checked during the first 3 s after Start.
		yield return new WaitForSeconds (3.0f);

		while (!died) {
			switch (state) {
			case PersonagemSrc.TState.INTRO:
				ClearAnims ();
				nav.stoppingDistance = 0.2f;
				nav.angularSpeed = 720f;
				if (!game.em_espec) {
					nav.speed = 2.0f;
				}
				// The first waypoint is the starting point, so HOVER's first pick will differ from
				// it.
				ponto = pontos [0];
				ls_ponto = ponto;
				yield return new WaitForSeconds (1);
				ChangeState (PersonagemSrc.TState.HOVER);
				break;
			case PersonagemSrc.TState.HOVER:
				yield return new WaitForSeconds (1);
				if (morto)
					yield break;
				StartCoroutine (Subir (10));
				letal = true;
				ls_ponto = ponto;
				GameObject tpt = ponto;
				// Random.Range(0, 4) with ints yields 0 to 3, so pontos needs at least four
				// entries. It redraws until the pick differs from the current waypoint.
				while (tpt == ponto) {
					var idx = Random.Range (0, 4);
					tpt = pontos [idx];
					if (morto)
						yield break;
				}
				ponto = tpt;
				if (morto)
					yield break;
				print (ponto.name);
				transform.rotation = ponto.transform.rotation;
				yield return new WaitForSeconds (0.5f);
				if (morto)
					yield break;
				// With turning disabled, the waypoint's rotation set above is held for the whole
				// flight.
				nav.angularSpeed = 0;
				var pts = ponto.transform.position;
				// The path is computed on the ground under the waypoint, which needs an active
				// Terrain. The hover height comes from baseOffset.
				pts.y = Terrain.activeTerrain.SampleHeight (ponto.transform.position);
				Destination (pts);
				// Gives the agent time to start moving, since a zero velocity here would end the
				// wait below at once.
				yield return new WaitForSeconds (0.1f);
				if (morto)
					yield break;
                while (nav.velocity.magnitude > 0) {
					yield return new WaitForSeconds (Time.deltaTime);
					if (morto)
						yield break;
				}
				transform.rotation = ponto.transform.rotation;
				yield return new WaitForSeconds (1);
				if (morto)
					yield break;
				// Turns to a player, then Subir(0) brings alt back down to the firing height.
				Mira (null);
				StartCoroutine (Subir (0));
				yield return new WaitForSeconds (1);
				letal = false;
				if (morto)
					yield break;
				Mira (null);
				var live = false;
				GameObject[] mplrsx = GameObject.FindGameObjectsWithTag ("Player");
				foreach (GameObject p2 in mplrsx)
				{
					if (p2.activeSelf) {
						live = true;
					}
				}
				if (live) {
					GetComponents<AudioSource> () [1].Play ();
					gira = true;
					// Tiros fires once after 0.2 s. The flash is on from 0.3 to 0.4 s and off for
					// 0.2 s in each 0.3 s cycle, until everything is cancelled a second later.
					Invoke ("Tiros", 0.2f);
					InvokeRepeating ("FlashOn", 0.3f, 0.3f);
					InvokeRepeating ("FlashOff", 0.4f, 0.3f);
				}
				yield return new WaitForSeconds (1);
				if (morto)
					yield break;
				gira = false;
				arma.GetComponent<AudioSource> ().Stop ();
				CancelInvoke ("Tiros");
				CancelInvoke ("FlashOn");
				CancelInvoke ("FlashOff");
				// The flash always ends hidden, whatever point of its cycle was cancelled.
				FlashOff ();
				yield return new WaitForSeconds (1);
				if (morto)
					yield break;
				ChangeState (PersonagemSrc.TState.HOVER);
				break;
			case PersonagemSrc.TState.WAIT:
				GameObject[] mplrs = GameObject.FindGameObjectsWithTag("Player");
				foreach (GameObject p in mplrs)
				{
					if (p.activeSelf) {
						plr = p;
						break;
					}
				}
				// plr stays null only if no player was ever chosen. Otherwise ChangeState
				// re-checks for an active player and either resumes prstate or stays in WAIT.
				if (plr == null) {
					yield return new WaitForSeconds (0.3f);
				} else {
					ChangeState (prstate);
				}
				break;
			}
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	IEnumerator Morreu() {
		StopCoroutine ("IA");

		morto = true;

		// Stops the agent where it is and ends any burst still running.
		nav.SetDestination (transform.position);
		nav.speed = 0.0f;
		gira = false;
		arma.GetComponent<AudioSource> ().Stop ();
		CancelInvoke ("Tiros");
		CancelInvoke ("FlashOn");
		CancelInvoke ("FlashOff");
		FlashOff ();

		GetComponents<AudioSource>()[2].Play();

		if (mestre != null) {
			// apaga todo mundo e morre
			StartCoroutine (mestre.GetComponent<MestreSrc>().Morreu());
			// Every Inimigo-tagged object is sent Die with this object as the argument.
			GameObject[] ls = GameObject.FindGameObjectsWithTag ("Inimigo");
			foreach (GameObject p in ls) {
				StartCoroutine (p.GetComponent<InimigoSrc>().Die(gameObject));
			}
			GetComponents<AudioSource>()[0].Stop();
			smoke.SetActive(false);
		}

		// interface
		var game = GameObject.Find ("Game").GetComponent<GameSrc> ();
		if (mestre != null) {
			game.complete = true;
			game.control1.SetActive (false);
			game.control2.SetActive (false);
			game.go.gameObject.SetActive(false);
			game.hud.SetActive (false);
			GetComponent<Collider> ().enabled = false;
			// WaitForSeconds runs on scaled time, so the 0.3 s wait below lasts 1.5 s of real time
			// at scale 0.2 before the scale returns to 1.
			if (tag == "Mestre") {
				Time.timeScale = 0.2f;
			}
			// The players' collider, obstacle and controller are switched off so nothing more
			// happens after the boss dies.
			GameObject[] mplrs = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject p in mplrs) {
				p.GetComponent<Collider> ().enabled = false;
				p.GetComponent<NavMeshObstacle> ().enabled = false;
				p.GetComponent<CharacterController> ().enabled = false;
			}
		}

		nav.speed = 0;
		nav.angularSpeed = 0;

		yield return new WaitForSeconds (0.3f);
		ClearAnims ();
		arma.SetActive (true);
		model.transform.position += new Vector3 (0, -0.2f, 0);
		anim.SetBool("Die", true);

		yield return new WaitForSeconds (0.3f);
		if (mestre != null) {
			Time.timeScale = 1;
		}

		// A plain flyer rises toward alt 20 and its parent is destroyed 1.5 s after the final
		// wait.
		if (mestre == null) {
			yield return new WaitForSeconds (0.6f);
			StartCoroutine (Subir (20));
		}

		GetComponents<AudioSource>()[1].Stop();
		yield return new WaitForSeconds (0.6f);

		if (mestre != null) {
			StartCoroutine(GetComponent<InterfaceSrc>().mestre.Completo());
		} else {
			Destroy (transform.parent.gameObject, 1.5f);
		}
	}

	IEnumerator Subir (float nova)
	{
		// Mathf.Lerp clamps t, so whenever 50 × deltaTime ≥ 1 (deltaTime ≥ 0.02) alt lands exactly
		// on nova. On shorter frames float rounding can hold it a hair short, so it is set there
		// once that close.
		while (alt != nova) {
			alt = Mathf.Lerp (alt, nova, 50 * Time.deltaTime);
			if (System.Math.Abs (alt - nova) < 0.001f) {
				alt = nova;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	public IEnumerator Danos(GameObject plr) {
		MestreSrc msrc = null;
		if (mestre != null) {
			msrc = mestre.GetComponent<MestreSrc> ();
		}
		GetComponents<AudioSource> () [3].Play ();
		GetComponents<AudioSource> () [4].PlayDelayed (0.3f);
		// From 100, the tenth hit reaches 0. The died guard keeps later hits from restarting
		// Morreu.
		health -= 10;
		if (health <= 0) {
			if (!died) {
				died = true;
				ClearAnims ();
				anim.SetBool ("Die", true);
				StartCoroutine (Morreu ());
			}
		} else {
			Cor ();
		}
		// The boss bar tracks health and hides at zero. Otherwise the enemy bar is shown only for
		// hits from a Player-tagged attacker.
		if (msrc != null) {
			if (health > 0) {
				game.hud.GetComponent<HudSrc> ().mbar.value = health;
			} else {
				game.hud.GetComponent<HudSrc> ().hudmst.SetActive (false);
			}
		} else {
			if (plr.tag == "Player") {
				StartCoroutine (game.hud.GetComponent<HudSrc> ().InimigosBar (plr, gameObject));
			}
		}
		// The agent stands still for the 0.8 s hit reaction, then its saved speed comes back. A hit
		// during a reaction leaves that to the first one, whose saved speed is not 0.
		if (anim.GetBool ("Hit")) {
			yield break;
		}
		var spd = nav.speed;
		nav.speed = 0;
		AnimarBool ("Hit", true);
		yield return new WaitForSeconds (0.8f);
		AnimarBool ("Hit", false);
		nav.speed = spd;
		yield return new WaitForSeconds (0.1f);
	}

	void Olhar() {
		var dir = Quaternion.LookRotation(plr.transform.position - transform.position);
		// Zeroing x and z of the look rotation leaves only a turn about the vertical axis, so the
		// craft does not pitch toward the player.
		dir.x = 0;
		dir.z = 0;
		transform.rotation = dir;
	}
	/// <summary>
	/// With no players it does nothing, and with one it turns to that one. With several and no
	/// last, one of the first two is chosen. Values 501 to 999 of Random.Range(0, 1000) pick index
	/// 1, which is 499 of 1000 outcomes.
	/// </summary>
	void Mira(GameObject last) {
		if (!game.em_espec) {
			GameObject[] mplrs = GameObject.FindGameObjectsWithTag ("Player");
			if (mplrs.Length == 0)
			{
				return;
			}
			else if (mplrs.Length == 1)
			{
				plr = mplrs[0];
				Olhar ();
			}
			else {
				if (last == null)
				{
					var idx = 0;
					var rnd = Random.Range(0, 1000);
					if (rnd > 500)
					{
						idx = 1;
					}
					last = mplrs[idx];
					plr = mplrs[idx];
					Olhar ();
				}
				else {
					// Turns to each player other than last in turn, ending on the final one in the
					// array.
					foreach (GameObject p in mplrs)
					{
						if (p != last) {
							plr = p;
							Olhar ();
						}
					}
				}
			}
		}
	}
	void Tiros() {
		if (!game.em_espec) {
			// The shot spawns 0.2 ahead of the weapon. Marking dono lets OnTriggerEnter ignore
			// this object's own shots.
			var t = (GameObject)Instantiate (tiro, arma.transform.position + transform.forward * 0.2f, arma.transform.rotation);
			t.GetComponent<TiroSrc> ().dono = gameObject;
			arma.GetComponent<AudioSource> ().Play ();
		}
	}
	void FlashOn() {
		if (!game.em_espec) {
			flash.gameObject.SetActive (true);
		}
	}
	void FlashOff() {
		flash.gameObject.SetActive (false);
	}

	void OnTriggerEnter (Collider other) {
		// porrada
		if (other.gameObject.tag == "Golpe")
		{
			// Deactivating the blow's object means one swing deals one hit. The damage goes to the
			// blow's parent.
			other.gameObject.SetActive (false);
			Destroy (Instantiate (impact, other.gameObject.transform.position, transform.rotation), 0.15f);
			StartCoroutine (Danos (other.gameObject.transform.parent.gameObject));
		}
		// tiro
		if (other.gameObject.tag == "Tiro")
		{
			if (other.GetComponent<TiroSrc> ().dono != gameObject)
			{
				// The shot's collider and visual are switched off so it can't hit anything more.
				other.gameObject.GetComponent<Collider> ().enabled = false;
				other.GetComponent<TiroSrc> ().render.SetActive (false);
				Destroy (Instantiate (impact, other.gameObject.transform.position, transform.rotation), 0.15f);
				Destroy (Instantiate (splat, other.gameObject.transform.position + other.gameObject.transform.forward * 0.25f, transform.rotation), 0.15f);
				StartCoroutine (Danos (other.GetComponent<TiroSrc> ().dono));
			}
		}
	}

	/// <summary>
	/// Tints slot 1 of rnd01 and slot 2 of rnd02 for 0.07 s, so their material arrays must be that
	/// long.
	/// </summary>
	void Cor() {
		var materials = rnd01.materials;
		materials[1] = cor;
		rnd01.materials = materials;
		materials = rnd02.materials;
		materials[2] = cor;
		rnd02.materials = materials;
		Invoke ("SemCor", 0.07f);
	}
	void SemCor() {
		var materials = rnd01.materials;
		materials [1] = null;
		rnd01.materials = materials;
		materials = rnd02.materials;
		materials [2] = null;
		rnd02.materials = materials;
	}

	/// <summary>
	/// After Die is set no other flag changes, so the hit reaction can't override the death
	/// animation.
	/// </summary>
	void AnimarBool(string animacao, bool vlr) {
		if (!anim.GetBool ("Die")) {
			anim.SetBool (animacao, vlr);
		}
	}
}
