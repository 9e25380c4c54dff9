/*
 * Keeps an in-game HUD in step with the one or two players found on GameSrc: portraits, names,
 * counters, and health bars that ease toward each PlayerSrc.health. Dialog shows a speaker panel
 * and types its text one character at a time through repeated Invoke calls to Digitar. Digitar
 * then schedules DialogClose, which hides the panel and gives back player control. InimigosBar
 * shows an enemy passed in for a player on that player's own bar and hides it after 2.5 s without
 * further calls. Scores are blanked while hudmst is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HudSrc : MonoBehaviour
{
	public GameObject player1,player2;
	public Image foto1,foto2;
	public Text nome1,hat1,star1,skull1;
	public Text nome2,hat2,star2,skull2;
	public Text pontos1,pontos2;
	public GameObject barra;
	public Slider pbar1,pbar2;
	public GameObject fbar1;
	public Slider ibar1;
	public Image foto_ini1;
	public Text nome_ini1;
	public GameObject fbar2;
	public Slider ibar2;
	public Image foto_ini2;
	public Text nome_ini2;
	public GameObject hudmst;
	public Slider mbar;
	public Image mfoto;
	public Text nome_m;
	public GameObject setaGo;
	public GameObject clock;
	private PlayerSrc pSrc1,pSrc2;
	
	public GameObject dialogs;
	public GameObject dialogP1,dialogP2;
	public GameObject dlgSptP1S1,dlgSptP2S1;
	public GameObject dlgSptP1S2,dlgSptP2S2;
	public Text d_nomep1,d_nomep2;
	public Text dialogTxt;
	/// <summary>
	/// Full text of the dialog being typed; dialogTxt grows toward it.
	/// </summary>
	private string digitar;
	public Text txfps;
	
	/// <summary>
	/// Enemies now shown on bars 1 and 2, so the same enemy is not shown on both.
	/// </summary>
	private GameObject obj_ini1,obj_ini2;
	public GameObject btnPause;
	public GameObject ready,go;
	/// <summary>
	/// Remembers the nocontrol flag of the open dialog so DialogClose knows whether to re-enable
	/// controls.
	/// </summary>
	private bool ncontrol;
	
	private float fps;
    private float deltaTime;

	private GameSrc gsrc;
	
	void Start ()
	{
		txfps.text = string.Empty;
		digitar = string.Empty;
		Settings ();
	}
	
	public void Settings ()
	{
		// Expects an object named Game holding GameSrc; players may be null, in which case their
		// HUD fields are left as they are.
		gsrc = GameObject.Find ("Game").GetComponent<GameSrc> ();
		player1 = gsrc.player1;
		player2 = gsrc.player2;
		if (player1 != null) {
			pSrc1 = player1.GetComponent<PlayerSrc> ();
			foto1.sprite = pSrc1.foto;
			nome1.text = pSrc1.nome;
			if (hudmst.activeSelf) {
				pontos1.text = string.Empty;
			} else {
				pontos1.text = (pSrc1.pontos).ToString ();
			}
		}
		if (player2 != null) {
			pSrc2 = player2.GetComponent<PlayerSrc> ();
			foto2.sprite = pSrc2.foto;
			nome2.text = pSrc2.nome;
			if (hudmst.activeSelf) {
				pontos2.text = string.Empty;
			} else {
				pontos2.text = (pSrc2.pontos).ToString ();
			}
		}
	}

    void Update()
    {
        // Exponential average of unscaled frame time: each frame moves it 10% toward the latest
        // value, so 0.02 with a 0.03 s frame becomes 0.021.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void LateUpdate ()
	{
        txfps.text = string.Empty;
        if (player1 != null){
        // Mathf.Lerp clamps t, so at 60 fps about a sixth of the gap closes per frame, and any
        // frame of 0.1 s or more jumps straight to the health value.
        pbar1.value = Mathf.Lerp (pbar1.value, pSrc1.health, 10 * Time.deltaTime);
		star1.text = string.Empty;
		hat1.text = pSrc1.continues.ToString ();
		skull1.text = pSrc1.especiais.ToString ();
		if (hudmst.activeSelf) {
				pontos1.text = string.Empty;
		} else {
				pontos1.text = (pSrc1.pontos).ToString ();
		}
		}
		if (player2 != null){
		pbar2.value = Mathf.Lerp (pbar2.value, pSrc2.health, 10 * Time.deltaTime);
		star2.text = string.Empty;
		hat2.text = pSrc2.continues.ToString ();
		skull2.text = pSrc2.especiais.ToString ();
		if (hudmst.activeSelf) {
				pontos2.text = string.Empty;
		} else {
				pontos2.text = (pSrc2.pontos).ToString ();
			}
		}
	}
	
	public void Dialog (GameObject obj, int sd, string texto, bool nocontrol = false)
	{
		// Calls while a dialog is open are dropped, texto included.
		if (!dialogs.activeSelf) {
			ncontrol = nocontrol;
			GameSrc gsrc = GameObject.Find ("Game").GetComponent<GameSrc> ();
			digitar = texto;
			Sprite img = null;
			string nome = string.Empty;
			// A PlayerSrc speaker with id 1 or 2 lights one of four pointer sprites picked by id
			// and side; InterfaceSrc speakers use the mestre portrait and show no pointer.
			if (obj.GetComponent<PlayerSrc> ()) {
				img = obj.GetComponent<PlayerSrc> ().foto;
				nome = obj.GetComponent<PlayerSrc> ().nome;
				dlgSptP1S1.gameObject.SetActive (false);
				dlgSptP2S1.gameObject.SetActive (false);
				dlgSptP1S2.gameObject.SetActive (false);
				dlgSptP2S2.gameObject.SetActive (false);
				if (obj.GetComponent<PlayerSrc> ().id == 1) {
					if (sd == 1) {
						dlgSptP1S1.gameObject.SetActive (true);
					} else {
						dlgSptP1S2.gameObject.SetActive (true);
					}
				}
				if (obj.GetComponent<PlayerSrc> ().id == 2) {
					if (sd == 1) {
						dlgSptP2S1.gameObject.SetActive (true);
					} else {
						dlgSptP2S2.gameObject.SetActive (true);
					}
				}
			} 
			if (obj.GetComponent<InterfaceSrc> ()) {
				dlgSptP1S1.gameObject.SetActive (false);
				dlgSptP2S1.gameObject.SetActive (false);
				dlgSptP1S2.gameObject.SetActive (false);
				dlgSptP2S2.gameObject.SetActive (false);
				img = obj.GetComponent<InterfaceSrc> ().mestre.foto;
				nome = obj.GetComponent<InterfaceSrc> ().mestre.nome;
			}
			dialogs.SetActive (true);
			dialogP1.SetActive (false);
			dialogP2.SetActive (false);
			// Only side 1 or 2 shows a panel; other values leave both hidden while the text still
			// types.
			if (sd == 1) {
				dialogP1.SetActive (true);
				dialogP1.transform.Find ("FotoP1").GetComponent<Image> ().sprite = img;
				d_nomep1.text = nome;
				d_nomep2.text = string.Empty;
			}
			if (sd == 2) {
				dialogP2.SetActive (true);
				dialogP2.transform.Find ("FotoP2").GetComponent<Image> ().sprite = img;
				d_nomep1.text = string.Empty;
				d_nomep2.text = nome;
			}
			dialogTxt.text = string.Empty;
			if (!nocontrol) {
				gsrc.control1.SetActive (false);
				gsrc.control2.SetActive (false);
			}
			// Typing starts after 0.5 s with one character every 0.03 s.
			InvokeRepeating ("Digitar", 0.5f, 0.03f);
		}
	}

	private void Digitar ()
	{
		// Progress is read back from dialogTxt, so the next index is its length: for "abc",
		// lengths 0, 1 and 2 add a, b and c, and at length 3 tam is 4, typing stops and the box
		// closes 2 s later.
		int tam = (dialogTxt.text).ToString ().Length + 1;
		if (tam > digitar.Length) {
			CancelInvoke ("Digitar");
			Invoke ("DialogClose", 2);
		} else {
			dialogTxt.text += digitar.Substring (tam - 1, 1);
			dialogTxt.GetComponent<AudioSource> ().Play ();
		}
	}

	private void DialogClose ()
	{		
		GameSrc gsrc = GameObject.Find ("Game").GetComponent<GameSrc> ();
		dialogs.SetActive (false);
		if (!ncontrol) {
			gsrc.control1.SetActive (true);
			// control2 is re-enabled only when a second player exists.
			if (gsrc.player2 != null) {
				gsrc.control2.SetActive (true);
			}
		}
	}

	/// <summary>
	/// All work happens before the single 0.1 s wait, so the bar updates on the first step of the
	/// coroutine.
	/// </summary>
	public IEnumerator InimigosBar (GameObject player, GameObject inimigo)
	{
		if (player != null) {
			PlayerSrc pSrc = player.GetComponent<PlayerSrc> ();
			if (inimigo.tag == "Inimigo" && pSrc != null) {
				InimigoSrc iSrc = inimigo.GetComponent<InimigoSrc> ();
				if (pSrc.id == 1) {
					// An enemy appears on one bar at a time: if player 2's bar shows it, that bar
					// is hidden first.
					if (fbar2.activeSelf && obj_ini2 == inimigo) {
						fbar2.SetActive (false);
					}
					foto_ini1.sprite = iSrc.foto;
					nome_ini1.text = iSrc.nome;
					ibar1.value = iSrc.health;
					fbar1.SetActive (true);
					// Cancelling first restarts the 2.5 s hide timer on every call, so the bar
					// stays while calls keep coming.
					CancelInvoke ("InimigosBar1F");
					Invoke ("InimigosBar1F", 2.5f);
					obj_ini1 = inimigo;
				} else if (pSrc.id == 2) {
					if (fbar1.activeSelf && obj_ini1 == inimigo) {
						fbar1.SetActive (false);
					}
					foto_ini2.sprite = iSrc.foto;
					nome_ini2.text = iSrc.nome;
					ibar2.value = iSrc.health;
					fbar2.SetActive (true);
					CancelInvoke ("InimigosBar2F");
					Invoke ("InimigosBar2F", 2.5f);
					obj_ini2 = inimigo;
				}
			} else if (inimigo.tag == "InimigoAdv") {
				Sprite img = null;
				string nome = string.Empty;
				float vida = 0;
				// Checks run in order and a later match overwrites an earlier one; with none, the
				// bar shows no sprite, an empty name and 0 health.
				if (inimigo.GetComponent<VoadorSrc> ()) {
					img = inimigo.GetComponent<VoadorSrc> ().foto;
					nome = inimigo.GetComponent<VoadorSrc> ().nome;
					vida = inimigo.GetComponent<VoadorSrc> ().health;
				}
				if (inimigo.GetComponent<CavaleiroSrc> ()) {
					img = inimigo.GetComponent<CavaleiroSrc> ().foto;
					nome = inimigo.GetComponent<CavaleiroSrc> ().nome;
					vida = inimigo.GetComponent<CavaleiroSrc> ().health;
				}
				if (inimigo.GetComponent<ProtegidoSrc> ()) {
					img = inimigo.GetComponent<ProtegidoSrc> ().foto;
					nome = inimigo.GetComponent<ProtegidoSrc> ().nome;
					vida = inimigo.GetComponent<ProtegidoSrc> ().health;
				}
				if (inimigo.GetComponent<MachadoSrc> ()) {
					img = inimigo.GetComponent<MachadoSrc> ().foto;
					nome = inimigo.GetComponent<MachadoSrc> ().nome;
					vida = inimigo.GetComponent<MachadoSrc> ().health;
				}
				if (inimigo.GetComponent<FaquistaSrc> ()) {
					img = inimigo.GetComponent<FaquistaSrc> ().foto;
					nome = inimigo.GetComponent<FaquistaSrc> ().nome;
					vida = inimigo.GetComponent<FaquistaSrc> ().health;
				}
				if (inimigo.GetComponent<DomadorSrc> ()) {
					img = inimigo.GetComponent<DomadorSrc> ().foto;
					nome = inimigo.GetComponent<DomadorSrc> ().nome;
					vida = inimigo.GetComponent<DomadorSrc> ().health;
				}
				if (inimigo.GetComponent<GiradorSrc> ()) {
					img = inimigo.GetComponent<GiradorSrc> ().foto;
					nome = inimigo.GetComponent<GiradorSrc> ().nome;
					vida = inimigo.GetComponent<GiradorSrc> ().health;
				}
				if (inimigo.GetComponent<SumidorSrc> ()) {
					img = inimigo.GetComponent<SumidorSrc> ().foto;
					nome = inimigo.GetComponent<SumidorSrc> ().nome;
					vida = inimigo.GetComponent<SumidorSrc> ().health;
				}
				if (pSrc.id == 1) {
					if (fbar2.activeSelf && obj_ini2 == inimigo) {
						fbar2.SetActive (false);
					}
					foto_ini1.sprite = img;
					nome_ini1.text = nome;
					ibar1.value = vida;
					fbar1.SetActive (true);
					CancelInvoke ("InimigosBar1F");
					Invoke ("InimigosBar1F", 2.5f);
					obj_ini1 = inimigo;
				} else if (pSrc.id == 2) {
					if (fbar1.activeSelf && obj_ini1 == inimigo) {
						fbar1.SetActive (false);
					}
					foto_ini2.sprite = img;
					nome_ini2.text = nome;
					ibar2.value = vida;
					fbar2.SetActive (true);
					CancelInvoke ("InimigosBar2F");
					Invoke ("InimigosBar2F", 2.5f);
					obj_ini2 = inimigo;
				}
			}
		}
		yield return new WaitForSeconds (0.1f);
	}

	/// <summary>
	/// Called by name through Invoke from InimigosBar.
	/// </summary>
	public void InimigosBar1F ()
	{
		fbar1.SetActive (false);
	}
	
	public void InimigosBar2F ()
	{
		fbar2.SetActive (false);
	}
}
