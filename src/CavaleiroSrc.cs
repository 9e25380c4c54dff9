/*
 * A mounted rifleman enemy run by one coroutine state machine. After a 3 second delay, AI loops
 * over state. Most cases play animations, NavMesh moves and sounds, then call ChangeState to pick
 * the next case: INTRO, START, IDLE, SHOOT, REACT, GALLOP, POSIT, and back to START. ChangeState
 * parks the unit in WAIT while no active Player-tagged object exists. Hits arrive through
 * OnTriggerEnter and Danos, which lower health, flash a material, update the HUD and, at zero,
 * start Morreu. Sounds are picked by index into the AudioSource components, so their order on the
 * GameObject matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CavaleiroSrc : MonoBehaviour
{
	/// <summary>
	/// When false, and the object is tagged and em_espec is off, Update moves the parent to the
	/// camera position every frame.
	/// </summary>
	public bool clamp;
	public string nome;
	public Sprite foto;
	public bool morto;
	public GameObject horseman;
	public GameObject horse;
	public GameObject rifle;
	public GameObject rifle_aim;
	public GameObject tiro;
	public GameObject flash;
	public GameObject impact;
	/// <summary>
	/// Danos subtracts 10 per hit. Under em_espec it subtracts 100 for InimigoAdv and 35 for
	/// Mestre, so a Mestre goes 100, 65, 30, -5 and dies on the third hit.
	/// </summary>
	public float health = 100;
	/// <summary>
	/// Offset along a starter's forward axis. Being negative, it puts targets behind the starter,
	/// 2.3 units with the default value.
	/// </summary>
	public float recuo = -2.3f;
	/// <summary>
	/// state is the case AI runs next. estate keeps the last state other than NONE before a change.
	/// prstate holds the state put off while WAIT waits for a player.
	/// </summary>
	public PersonagemSrc.TState state;
	public PersonagemSrc.TState estate;
	public PersonagemSrc.TState prstate;
	/// <summary>
	/// Set by EnableAI. When not null, this unit drives the boss HUD, and its death ends the level
	/// in Morreu.
	/// </summary>
	public GameObject mestre;
	/// <summary>
	/// Swapped into material slot 1 of rnd01 to rnd03 for the hit flash.
	/// </summary>
	public Material cor;
	public Renderer rnd01;
	public Renderer rnd02;
	public Renderer rnd03;

	/// <summary>
	/// Set once by a lethal Danos call and never reset in this class, so every WaitWhile(() =&gt;
	/// died) in AI then holds that coroutine while Morreu moves the unit.
	/// </summary>
	bool died = false;
	/// <summary>
	/// anim drives the horse and man drives the rider; most movement flags are set on both
	/// together.
	/// </summary>
	Animator anim;
	Animator man;
	NavMeshAgent nav;
	/// <summary>
	/// Name of the starter marker targeted last. GALLOP and Morreu swap it within the pairs
	/// Starter1/Starter3 and Starter2/Starter4.
	/// </summary>
	string st_name;
	/// <summary>
	/// Rider local rotation at Start; ClearAnims restores it after Mira has turned the rider toward
	/// a player.
	/// </summary>
	Quaternion orig;
	GameSrc game;
	GameObject plr;

	// Start is called before the first frame update
	void Start()
	{
		// State starts as NONE, for which AI has no case, so the unit stays idle until EnableAI
		// sets INTRO or START.
		game = GameObject.Find ("Game").GetComponent<GameSrc> ();
		nav = GetComponent<NavMeshAgent>();
		anim = horse.GetComponent<Animator>();
		man = horseman.GetComponent<Animator>();
		state = PersonagemSrc.TState.NONE;
		orig = horseman.transform.localRotation;
		StartCoroutine(AI());
		rifle_aim.SetActive(false);
	}

	/// <summary>
	/// Checks the path first and moves only when it is PathComplete; an unreachable pos leaves the
	/// agent's earlier destination in place.
	/// </summary>
	void Destination(Vector3 pos)
	{
		var path = new UnityEngine.AI.NavMeshPath();
		nav.CalculatePath(pos, path);
		if (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete) {
			nav.SetDestination (pos);
		}
	}

	/// <summary>
	/// With a master object, the name and photo are copied to its MestreSrc and the boss HUD is
	/// shown with a full bar. Without one, the unit skips the intro gallop and starts at START.
	/// </summary>
	public void EnableAI(GameObject mst)
	{
		if (!(mst == null)) {
			mestre = mst;
			state = PersonagemSrc.TState.INTRO;
			estate = PersonagemSrc.TState.INTRO;
			MestreSrc msrc = mestre.GetComponent<MestreSrc>();
			msrc.foto = foto;
			msrc.nome = nome;
			game.hud.GetComponent<HudSrc>().mbar.value = 100;
			game.hud.GetComponent<HudSrc>().mfoto.sprite = foto;
			game.hud.GetComponent<HudSrc>().nome_m.text = nome;
			game.hud.GetComponent<HudSrc>().hudmst.gameObject.SetActive (true);
		} else {
			state = PersonagemSrc.TState.START;
		}
	}

	/// <summary>
	/// Clears every movement and shooting flag but never Die, so a dying rider keeps its death
	/// animation.
	/// </summary>
	void ClearAnims()
	{
		anim.SetBool("Trot",false);
		anim.SetBool("React",false);
		anim.SetBool("Gallop",false);
		man.SetBool("Trot",false);
		man.SetBool("React",false);
		man.SetBool("Gallop",false);
		man.SetBool("Shoot",false);
		horseman.transform.localRotation = orig;
	}

	/// <summary>
	/// Does nothing once Die is set or em_espec is on; state then stays the same and AI repeats the
	/// current case. If no Player is active, the requested state goes to prstate and WAIT polls
	/// until one appears.
	/// </summary>
	void ChangeState(PersonagemSrc.TState other)
	{
		if (!man.GetBool ("Die") && !game.em_espec) {
			bool found = false;
			GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag ("Player"); 
			foreach (GameObject plr in objectsWithTag) { 
				if (plr.activeSelf) { 
					found = true;
				}
			}
			if (found) {
				// Skipping NONE keeps estate pointing at a real earlier state.
				if (state != PersonagemSrc.TState.NONE) {
					estate = state;
				}
				state = other;
			} else {
				prstate = other;
				state = PersonagemSrc.TState.WAIT;
			}		
		}
	}

	IEnumerator AI()
	{
		// Time for EnableAI to choose INTRO or START before the loop starts.
		yield return new WaitForSeconds(3);

		while (!died) {

			switch (state) {
			case PersonagemSrc.TState.INTRO:
					{
					ClearAnims ();
					// angularSpeed 0 stops the agent from steering the facing during the entry
					// run. The target is 2.5 units behind Starter4.
					nav.stoppingDistance = 0.2f;
					nav.angularSpeed = 0;
					if (!game.em_espec) {
						nav.speed = 3;
					}
					Destination(
						GameObject.Find("Starter4").transform.position + 
						GameObject.Find("Starter4").transform.forward * -2.5f);
					if (!GetComponents<AudioSource>()[2].isPlaying) {
						GetComponents<AudioSource>()[2].Play();
					}
					anim.SetBool ("Gallop", true);
					man.SetBool ("Gallop", true);
					// The half second lets the agent speed up, because velocity is still zero
					// right after the path is set and the stop loop would end at once.
					yield return new WaitForSeconds(0.5f);
					while(nav.velocity.magnitude > 0)
					{
						yield return new WaitForSeconds(Time.deltaTime);
					}
					GetComponents<AudioSource>()[2].Stop();
					yield return new WaitForSeconds (0.1f);
					ChangeState (PersonagemSrc.TState.START);
					}break;
				case PersonagemSrc.TState.START:
					{
					ClearAnims ();
					nav.stoppingDistance = 0.2f;
					if (!game.em_espec) {
						nav.speed = 1;
					}
					rifle.SetActive (true);
					rifle_aim.SetActive (false);
					// Finds the nearest starter, within 1000 units, that has a complete path to a
					// point 0.5 units ahead of it; with <= a later starter at an equal distance
					// wins.
					float max = 1000;
					float mag = 0;
					GameObject sts = null;
					GameObject[] stss = GameObject.FindGameObjectsWithTag ("Starter"); 
					foreach (GameObject st in stss) {
						mag = (transform.position - st.transform.position).magnitude;
						if (mag <= max) {
							var path = new UnityEngine.AI.NavMeshPath();
							nav.CalculatePath(st.transform.position + st.transform.forward * 0.5f, path);
							if (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete) {
								max = mag; sts = st;
							}
						}
					}
					st_name = sts.name;
					Destination (sts.transform.position + sts.transform.forward * 0.5f);
					if (!GetComponents<AudioSource>()[0].isPlaying) {
						GetComponents<AudioSource>()[0].Play();
					}
					anim.SetBool ("Trot", true);
					man.SetBool ("Trot", true);
					yield return new WaitForSeconds (0.15f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					yield return new WaitForSeconds (0.5f);
					// Slerp clamps its t of 10 to 1, so this snaps to face the target. Zeroing x
					// and z keeps the yaw part. The loop ends once speed drops to 1 or below.
					while (nav.velocity.magnitude > 1) {
						Quaternion rot = Quaternion.Slerp (transform.rotation,
						                                  Quaternion.LookRotation (sts.transform.position + sts.transform.forward * 0.5f - transform.position),
			                                               10f);
						rot.x = 0f;
						rot.z = 0f;
						transform.rotation = rot;
						yield return new WaitForSeconds (Time.deltaTime);
					}
					yield return new WaitForSeconds (0.23f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					yield return new WaitForSeconds (0.1f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					// Once at the starter, a larger stopping distance is set and the unit takes
					// the starter's exact facing.
					nav.stoppingDistance = 0.8f;
					transform.rotation = sts.transform.rotation;
					yield return new WaitForSeconds (0.3f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					ChangeState (PersonagemSrc.TState.IDLE);
					}break;
				case PersonagemSrc.TState.IDLE:
					{
					GetComponents<AudioSource>()[0].Stop();
					rifle.SetActive (true);
					rifle_aim.SetActive (false);
					yield return new WaitForSeconds (0.3f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					ClearAnims ();
					ChangeState (PersonagemSrc.TState.SHOOT);
					}break;
				case PersonagemSrc.TState.SHOOT:
					{
					GetComponents<AudioSource>()[0].Stop();
					// The shot sound is set to start 0.5 seconds later, near the first muzzle
					// flash.
					GetComponents<AudioSource>()[3].PlayDelayed(0.5f);
					yield return new WaitForSeconds (0.3f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					ClearAnims ();
					man.SetBool ("Shoot", true);
					rifle.SetActive (false);
					rifle_aim.SetActive (true);
						GameObject tr = null;
					yield return new WaitForSeconds (1);
					if (died) {
						yield return new WaitWhile (() => died);
					}
						// Mira turns the rider toward a player before the bullet copies the muzzle
						// rotation. The bullet spawns 0.35 ahead and 0.03 above the muzzle.
						Mira ();
					if (!game.em_espec) {
							tr = Instantiate (tiro, 
							rifle_aim.transform.position + 
							new Vector3(0,0.03f,0) + 
							rifle_aim.transform.forward * 0.35f, 
							rifle_aim.transform.rotation);
						// dono marks this unit as the owner, so its own OnTriggerEnter ignores the
						// bullet.
						tr.GetComponent<TiroSrc> ().dono = gameObject;
						tr.GetComponent<AudioSource>().Play();
						FlashOn ();
					}
					yield return new WaitForSeconds (0.3f);
					// Random.Range(0, 1000) returns 0 to 999, so values 801 to 999 fire a second
					// shot: 199 in 1000, about 20 percent.
					if (Random.Range (0, 1000) > 800) {
							if (died) {
								yield return new WaitWhile (() => died);
							}
						Mira ();
						if (!game.em_espec) {
								tr = Instantiate (tiro, 
								rifle_aim.transform.position + 
								new Vector3(0,0.03f,0) + 
								rifle_aim.transform.forward * 0.35f, 
								rifle_aim.transform.rotation);
							tr.GetComponent<TiroSrc> ().dono = gameObject;
							tr.GetComponent<AudioSource>().Play();
							FlashOn ();
							yield return new WaitForSeconds (0.3f);
						}
					}
					if (died) {
						yield return new WaitWhile (() => died);
					}
					ChangeState (PersonagemSrc.TState.REACT);
					}break;
				case PersonagemSrc.TState.REACT:
					{
					ClearAnims ();
					rifle.SetActive (true);
					rifle_aim.SetActive (false);
					man.SetBool ("React", true);
					anim.SetBool ("React", true);
					GetComponents<AudioSource>()[1].Play();
					yield return new WaitForSeconds (0.7f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					// After recoiling, the unit gallops away from the starter it shot from.
					ChangeState (PersonagemSrc.TState.GALLOP);
					}break;
				case PersonagemSrc.TState.GALLOP:
					{
					if (!game.em_espec) {
						nav.speed = 3;
					}
					yield return new WaitForSeconds (0.1f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					ClearAnims ();
					// Crosses to the opposite starter: 1 to 3, 3 to 1, 2 to 4, 4 to 2, stopping
					// recuo behind it, and stores the new name for POSIT.
					if (st_name == "Starter1") {
						Destination (
							GameObject.Find ("Starter3").transform.position + 
							GameObject.Find("Starter3").transform.forward * recuo);
						st_name = "Starter3";
					} else if (st_name == "Starter3") {
							Destination (
								GameObject.Find ("Starter1").transform.position + 
								GameObject.Find("Starter1").transform.forward * recuo);
						st_name = "Starter1";
					} else if (st_name == "Starter2") {
							Destination (
								GameObject.Find ("Starter4").transform.position + 
								GameObject.Find("Starter4").transform.forward * recuo);
						st_name = "Starter4";
					} else if (st_name == "Starter4") {
							Destination (
								GameObject.Find ("Starter2").transform.position + 
								GameObject.Find("Starter2").transform.forward * recuo);
						st_name = "Starter2";
					}
					ClearAnims ();
					rifle.SetActive (true);
					GetComponents<AudioSource>()[2].Play();
					// Gallop loop on source 2, with source 4 set to play 0.35 seconds later.
					GetComponents<AudioSource>()[4].PlayDelayed(0.35f);
					rifle_aim.SetActive (false);
					man.SetBool ("Gallop", true);
					anim.SetBool ("Gallop", true);
					yield return new WaitForSeconds (0.3f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					while(nav.velocity.magnitude > 0)
					{
						yield return new WaitForSeconds (Time.deltaTime);
					}
					yield return new WaitForSeconds(0.3f);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					// Die is only set together with died in Danos; otherwise the unit moves on to
					// POSIT.
					if (man.GetBool("Die")) {
						died = true;
					} else {
						ChangeState (PersonagemSrc.TState.POSIT);
					}				
					}break;
				case PersonagemSrc.TState.POSIT:
					{
					nav.angularSpeed = 0;
					GetComponents<AudioSource>()[2].Stop();
					GetComponents<AudioSource>()[0].Play();
					rifle.SetActive (true);
					rifle_aim.SetActive (false);
					// Teleports without pathing to the other pair: from Starter1 to behind
					// Starter2, 3 to 4, 2 to 1, 4 to 3, facing that starter. START then picks the
					// nearest reachable starter again, which restarts the cycle on the new side.
					if (st_name == "Starter1") {
						transform.rotation = GameObject.Find ("Starter2").transform.rotation;
						transform.position = GameObject.Find ("Starter2").transform.position + GameObject.Find("Starter2").transform.forward * recuo;
					} else if (st_name == "Starter3") {
						transform.rotation = GameObject.Find ("Starter4").transform.rotation;
						transform.position = GameObject.Find ("Starter4").transform.position + GameObject.Find("Starter4").transform.forward * recuo;
					} else if (st_name == "Starter2") {
						transform.rotation = GameObject.Find ("Starter1").transform.rotation;
						transform.position = GameObject.Find ("Starter1").transform.position + GameObject.Find("Starter1").transform.forward * recuo;
					} else if (st_name == "Starter4") {
						transform.rotation = GameObject.Find ("Starter3").transform.rotation;
						transform.position = GameObject.Find ("Starter3").transform.position + GameObject.Find("Starter3").transform.forward * recuo;
					}
					yield return new WaitForSeconds (1);
					if (died) {
						yield return new WaitWhile (() => died);
					}
					// Turning is turned back on for the approach in START.
					nav.angularSpeed = 120;
					ChangeState (PersonagemSrc.TState.START);
					}break;
				case PersonagemSrc.TState.WAIT:
					{
					ClearAnims ();
					GetComponents<AudioSource>()[0].Stop();
					// Keeps the first active Player found. Once one exists, ChangeState(prstate)
					// resumes the put-off state and stores WAIT in estate.
					GameObject[] mplrs = GameObject.FindGameObjectsWithTag ("Player"); 
					foreach (GameObject p in mplrs) { 
						if (p.activeSelf) { 
							plr = p;
							break;
						}
					}
					if (plr == null) {
						yield return new WaitForSeconds(0.3f);
					} else {
						ChangeState (prstate);
					}
					}break;
			}
			// About one frame between passes, so states that only change state run their next case
			// right away.
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	/// <summary>
	/// Runs once from the lethal Danos call. For a boss it first ends the level: every Inimigo gets
	/// Die, the HUD and controls are hidden, time runs at 0.2, and each player is set on the
	/// terrain with its collider, NavMeshObstacle and CharacterController turned off.
	/// </summary>
	IEnumerator Morreu()
	{
        if (mestre != null) {
			StartCoroutine (mestre.GetComponent<MestreSrc> ().Morreu ());
			GameObject[] inm = GameObject.FindGameObjectsWithTag ("Inimigo");
			foreach (GameObject n in inm) {
				StartCoroutine(n.GetComponent<InimigoSrc>().Die(gameObject));
			}
			GameSrc gsrc = GameObject.Find ("Game").GetComponent<GameSrc>();
			gsrc.complete = true;
			gsrc.control1.SetActive (false);
			gsrc.control2.SetActive (false);
			gsrc.go.gameObject.SetActive (false);
			gsrc.hud.SetActive (false);
			Time.timeScale = 0.2f;

			if (!(gsrc.player1 == null)) {
				gsrc.player1.transform.position = new Vector3(
					gsrc.player1.transform.position.x, 
					Terrain.activeTerrain.SampleHeight(gsrc.player1.transform.position), 
					gsrc.player1.transform.position.z);
			}
			if (!(gsrc.player2 == null)) {
				gsrc.player2.transform.position = new Vector3(
					gsrc.player2.transform.position.x, 
					Terrain.activeTerrain.SampleHeight(gsrc.player2.transform.position), 
					gsrc.player2.transform.position.z);
			}

			GameObject[] ply = GameObject.FindGameObjectsWithTag ("Player");
			foreach (GameObject p in ply) {
				p.GetComponent<Collider>().enabled = false;
				p.GetComponent<NavMeshObstacle>().enabled = false;
				p.GetComponent<CharacterController>().enabled = false;
			}
		}
		morto = true;
		// Turning off the collider stops further trigger hits while the rider rides off.
		GetComponent<Collider>().enabled = false;
		nav.speed = 3;
		GetComponents<AudioSource>()[5].Play();
		yield return new WaitForSeconds (0.3f);
		ClearAnims ();
		// GALLOP has already set a retreat destination and swapped st_name, so only other states
		// need the cross-over move here.
		if (state != PersonagemSrc.TState.GALLOP) {
			if (st_name == "Starter1") {
				Destination (
					GameObject.Find ("Starter3").transform.position + 
					GameObject.Find("Starter3").transform.forward * recuo);
				st_name = "Starter3";
			} else if (st_name == "Starter3") {
				Destination (
					GameObject.Find ("Starter1").transform.position + 
					GameObject.Find("Starter1").transform.forward * recuo);
				st_name = "Starter1";
			} else if (st_name == "Starter2") {
				Destination (
					GameObject.Find ("Starter4").transform.position + 
					GameObject.Find("Starter4").transform.forward * recuo);
				st_name = "Starter4";
			} else if (st_name == "Starter4") {
				Destination (
					GameObject.Find ("Starter2").transform.position + 
					GameObject.Find("Starter2").transform.forward * recuo);
				st_name = "Starter2";
			}
		}
		ClearAnims ();
		rifle.SetActive (true);
		rifle_aim.SetActive (false);
		anim.SetBool ("Gallop", true);
		// Faces the destination starter with only the yaw part, then gallops only the horse
		// animator; the rider keeps Die.
		Quaternion dir = Quaternion.LookRotation (GameObject.Find(st_name).transform.position - transform.position);
		dir.x = 0f; dir.z = 0f;
		transform.rotation = dir;
		// WaitForSeconds uses scaled time, so at timeScale 0.2 this lasts 1.5 real seconds before
		// a boss restores normal speed.
		yield return new WaitForSeconds (0.3f);
		if (mestre != null) {
			Time.timeScale = 1.0f;
		}
		while(nav.velocity.magnitude > 0)
		{
			yield return new WaitForSeconds (Time.deltaTime);
		}
		// The horse is hidden once the agent stops, and the looping sounds are silenced after it.
		horse.SetActive (false);
		yield return new WaitForSeconds (0.6f);
		GetComponents<AudioSource>()[0].Stop();
		GetComponents<AudioSource>()[1].Stop();
		GetComponents<AudioSource>()[2].Stop();
		GetComponents<AudioSource>()[4].Stop();
		GetComponents<AudioSource>()[5].Stop();
		yield return new WaitForSeconds (0.6f);

		// A Mestre hands off to InterfaceSrc's completion routine; any other unit destroys its
		// parent object 0.8 seconds later.
		if (tag == "Mestre") {
			StartCoroutine(GetComponent<InterfaceSrc>().mestre.Completo());
		} else {
			Destroy(gameObject.transform.parent.gameObject, 0.8f);
		}
	}

	/// <summary>
	/// plr is the attacker: the parent of a Golpe object or a bullet's dono.
	/// </summary>
	public IEnumerator Danos(GameObject plr)
	{
		MestreSrc msrc = null;
		if (!(mestre == null)) {
			msrc = mestre.GetComponent<MestreSrc> ();
		}
		float vlr = 10;
		if (game.em_espec) {
			if (tag == "InimigoAdv") {
				vlr = 100;
			} else if (tag == "Mestre") {
				vlr = 35;
			}
		}
		health = health - vlr;
		if (health <= 0) {
			// The died guard lets only the first lethal hit start the death sequence. The impact
			// effect is removed after 0.15 seconds.
			if (!died) {
				died = true;
				ClearAnims ();
				man.SetBool ("Die", true);
				Destroy (Instantiate (impact, man.transform.position + man.transform.forward * 0.25f + new Vector3 (0, 0.05f, 0), man.transform.rotation), 0.15f);
				StartCoroutine (Morreu ());
			}
		} else {
			Cor ();
		}
		// A boss shows health on its HUD bar and hides the bar at zero; other units show a
		// per-enemy bar only when hit by a Player.
		if (!(msrc == null)) {
			if (health > 0) {
				game.hud.GetComponent<HudSrc> ().mbar.value = health;
			} else {
				game.hud.GetComponent<HudSrc> ().hudmst.SetActive (false);
			}
		} else if (plr.tag == "Player") {
			StartCoroutine (game.hud.GetComponent<HudSrc> ().InimigosBar (plr, gameObject));
		}
		if (!(msrc == null)) {
			if (health > 0) {
				game.hud.GetComponent<HudSrc> ().mbar.value = health;
			} else {
				game.hud.GetComponent<HudSrc> ().hudmst.SetActive (false);
			}
		} 

        yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Does nothing under em_espec or with no players. With two or more, it aims at index 0 or 1,
	/// picking 1 when the roll is 501 to 999, 499 times in 1000. Only the first two players are
	/// ever picked.
	/// </summary>
	void Mira()
	{
		if (!game.em_espec) {
			GameObject[] plrs = GameObject.FindGameObjectsWithTag ("Player"); 
			if (plrs.Length == 0) {
				return;
			}
			if (plrs.Length == 1) {
				Quaternion dir = Quaternion.LookRotation (plrs[0].transform.position - transform.position);
				dir.x = 0f; dir.z = 0f;
				horseman.transform.rotation = dir;
				return;
			} else {
				int rnd = 0;
				int rnd2 = Random.Range (0, 1000);
				if (rnd2 > 500) {
					rnd = 1;
				}
				Quaternion dir = Quaternion.LookRotation (plrs[rnd].transform.position - transform.position);
				dir.x = 0f; dir.z = 0f;
				horseman.transform.rotation = dir;
				return;
			}
		}
	}

	void FlashOn()
	{
		flash.gameObject.SetActive (true);
		// The flash stays on for 0.15 seconds.
		Invoke ("FlashOff", 0.15f);
	}

	void FlashOff()
	{
		flash.gameObject.SetActive (false);
	}

	void OnTriggerEnter(Collider other)
	{
		// Turning off the hitting object stops the same strike from hitting again on later
		// contacts.
		if (other.gameObject.tag == "Golpe") {
			other.gameObject.SetActive (false);
			StartCoroutine(Danos(other.transform.parent.gameObject));
		}

		// Bullets from this unit are ignored. Others lose their collider and visuals so they land
		// once, and the damage is credited to their owner.
		if (other.gameObject.tag == "Tiro") {
            if (other.GetComponent<TiroSrc>().dono != gameObject) {
                if (other != null) {
                    other.gameObject.GetComponent<Collider>().enabled = false;
                }
                if (other != null) {
                    other.GetComponent<TiroSrc>().render.SetActive(false);
                    StartCoroutine(Danos(other.GetComponent<TiroSrc>().dono));
                }
            }
		}
	}

	void Cor ()
	{
		// Renderer.materials returns a copy of the array, so each edited array is assigned back.
		// Each renderer needs at least two material slots.
		Material[] mtrs = rnd01.materials;
		mtrs [1] = cor;
		rnd01.materials = mtrs;
		Material[] mtrs2 = rnd02.materials;
		mtrs2 [1] = cor;
		rnd02.materials = mtrs2;
		Material[] mtrs3 = rnd03.materials;
		mtrs3 [1] = cor;
		rnd03.materials = mtrs3;
		// SemCor clears slot 1 after 0.07 seconds, ending the hit flash.
		Invoke( "SemCor",0.07f);
	}

	void SemCor ()
	{
		Material[] mtrs = rnd01.materials;
		mtrs [1] = null;
		rnd01.materials = mtrs;
		Material[] mtrs2 = rnd02.materials;
		mtrs2 [1] = null;
		rnd02.materials = mtrs2;
		Material[] mtrs3 = rnd03.materials;
		mtrs3 [1] = null;
		rnd03.materials = mtrs3;
	}

	// Update is called once per frame
	void Update()
	{
		if (!clamp && tag != "Untagged" && !game.em_espec) {
			transform.parent.position = 
				game.cam.gameObject.transform.position;
		}
	}
}
