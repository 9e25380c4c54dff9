/*
 * Runs a boss encounter. Introducao is the entry point: it mutes the level music, walks the
 * players to marker objects, plays a camera and dialogue intro, wakes the boss and starts the
 * enemy waves in inimigos. Update drives the walk and the music fades, and talks to the coroutine
 * through the walk, ok, music_off and music_on flags. Completo runs the victory sequence and hands
 * the reward to the completion screen; Morreu marks the boss as dead. With direto set, the intro
 * is skipped and Completo starts at once; with semMover set, the players are neither walked nor
 * repositioned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MestreSrc : MonoBehaviour {

	/// <summary>
	/// When true, Introducao skips the poster, the cutscene and the dialogue and goes straight to
	/// Completo.
	/// </summary>
	public bool direto;
	/// <summary>
	/// When true, the players are not walked to their marks at the start, nor snapped to the ground
	/// and turned to the camera at the end.
	/// </summary>
	public bool semMover;
	public float reward;
	public string nome;
	public Sprite foto;
	public GameObject cartaz;
	/// <summary>
	/// Fills the poster's reward, name and photo and then shows it. Introducao calls it by name 1.5
	/// seconds later, so it shows the nome and foto copied from the boss after the Invoke was
	/// scheduled. Example: reward 250 gives the text "$ 250".
	/// </summary>
	private void Cartaz() {
		cartaz.GetComponent<CartazSrc>().recompensa.text = "$ " + reward.ToString();
		cartaz.GetComponent<CartazSrc>().nome.text = nome;
		cartaz.GetComponent<CartazSrc>().foto.sprite = foto;
		cartaz.SetActive(true);
	}

	public bool morto;
	/// <summary>
	/// Dialogue lines: PX and MX are used when only one player is active, and Me, P1 and P2 when
	/// both are.
	/// </summary>
	public string dialogPX;
	public string dialogMX;
	public string dialogP1;
	public string dialogP2;
	public string dialogMe;
	public GameObject inimigo;
	/// <summary>
	/// Each entry gives an enemy, its wave and its delay; Spawns starts them all.
	/// </summary>
	public List<SpawnSrc> inimigos;

	/// <summary>
	/// Fade flags that Update reads every frame: music_off fades the level music down, and music_on
	/// fades it back up toward music_vol.
	/// </summary>
	protected bool music_off;
	protected bool music_on;
	/// <summary>
	/// Sets exactly one of the two fade flags, so each call starts a fade in one direction.
	/// </summary>
	public void Music(bool vlr) {
		if(vlr) {
			music_on = true;
			music_off = false;
		} else {
			music_on = false;
			music_off = true;
		}
	}

	protected GameSrc game;
	/// <summary>
	/// Guards Completo so that its victory sequence runs once even when it is started more than
	/// once.
	/// </summary>
	private bool cpl;
	private GameObject obj_p1;
	private GameObject obj_p2;
	private bool walk;
	private bool slide;
	/// <summary>
	/// ok1 and ok2 mark each player as arrived at its mark; ok, which is both of them together,
	/// releases the wait in Introducao.
	/// </summary>
	private bool ok, ok1, ok2;
	/// <summary>
	/// Volume of the level music before the intro muted it; the music_on fade aims at this value.
	/// </summary>
	private float music_vol;

	private AudioSource aud;

	private int curr_plr;
	/// <summary>
	/// Needs objects named "Game" and "Music" in the scene. Update's music fade uses aud, so it
	/// relies on this coroutine having run first.
	/// </summary>
	public IEnumerator Introducao() {
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		aud = GameObject.Find("Music").GetComponent<AudioSource>();
		music_vol = aud.volume;
		aud.volume = 0.0f;
		if (direto) {
			//Camera
			game.cam.GetComponent<CameraSrc>().free = true;
			game.cam.GetComponent<CameraSrc>().blockf.SetActive(false);
		}
		if(!direto){
			//Cartaz
			Invoke("Cartaz", 1.5f);
			inimigo.tag = "Mestre";
			inimigo.SetActive(true);
			inimigo.AddComponent<InterfaceSrc>();
			inimigo.GetComponent<InterfaceSrc>().mestre = this;
			//Nome e Foto
			if (inimigo.GetComponent<CavaleiroSrc>()) { 		nome = inimigo.GetComponent<CavaleiroSrc>().nome;		foto = inimigo.GetComponent<CavaleiroSrc>().foto; }
			if (inimigo.GetComponent<ProtegidoSrc>()) { 		nome = inimigo.GetComponent<ProtegidoSrc>().nome;		foto = inimigo.GetComponent<ProtegidoSrc>().foto; }
			if (inimigo.GetComponent<FaquistaSrc>()) { 			nome = inimigo.GetComponent<FaquistaSrc>().nome;		foto = inimigo.GetComponent<FaquistaSrc>().foto; }
			if (inimigo.GetComponent<MachadoSrc>()) { 			nome = inimigo.GetComponent<MachadoSrc>().nome;			foto = inimigo.GetComponent<MachadoSrc>().foto; }
			if (inimigo.GetComponent<DomadorSrc>()) { 			nome = inimigo.GetComponent<DomadorSrc>().nome;			foto = inimigo.GetComponent<DomadorSrc>().foto; }
			if (inimigo.GetComponent<GiradorSrc>()) { 			nome = inimigo.GetComponent<GiradorSrc>().nome;			foto = inimigo.GetComponent<GiradorSrc>().foto; }
			if (inimigo.GetComponent<VoadorSrc>()) { 			nome = inimigo.GetComponent<VoadorSrc>().nome;			foto = inimigo.GetComponent<VoadorSrc>().foto; }
			if (inimigo.GetComponent<SumidorSrc>()) { 			nome = inimigo.GetComponent<SumidorSrc>().nome;			foto = inimigo.GetComponent<SumidorSrc>().foto; }
		}
		//Players
		string mestre_str = "Mestre";
		string pos_p1 = string.Empty;
		string pos_p2 = string.Empty;
		// Resetting ordas to 0 makes wave 0 of inimigos the first to start once Spawns runs at the
		// end.
		game.hud.SetActive(false);
		game.ordas = 0;
		// With one player, both marks are "Mestre_0" and curr_plr is the active player; if both
		// player objects are active, player 2 wins.
		if (game.plrs == 1) {
			if (game.player1.activeSelf) { curr_plr = 1; }
			if (game.player2.activeSelf) { curr_plr = 2; }
			pos_p1 = mestre_str + "_0";
			pos_p2 = mestre_str + "_0";
		} else {
			// With two players, player 1 takes the nearer of "Mestre_1" and "Mestre_2", and a tie
			// goes to "Mestre_1". Player 2 gets the other mark further down.
			if((GameObject.Find(mestre_str + "_1").transform.position - game.player1.transform.position).magnitude <= (GameObject.Find(mestre_str + "_2").transform.position - game.player1.transform.position).magnitude) {
				pos_p1 = mestre_str + "_1";
			} else {
				pos_p1 = mestre_str + "_2";
			}
		}
		PlayerSrc psrc1 = null;
		PlayerSrc psrc2 = null;
		if(game.player1 != null) {
			if (game.player1.activeSelf) {
				psrc1 = game.player1.GetComponent<PlayerSrc>();
				game.control1.SetActive(false);
				// Cancels the player's current action, jump and run so the player stands still
				// before the walk.
				StartCoroutine(psrc1.Acao(false));
				psrc1.Pular(false);
				psrc1.Correr(false);
				game.player1.GetComponent<Animator>().SetBool("Run", false);
				game.player1.GetComponent<Animator>().SetBool("Forward", false);
			}
		}
		if(game.player2 != null) {
			if(game.player2.activeSelf) {
				game.control2.SetActive(false);
				psrc2 = game.player2.GetComponent<PlayerSrc>();
				StartCoroutine(psrc2.Acao(false));
				psrc2.Pular(false);
				psrc2.Correr(false);
				game.player2.GetComponent<Animator>().SetBool("Run", false);
				game.player2.GetComponent<Animator>().SetBool("Forward", false);
				if(game.plrs == 2) {
					if(pos_p1 == mestre_str + "_1") {
						pos_p2 = mestre_str + "_2";
					} else {
						pos_p2 = mestre_str + "_1";
					}
				}
			}
		}
		// As for player 2, a player 1 not in play (on a continue panel) has no mark to walk to.
		obj_p1 = psrc1 != null ? GameObject.Find(pos_p1) : null;
		obj_p2 = GameObject.Find(pos_p2);
		if(!direto) { game.blacks.SetActive(true); }
		yield return new WaitForSeconds(0.1f);
		// Starts fading the level music toward silence while the intro plays.
		music_off = true;
		if(!semMover) {
			// From here Update steers the players each frame until ok turns true.
			walk = true;
			if (psrc1 != null) {
				game.player1.GetComponent<Animator>().SetBool("Forward", true);
				psrc1.PassosOff();
				// Footstep sounds repeat every half second while a player walks; player 2's start
				// 0.1 seconds after player 1's.
				psrc1.InvokeRepeating("PassosOn", 0.5f, 0.5f);
			}
			if(psrc2 != null) {
				game.player2.GetComponent<Animator>().SetBool("Forward", true);
				psrc2.PassosOff();
				psrc2.InvokeRepeating("PassosOn", 0.6f, 0.5f);
			}
			// Update releases this wait once every player with a mark has reached it.
			yield return new WaitUntil(() => ok);
		}
		//Camera
		if (!direto){
			walk = false;
			yield return new WaitForSeconds(0.1f);
			//Camera
			game.cam.GetComponent<CameraSrc>().free = true;
			// The block lock is released again at the end of the cutscene.
			GameObject.Find("Blocks").GetComponent<BlocksSrc>().Lock(true);
			if (game.plrs == 1) {
				if(curr_plr == 1) {
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.position = game.player1.transform.position;
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.LookAt(inimigo.transform);
					// Puts the cutscene camera at the midpoint between the player and the boss,
					// facing the boss. It starts at the player, looks at the boss and moves
					// forward half the distance. Example: a boss 8 units away moves the camera 4
					// units.
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.position += game.cam.GetComponent<CameraSrc>().cb_cam.transform.forward*((game.player1.transform.position - inimigo.transform.position).magnitude/2.0f);
					game.player1.GetComponent<PlayerSrc>().locked = false;
				}
				if (curr_plr == 2) {
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.position = game.player2.transform.position;
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.LookAt(inimigo.transform);
					game.cam.GetComponent<CameraSrc>().cb_cam.transform.position += game.cam.GetComponent<CameraSrc>().cb_cam.transform.forward * ((game.player2.transform.position - inimigo.transform.position).magnitude / 2.0f);
					game.player2.GetComponent<PlayerSrc>().locked = false;
				}
			} else {
				// With two players, the camera is framed from player 1 alone.
				game.cam.GetComponent<CameraSrc>().cb_cam.transform.position = game.player1.transform.position;
				game.cam.GetComponent<CameraSrc>().cb_cam.transform.LookAt(inimigo.transform);
				game.cam.GetComponent<CameraSrc>().cb_cam.transform.position += game.cam.GetComponent<CameraSrc>().cb_cam.transform.forward * ((game.player1.transform.position - inimigo.transform.position).magnitude / 2.0f);
				game.player1.GetComponent<PlayerSrc>().locked = false;
				game.player2.GetComponent<PlayerSrc>().locked = false;
			}
			slide = false;
			// Boss music plays only when neither the music nor all sound is switched off in
			// PlayerPrefs.
			if (PlayerPrefs.GetInt("OFF_MUSIC") == 0 && PlayerPrefs.GetInt("OFF_ALL") == 0) {
				GetComponents<AudioSource>()[0].PlayDelayed(0.2f);
				GetComponents<AudioSource>()[0].pitch = 1.1f;
			}
			yield return new WaitForSeconds(0.2f);
			// The players freeze in pose during the dialogue; their animators get speed 1 again
			// just before control returns.
			if(psrc1 != null) { psrc1.gameObject.GetComponent<Animator>().speed = 0.0f; }
			if(psrc2 != null) { psrc2.gameObject.GetComponent<Animator>().speed = 0.0f; }
			yield return new WaitForSeconds(1.0f);
			// The two-player dialogue runs only when both players are active; any other case uses
			// the single-player lines, said by the active player.
			if (psrc1 == null || psrc2 == null) {
				// Each dialogue line gets five seconds before the next one, and the last
				// two-player line gets four.
				game.hud.GetComponent<HudSrc>().Dialog(inimigo, 2, dialogMX, true);
				yield return new WaitForSeconds(5.0f);
				game.hud.GetComponent<HudSrc>().Dialog(psrc1 != null ? game.player1 : game.player2, 1, dialogPX, true);
				yield return new WaitForSeconds(5.0f);
			} else {
				game.hud.GetComponent<HudSrc>().Dialog(inimigo, 2, dialogMe, true);
				yield return new WaitForSeconds(5.0f);
				game.hud.GetComponent<HudSrc>().Dialog(game.player1, 1, dialogP1, true);
				yield return new WaitForSeconds(5.0f);
				game.hud.GetComponent<HudSrc>().Dialog(game.player2, 2, dialogP2, true);
				yield return new WaitForSeconds(4.0f);
			}
			// Wakes the boss, passing this object to whichever of these components the boss
			// carries.
			if (inimigo.GetComponent<CavaleiroSrc>()) { inimigo.GetComponent<CavaleiroSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<ProtegidoSrc>()) { inimigo.GetComponent<ProtegidoSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<FaquistaSrc>()) { inimigo.GetComponent<FaquistaSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<GiradorSrc>()) { inimigo.GetComponent<GiradorSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<MachadoSrc>()) { inimigo.GetComponent<MachadoSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<DomadorSrc>()) { inimigo.GetComponent<DomadorSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<VoadorSrc>()) { inimigo.GetComponent<VoadorSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<SumidorSrc>()) { inimigo.GetComponent<SumidorSrc>().EnableAI(this.gameObject); }
			if (inimigo.GetComponent<InimigoSrc>()) { inimigo.GetComponent<InimigoSrc>().EnableAI(this.gameObject); }
			//Huditens
			game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);
			game.hud.GetComponent<HudSrc>().clock.SetActive(false);
			game.hud.SetActive(true);
			// The camera goes back to following the players within clamped bounds.
			game.cam.GetComponent<FollowTarget>().direcX = TDirecX.CLAMP;
			game.cam.GetComponent<FollowTarget>().direcZ = TDirecZ.CLAMP;
			game.cam.GetComponent<CameraSrc>().free = false;
			game.blacks.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			// Clearing both flags stops any fade and leaves the level music at whatever volume it
			// had reached.
			music_off = false;
			music_on = false;
			yield return new WaitForSeconds(1.5f);
			music_on = false;
			if (psrc1 != null) { psrc1.gameObject.GetComponent<Animator>().speed = 1.0f; psrc1.CreateSpawn(); }
			if (psrc2 != null) { psrc2.gameObject.GetComponent<Animator>().speed = 1.0f; psrc2.CreateSpawn(); }
			if (game.plrs == 1) {
				if (curr_plr == 1) {
					game.control1.SetActive(true);
				}
				if (curr_plr == 2) {
					game.control2.SetActive(true);
				}
			} else {
				// Only the players active at the start get their controls back, not one on a
				// continue panel.
				if (psrc1 != null) {
					game.control1.SetActive(true);
				}
				if (psrc2 != null) {
					game.control2.SetActive(true);
				}
			}
			GameObject.Find("Blocks").GetComponent<BlocksSrc>().Lock(false);
		}
		//Completo
		if (direto) {
			StartCoroutine(Completo());
		}
		//Spawns
		Spawns();
	}
	/// <summary>
	/// Each frame: while walk is set, steers the players toward their marks and updates ok;
	/// separately, applies any music fade.
	/// </summary>
	private void Update() {
		if(walk) {
			// In single-player mode, the player to walk is whichever one game.curr names.
			curr_plr = game.curr;
			if(game.plrs == 1) {
				if (curr_plr == 1) {
					// A missing mark or an arrived player 1 sets both flags, so in single-player
					// mode ok turns true on the frame after arrival.
					if(obj_p1 != null && !ok1) {
						game.player1.GetComponent<Animator>().SetBool("Run", false);
						game.player1.GetComponent<Animator>().SetBool("Fire", false);
						game.player1.GetComponent<PlayerSrc>().locked = true;
						game.player1.GetComponent<Animator>().SetBool("Forward", true);
						// Turns smoothly toward the mark at rate 10·deltaTime, then zeroes the
						// quaternion's x and z parts so that only the turn about the vertical is
						// kept.
						Quaternion rot = Quaternion.Slerp(game.player1.transform.rotation, Quaternion.LookRotation((obj_p1.transform.position - game.player1.transform.position)), 10.0f * Time.deltaTime);
						rot.x = 0.0f; rot.z = 0.0f;
						game.player1.transform.rotation = rot;
						// Moves 0.7 units per second along the facing. Arrival within 0.1 units
						// snaps the player to the mark's rotation and stops the footsteps.
						// Example: a mark 3.5 units away takes about 5 seconds to reach.
						game.player1.transform.position = game.player1.transform.position + game.player1.transform.forward * 0.7f * Time.deltaTime;
						if ((game.player1.transform.position - obj_p1.transform.position).magnitude <= 0.1f) {
							ok1 = true;
							game.player1.transform.rotation = obj_p1.transform.rotation;
							game.player1.GetComponent<Animator>().SetBool("Forward", false);
							game.player1.GetComponent<PlayerSrc>().CancelInvoke("PassosOn");
							game.player1.GetComponent<PlayerSrc>().PassosOff();
						}
					} else {
						ok1 = true;
						ok2 = true;
					}
				}
				if(curr_plr == 2) {
					if (obj_p2 != null && !ok2) {
						game.player2.GetComponent<Animator>().SetBool("Run", false);
						game.player2.GetComponent<Animator>().SetBool("Fire", false);
						game.player2.GetComponent<PlayerSrc>().locked = true;
						game.player2.GetComponent<Animator>().SetBool("Forward", true);
						Quaternion rot = Quaternion.Slerp(game.player2.transform.rotation, Quaternion.LookRotation((obj_p2.transform.position - game.player2.transform.position)), 10.0f * Time.deltaTime);
						rot.x = 0.0f; rot.z = 0.0f;
						game.player2.transform.rotation = rot;
						game.player2.transform.position = game.player2.transform.position + game.player2.transform.forward * 0.7f * Time.deltaTime;
						if ((game.player2.transform.position - obj_p2.transform.position).magnitude <= 0.1f) {
							ok2 = true;
							game.player2.transform.rotation = obj_p2.transform.rotation;
							game.player2.GetComponent<Animator>().SetBool("Forward", false);
							game.player2.GetComponent<PlayerSrc>().CancelInvoke("PassosOn");
							game.player2.GetComponent<PlayerSrc>().PassosOff();
						}
					} else {
						ok1 = true;
						ok2 = true;
					}
				}
			} else {
				// With two players, each one walks independently, and a player without a mark
				// counts as arrived.
				if (obj_p1 != null && !ok1) {
					game.player1.GetComponent<Animator>().SetBool("Run", false);
					game.player1.GetComponent<Animator>().SetBool("Fire", false);
					game.player1.GetComponent<PlayerSrc>().locked = true;
					game.player1.GetComponent<Animator>().SetBool("Forward", true);
					Quaternion rot = Quaternion.Slerp(game.player1.transform.rotation, Quaternion.LookRotation((obj_p1.transform.position - game.player1.transform.position)), 10.0f * Time.deltaTime);
					rot.x = 0.0f; rot.z = 0.0f;
					game.player1.transform.rotation = rot;
					game.player1.transform.position = game.player1.transform.position + game.player1.transform.forward * 0.7f * Time.deltaTime;
					if ((game.player1.transform.position - obj_p1.transform.position).magnitude <= 0.1f) {
						ok1 = true;
						game.player1.transform.rotation = obj_p1.transform.rotation;
						game.player1.GetComponent<Animator>().SetBool("Forward", false);
						game.player1.GetComponent<PlayerSrc>().CancelInvoke("PassosOn");
						game.player1.GetComponent<PlayerSrc>().PassosOff();
					}
				} else {
					ok1 = true;
				}
				if (obj_p2 != null && !ok2) {
					game.player2.GetComponent<Animator>().SetBool("Run", false);
					game.player2.GetComponent<Animator>().SetBool("Fire", false);
					game.player2.GetComponent<PlayerSrc>().locked = true;
					game.player2.GetComponent<Animator>().SetBool("Forward", true);
					Quaternion rot = Quaternion.Slerp(game.player2.transform.rotation, Quaternion.LookRotation((obj_p2.transform.position - game.player2.transform.position)), 10.0f * Time.deltaTime);
					rot.x = 0.0f; rot.z = 0.0f;
					game.player2.transform.rotation = rot;
					game.player2.transform.position = game.player2.transform.position + game.player2.transform.forward * 0.7f * Time.deltaTime;
					if ((game.player2.transform.position - obj_p2.transform.position).magnitude <= 0.1f) {
						ok2 = true;
						game.player2.transform.rotation = obj_p2.transform.rotation;
						game.player2.GetComponent<Animator>().SetBool("Forward", false);
						game.player2.GetComponent<PlayerSrc>().CancelInvoke("PassosOn");
						game.player2.GetComponent<PlayerSrc>().PassosOff();
					}
				} else {
					ok2 = true;
				}
			}
			ok = ok1 && ok2;
		}
		if(music_off) {
			// Exponential fade: each frame closes a share of Time.deltaTime·0.5 of the gap.
			// Example: at 60 fps that is about 0.8 percent per frame, which halves the volume in
			// roughly 1.4 seconds.
			aud.volume = Mathf.Lerp(aud.volume, 0.0f, Time.deltaTime * 0.5f);
		}
		if (music_on) {
			// Fades back up twice as fast, toward the volume saved in Introducao.
			aud.volume = Mathf.Lerp(aud.volume, music_vol, Time.deltaTime * 1.0f);
		}
	}
	/// <summary>
	/// Victory sequence. After one second it marks the level complete, stops the boss music, poses
	/// the players and starts the reward count; because of cpl, later calls do nothing.
	/// </summary>
	public IEnumerator Completo() {
		yield return new WaitForSeconds(1.0f);
		if(!cpl) {
			cpl = true;
			game.complete = true;
			GetComponents<AudioSource>()[0].Stop();
			if (game.plrs == 1) {
			} else {
				// A player who is inactive while neither the game-over nor the continue panel is
				// showing is waited for until that player is back in play.
				if (!game.player1.activeSelf) {
					if (!game.menu.GetComponent<MenuSrc>().overp1.activeSelf && !game.menu.GetComponent<MenuSrc>().contp1.activeSelf) {
						yield return new WaitUntil(() => game.player1.activeSelf);
					}
				}
				if (!game.player2.activeSelf) {
					if (!game.menu.GetComponent<MenuSrc>().overp2.activeSelf && !game.menu.GetComponent<MenuSrc>().contp2.activeSelf) {
						yield return new WaitUntil(() => game.player2.activeSelf);
					}
				}
			}
			// Extra height above the terrain: level "B" raises the players by 0.3 instead of 0.01.
			float alt = 0.01f;
			if(game.level == "B") { alt = 0.3f; }
			game.hud.SetActive(false);
			game.control1.SetActive(false);
			PlayerSrc psrc1 = game.player1.GetComponent<PlayerSrc>();
			StartCoroutine(psrc1.Acao(false));
			psrc1.Pular(false);
			game.player1.GetComponent<Animator>().SetBool("Run", false);
			game.player1.GetComponent<Animator>().SetBool("Forward", false);
			game.player1.GetComponent<Animator>().SetBool("Fire", false);
			game.player1.GetComponent<Animator>().SetBool("Die", false);
			// Snaps the player to the terrain surface underneath, plus alt.
			if(!semMover) { game.player1.transform.position = new Vector3(game.player1.transform.position.x, Terrain.activeTerrain.SampleHeight(game.player1.transform.position) + alt, game.player1.transform.position.z); }
			if (!semMover) {
				// Turns the player to face the camera and keeps only the yaw part of the rotation.
				Quaternion rot = Quaternion.LookRotation(game.cam.transform.position - game.player1.transform.position);
				rot.x = 0.0f; rot.z = 0.0f;
				game.player1.transform.rotation = rot;
				game.player1.GetComponent<Animator>().SetBool("Crouch", false);
				game.player1.GetComponent<Animator>().SetBool("Win", true);
			}
			psrc1.CancelInvoke("PassosOn");
			psrc1.PassosOff();
			if(game.player2 != null) {
				// Player 2 is posed only when the save slot records two players.
				if(PlayerPrefs.GetInt("PLAYERS_" + game.slot) == 2) {
					game.control2.SetActive(false);
					PlayerSrc psrc2 = game.player2.GetComponent<PlayerSrc>();
					StartCoroutine(psrc2.Acao(false));
					psrc2.Pular(false);
					game.player2.GetComponent<Animator>().SetBool("Run", false);
					game.player2.GetComponent<Animator>().SetBool("Forward", false);
					game.player2.GetComponent<Animator>().SetBool("Fire", false);
					game.player2.GetComponent<Animator>().SetBool("Die", false);
					if(!semMover) { game.player2.transform.position = new Vector3(game.player2.transform.position.x, Terrain.activeTerrain.SampleHeight(game.player2.transform.position) + alt, game.player2.transform.position.z); }
					if (!semMover) {
						Quaternion rot = Quaternion.LookRotation(game.cam.transform.position - game.player2.transform.position);
						rot.x = 0.0f; rot.z = 0.0f;
						game.player2.transform.rotation = rot;
						game.player2.GetComponent<Animator>().SetBool("Crouch", false);
						game.player2.GetComponent<Animator>().SetBool("Win", true);
					}
					psrc2.CancelInvoke("PassosOn");
					psrc2.PassosOff();
					game.player2.GetComponent<Animator>().SetBool("Fire", false);
				}
			}
			music_off = true;
			game.player1.GetComponent<Animator>().SetBool("Fire", false);
			//Audios
			if(!direto) {
				// Audio source 3 of the game object plays only after a full intro; source 4 plays
				// 1.3 seconds later in both cases.
				game.GetComponents<AudioSource>()[3].Play();
			}
			game.GetComponents<AudioSource>()[4].PlayDelayed(1.3f);
			if (!direto) {
				// After a full intro, the completion screen appears three seconds later.
				yield return new WaitForSeconds(3.0f);
			}
			game.completo.SetActive(true);
			// The completion screen receives the reward and this object.
			StartCoroutine(game.completo.GetComponent<CompletoSrc>().Contagem(reward, this.gameObject));
		}
	}

	/// <summary>
	/// Starts one SpawnMe coroutine per entry, all at once; each one then waits for its own wave.
	/// </summary>
	public void Spawns() {
		foreach (SpawnSrc sps in inimigos) {
			StartCoroutine(SpawnMe(sps.inimigo, sps.tempo, sps.orda));
		}
	}
	/// <summary>
	/// Activates the enemy at once but keeps its AI off until game.ordas reaches its wave and tempo
	/// seconds have passed; a null enemy just waits out the same timing. Example: orda 1 and tempo
	/// 2 start the AI 2 seconds after game.ordas turns 1.
	/// </summary>
	private IEnumerator SpawnMe(GameObject inimigo, float tempo, int orda) {
		if (inimigo != null) {
			inimigo.SetActive(true);
			inimigo.GetComponent<InimigoSrc>().mst = this.gameObject;
			// Its wave, which GameSrc.CheckOrdas reads to move game.ordas on.
			inimigo.GetComponent<InimigoSrc>().orda = orda;
		}
		yield return new WaitUntil(() => orda == game.ordas);
		yield return new WaitForSeconds(tempo);
		if (inimigo != null) {
			inimigo.GetComponent<InimigoSrc>().EnableAI(null);
		}
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Marks the boss dead and the level complete, stops the boss music and halts the forward
	/// animation of every object tagged "Player".
	/// </summary>
	public IEnumerator Morreu() {
		morto = true;
		game.complete = true;
		GetComponents<AudioSource>()[0].Stop();
		GameObject[] plrs = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject plr in plrs) { plr.GetComponent<Animator>().SetBool("Forward", false); }
		yield return new WaitForSeconds(0.1f);
	}

}
