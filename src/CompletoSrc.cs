/*
 * Runs the end-of-level reward screen. Start hides the counters and shows the one- or two-player
 * panel, based on the saved player count for the current slot. Contagem turns each player's points
 * gained since the previous level into continues and specials and writes points and stats to
 * PlayerPrefs under slot and level keys. It then reveals the reward and counts each player's money
 * up through InvokeRepeating callbacks, waiting on the flags those callbacks clear. BtnProxima
 * saves the next level name and changes scene after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class CompletoSrc : MonoBehaviour {

	public GameObject imgback;
	public GameObject layout;
	public Text reward;

	public GameObject plrs1;
	public GameObject plrs2;
	
	public Image foto1;
	public Text pontos1;
	public Image foto2;
	public Text pontos2;

	public Image plrs1_foto;
	public Text plrs1_pontos;
	
	public GameObject lifep1;
	public Text txlifep1;
	public GameObject contsp1;
	public Text txcontsp1;
	public GameObject especsp1;
	public Text txespecsp1;
	
	public GameObject lifep2;
	public Text txlifep2;
	public GameObject contsp2;
	public Text txcontsp2;
	public GameObject especsp2;
	public Text txespecsp2;

	public GameObject plrs1_lifep;
	public Text plrs1_txlifep;
	public GameObject plrs1_contsp;
	public Text plrs1_txcontsp;
	public GameObject plrs1_especsp;
	public Text plrs1_txespecsp;

    public GameObject btn;
		
	/// <summary>
	/// Reward passed to Contagem; a single player's counter climbs by all of it, each of two
	/// players' counters by half.
	/// </summary>
	private float rwd;
	/// <summary>
	/// p1p is the value shown while counting, p1o the value counting began from; the counter stops
	/// at p1o plus its share of rwd.
	/// </summary>
	private float p1p;
	private float p1o;
	
	private float p2p;
	private float p2o;
	
	/// <summary>
	/// True while that player's money counter is ticking; Contagem waits until the callback sets it
	/// back to false.
	/// </summary>
	private bool p1p_do;
	private bool p2p_do;
	private bool p1p_ok;
	private bool p2p_ok;
	
	/// <summary>
	/// Set on the first Contagem run so later runs skip rewarding, saving and the animation.
	/// </summary>
	private bool ctg;

    private GameSrc game;

    /// <summary>
    /// Whole counts kept as floats; they are turned into ints by parsing their text and shown as
    /// "+N" when above zero.
    /// </summary>
    private float n_conts_p1;
	private float n_lifes_p1;
	private float n_espec_p1;
	
	private float n_conts_p2;
	private float n_lifes_p2;
	private float n_espec_p2;

	/// <summary>
	/// True only when the PLAYERS value for the current slot is 1; it picks the panel, the reward
	/// split and which counter callbacks run.
	/// </summary>
	private bool oneplayer;
	
	/// <summary>
	/// Hides the reward text, photos, point texts and button so Contagem can reveal them step by
	/// step.
	/// </summary>
	void Start () {
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		
		reward.gameObject.SetActive(false);
		foto1.gameObject.SetActive(false);
		pontos1.gameObject.SetActive(false);
		foto2.gameObject.SetActive(false);
		pontos2.gameObject.SetActive(false);
		plrs1_foto.gameObject.SetActive(false);
		plrs1_pontos.gameObject.SetActive(false);

        btn.SetActive(false);

		plrs1.SetActive(false);
		plrs2.SetActive(false);

		oneplayer = false;
		// The key is built from the SLOT value, so slot 2 reads "PLAYERS_2".
		if (PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT")) == 1) {
			oneplayer = true;
		}

		if (oneplayer) {
			plrs1.SetActive(true);
		}
		else {
			plrs2.SetActive(true);
		}
		
	}

	/// <summary>
	/// vlr is the reward amount; mestre must carry a MestreSrc, whose music is switched on at the
	/// end.
	/// </summary>
	public IEnumerator Contagem(float vlr, GameObject mestre){
		if(!gameObject.activeSelf || game == null){
		    yield return null;
		}

        // Looks up GameSrc again on the object named Game, so every later step reads that
        // component.
        game = GameObject.Find("Game").GetComponent<GameSrc>();
		
        imgback.SetActive(true);

		PlayerSrc plr1 = null;
		PlayerSrc plr2 = null;
		
		if(game.player1 != null){
			plr1 = game.player1.GetComponent<PlayerSrc>();
		}
		if(game.player2 != null){
			plr2 = game.player2.GetComponent<PlayerSrc>();
		}

		if(!ctg){
			ctg = true;
			
			// Stores 1, 2 or 3 when the player's object name contains PlayerA, PlayerB or PlayerC;
			// later checks win over earlier ones and 0 is stored when none match.
			int vp = 0;
			if (PlayerPrefs.GetInt("PLAYERS_" + PlayerPrefs.GetInt("SLOT")) == 1) {
				if (game.player1.name.Contains("PlayerA")) {
					vp = 1;
				}
				if (game.player1.name.Contains("PlayerB")) {
					vp = 2;
				}
				if (game.player1.name.Contains("PlayerC")) {
					vp = 3;
				}
				PlayerPrefs.SetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT"), vp);
			} 
			else {
				if (game.player1.name.Contains("PlayerA")) {
					vp = 1;
				}
				if (game.player1.name.Contains("PlayerB")) {
					vp = 2;
				}
				if (game.player1.name.Contains("PlayerC")) {
					vp = 3;
				}
				PlayerPrefs.SetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT"), vp);
				
				if (game.player2.name.Contains("PlayerA")) {
					vp = 1;
				}
				if (game.player2.name.Contains("PlayerB")) {
					vp = 2;
				}
				if (game.player2.name.Contains("PlayerC")) {
					vp = 3;
				}	
				PlayerPrefs.SetInt("PLAYER2_" + PlayerPrefs.GetInt("SLOT"), vp);
			}
		
		
			lifep1.SetActive(false);
			lifep2.SetActive(false);
			especsp1.SetActive(false);
			especsp2.SetActive(false);
			contsp1.SetActive(false);
			contsp2.SetActive(false);
			plrs1_lifep.SetActive(false);
			plrs1_especsp.SetActive(false);
			plrs1_contsp.SetActive(false);
			
			if (oneplayer) {
				// Points gained this level are current points plus reward minus the total saved
				// for the previous level: 3000 + 1000 - 2000 = 2000.
				float tot_p1 = plr1.pontos + vlr - PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS"); 

				// Whole number of continues earned; the cast cuts the fraction off. Example:
				// 2000 / 500 = 4.
				n_conts_p1 = (int)(tot_p1 / game.div_conts);
				// Capped first at stt_continues, then at the room left: with a cap of 5 and 3
				// already held, at most 2 are added.
				if (n_conts_p1 > game.stt_continues){
					n_conts_p1 = game.stt_continues;
				}
				int vlr_conts1 = game.stt_continues - plr1.continues;
				if (n_conts_p1 > vlr_conts1){
					n_conts_p1 = vlr_conts1;
				}
		
				// n_conts_p1 holds a whole number, so its text parses as an int.
				plr1.continues = plr1.continues + int.Parse(n_conts_p1.ToString());

				// Specials follow the same rule with div_specs, and are also kept from going below
				// zero.
				n_espec_p1 = (int)(tot_p1 / game.div_specs);
				if (n_espec_p1 > game.stt_especiais){
					n_espec_p1 = game.stt_especiais;
				}					
				if (n_espec_p1 < 0){
					n_espec_p1 = 0;
				}
				int vlr_specs1 = game.stt_especiais - plr1.especiais;
				if (n_espec_p1 > vlr_specs1){
					n_espec_p1 = vlr_specs1;
				}
				plr1.especiais = plr1.especiais + int.Parse(n_espec_p1.ToString());

				// Adding the previous total back makes the saved points cumulative; they go under
				// the current level, which the next level reads through LevelPrev.
				tot_p1 = tot_p1 + PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS");
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_POINTS", int.Parse(tot_p1.ToString()));
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_CONTINUES", plr1.continues);
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_LIFES", plr1.lifes);
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_SPECIALS", plr1.especiais);
				
			}
			else {
				// With two players each is credited half the reward, so 1000 gives 500 each.
				float tot_p1 = plr1.pontos + vlr/2 - PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS");

				n_conts_p1 = (int)(tot_p1 / game.div_conts);
				if (n_conts_p1 > game.stt_continues){
					n_conts_p1 = game.stt_continues;
				}
				int vlr_conts1 = game.stt_continues - plr1.continues;
				if (n_conts_p1 > vlr_conts1){
					n_conts_p1 = vlr_conts1;
				}
		
				plr1.continues = plr1.continues + int.Parse(n_conts_p1.ToString());

				n_espec_p1 = (int)(tot_p1 / game.div_specs);
				if (n_espec_p1 > game.stt_especiais){
					n_espec_p1 = game.stt_especiais;
				}					
				if (n_espec_p1 < 0){
					n_espec_p1 = 0;
				}
				int vlr_specs1 = game.stt_especiais - plr1.especiais;
				if (n_espec_p1 > vlr_specs1){
					n_espec_p1 = vlr_specs1;
				}
				plr1.especiais = plr1.especiais + int.Parse(n_espec_p1.ToString());

				tot_p1 = tot_p1 + PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS");
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_POINTS", (int)tot_p1);
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_CONTINUES", plr1.continues);
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_LIFES", plr1.lifes);
				PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_SPECIALS", plr1.especiais);
				
				
				// Player two gets the same calculation, reading and writing keys that start with
				// P2_.
				float tot_p2 = plr2.pontos + vlr/2 - PlayerPrefs.GetInt("P2_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS");

				n_conts_p2 = (int)(tot_p2 / game.div_conts);
				if (n_conts_p2 > game.stt_continues){
					n_conts_p2 = game.stt_continues;
				}
				int vlr_conts2 = game.stt_continues - plr2.continues;
				if (n_conts_p2 > vlr_conts2){
					n_conts_p2 = vlr_conts2;
				}
				plr2.continues = plr2.continues + int.Parse(n_conts_p2.ToString());
				
				n_espec_p2 = (int)(tot_p2 / game.div_specs);
				if (n_espec_p2 > game.stt_especiais){
					n_espec_p2 = game.stt_especiais;
				}
				if (n_espec_p2 < 0){
					n_espec_p2 = 0;
				}
				int vlr_specs2 = game.stt_especiais - plr2.especiais;
				if (n_espec_p2 > vlr_specs2){
					n_espec_p2 = vlr_specs2;
				}
				plr2.especiais = plr2.especiais + int.Parse(n_espec_p2.ToString());
			
				tot_p2 = tot_p2 + PlayerPrefs.GetInt("P2_" + game.slot + "_" + game.LevelPrev(game.level) + "_POINTS");
				PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_POINTS", (int)tot_p2);
				PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_CONTINUES", plr2.continues);
				PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_LIFES", plr2.lifes);
				PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_SPECIALS", plr2.especiais);
			}			
			
			// Kept for the counter callbacks, which compare against it.
			rwd = vlr;

			yield return new WaitForSeconds(1f);

			reward.gameObject.SetActive(true);
			reward.text = "Reward $ " + vlr.ToString();

			yield return new WaitForSeconds(1f);

			if (oneplayer) {
				plrs1_foto.gameObject.SetActive(true);
				plrs1_foto.sprite = game.player1.GetComponent<PlayerSrc>().foto;
				plrs1_pontos.text = string.Empty;
				plrs1_pontos.gameObject.SetActive(true);
				
				// The counter starts from the player's points and climbs toward points plus
				// reward.
				p1p = game.player1.GetComponent<PlayerSrc>().pontos;
				p1o = p1p;
				p1p_do = true;
			}
			else {
				foto1.gameObject.SetActive(true);
				foto1.sprite = game.player1.GetComponent<PlayerSrc>().foto;
				pontos1.text = string.Empty;
				pontos1.gameObject.SetActive(true);
				
				p1p = game.player1.GetComponent<PlayerSrc>().pontos;
				p1o = p1p;
				p1p_do = true;
			}
			
			if (oneplayer) {
				// Every 0.055 s after a 0.1 s delay a tick adds 35; a reward of 1000 needs 29
				// ticks, about 1.7 s in all.
				InvokeRepeating("ContPlrs1",0.1f,0.055f);
			}
			else {
				InvokeRepeating("ContP1",0.1f,0.055f);
			}

			// Continues only after the counter callback has cancelled itself and cleared the flag.
			yield return new WaitUntil(() => !p1p_do);


			bool win = false;

			yield return new WaitForSeconds(0.3f);

			if (oneplayer) {
				yield return new WaitForSeconds(0.7f);
				
				// A zero count is shown without a sign; any gain gets "+" and marks win, which
				// plays sound 1 half a second after the specials appear.
				if (int.Parse(n_conts_p1.ToString()) == 0){
					plrs1_txcontsp.text = n_conts_p1.ToString();
				}
				else {			
					plrs1_txcontsp.text = "+" + n_conts_p1.ToString();
					win = true;
				}
				plrs1_contsp.SetActive(true);
				GetComponents<AudioSource>()[3].Play();
				
				yield return new WaitForSeconds(0.7f);
				
				if (int.Parse(n_espec_p1.ToString()) == 0){
					plrs1_txespecsp.text = n_espec_p1.ToString();
				}
				else {			
					plrs1_txespecsp.text = "+" + n_espec_p1.ToString();
					win = true;
				}
				plrs1_especsp.SetActive(true);
				GetComponents<AudioSource>()[3].Play();			
				if (win){
					GetComponents<AudioSource>()[1].PlayDelayed(0.5f);
				}
			}
			else {					
				yield return new WaitForSeconds(0.7f);
				
				if (int.Parse(n_conts_p1.ToString()) == 0){
					txcontsp1.text = n_conts_p1.ToString();
				}
				else {			
					txcontsp1.text = "+" + n_conts_p1.ToString();
					win = true;
				}
				contsp1.SetActive(true);
				GetComponents<AudioSource>()[3].Play();
				
				yield return new WaitForSeconds(0.7f);
				
				if (int.Parse(n_espec_p1.ToString()) == 0){
					txespecsp1.text = n_espec_p1.ToString();
				}
				else {			
					txespecsp1.text = "+" + n_espec_p1.ToString();
					win = true;
				}
				especsp1.SetActive(true);
				GetComponents<AudioSource>()[3].Play();			
				if (win){
					GetComponents<AudioSource>()[1].PlayDelayed(0.5f);
				}					
			}

			// Player two's counter starts only after player one's bonuses are shown, and ticks
			// every 0.08 s.
			if (!oneplayer) {
				win = false;

				yield return new WaitForSeconds(1.3f);
				
				foto2.gameObject.SetActive(true);
				foto2.sprite = game.player2.GetComponent<PlayerSrc>().foto;
				pontos2.text = string.Empty;
				pontos2.gameObject.SetActive(true);
				
				p2p = game.player2.GetComponent<PlayerSrc>().pontos;
				p2o = p2p;
				p2p_do = true;
				
				InvokeRepeating("ContP2",0.1f,0.08f);
				
				yield return new WaitUntil(() => !p2p_do);
				
				yield return new WaitForSeconds(0.7f);
				
				if (int.Parse(n_conts_p2.ToString()) == 0){
					txcontsp2.text = n_conts_p2.ToString();
				}
				else {			
					txcontsp2.text = "+" + n_conts_p2.ToString();
					win = true;
				}
				contsp2.SetActive(true);
				GetComponents<AudioSource>()[3].Play();
				
				yield return new WaitForSeconds(0.7f);
				
				if (int.Parse(n_espec_p2.ToString()) == 0){
					txespecsp2.text = n_espec_p2.ToString();
				}
				else {			
					txespecsp2.text = "+" + n_espec_p2.ToString();
					win = true;
				}
				especsp2.SetActive(true);
				GetComponents<AudioSource>()[3].Play();
				
				if (win){
					GetComponents<AudioSource>()[1].PlayDelayed(0.5f);
				}
				win = false;
			}

			// The button that calls BtnProxima appears only after all counters and bonuses are
			// done.
			yield return new WaitForSeconds(1.5f);
			
            btn.gameObject.SetActive(true);
			GetComponents<AudioSource>()[3].Play();

			yield return new WaitForSeconds(.8f);

            // Music comes back through MestreSrc after the button has been shown for 0.8 s.
            mestre.GetComponent<MestreSrc>().Music(true);

		}
	}
	
	
	/// <summary>
	/// The last tick usually passes the target, so the final text snaps to it: from 2000 with
	/// reward 1000 the ticks reach 3010 but 3000 is shown.
	/// </summary>
	void ContPlrs1(){
		p1p = p1p + 35;
		plrs1_pontos.text = "$ " + p1p.ToString();
		GetComponents<AudioSource>()[0].Play();
		if (p1p >= p1o + rwd){
			CancelInvoke("ContPlrs1");
			plrs1_pontos.text = "$ " + ((int)(p1o + rwd)).ToString();
			p1p_do = false;
		}	
	}
	
	/// <summary>
	/// Two-player counter for player one; the target is the start plus half of rwd.
	/// </summary>
	void ContP1(){
		p1p = p1p + 35;
		pontos1.text = "$ " + p1p.ToString();
		GetComponents<AudioSource>()[0].Play();
		if (p1p >= p1o + rwd/2){
			CancelInvoke("ContP1");
			pontos1.text = "$ " + ((int)(p1o + rwd/2)).ToString();
			p1p_do = false;
		}
	}
	
	/// <summary>
	/// Same as ContP1 for player two, using p2p and p2o.
	/// </summary>
	void ContP2(){
		p2p = p2p + 35;
		pontos2.text = "$ " + p2p.ToString();
		GetComponents<AudioSource>()[0].Play();
		if (p2p >= p2o + rwd/2){
			CancelInvoke("ContP2");
			pontos2.text = "$ " + ((int)(p2o + rwd/2)).ToString();
			p2p_do = false;
		}
	}	
	
	void Update () {
				
	}
	
	/// <summary>
	/// Shows the backdrop and hides the layout at once, then loads the next scene one second later.
	/// </summary>
	public void BtnProxima () {
        GetComponents<AudioSource>()[3].Play();
		imgback.SetActive(true);
		layout.SetActive(false);
        Invoke("Proxima", 1f);
    }

    private void Proxima()
    {
        // The name is "Level_" followed by what LevelNext returns for the current level; it is
        // saved under "LEVEL" plus the slot.
        var next = ("Level_" + game.LevelNext(game.level));
        
		PlayerPrefs.SetString("LEVEL"+ game.slot, next);

	    // From the scene named Level_I the game goes to Level_End; every other level goes through
	    // the Loading scene.
	    if (SceneManager.GetActiveScene().name == "Level_I") {
            SceneManager.LoadScene("Level_End");
        }
        else {
		    SceneManager.LoadScene("Loading");
        }		
	
    }
}
