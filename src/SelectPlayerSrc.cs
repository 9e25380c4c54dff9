/*
 * Character select for one slot, whose number is read from PlayerPrefs "SLOT". Start greys all
 * three characters, shows the heading for single play, player 1 or player 2, and selects lex.
 * ShowActions then loops every half second, playing the selected character's next punch and a
 * random hit sound. The Select* buttons swap the highlight and render layer; Select stores the
 * choice as 1, 2 or 3 in the first empty PLAYER1_/PLAYER2_ key, and Loading or ExecBack pick the
 * next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectPlayerSrc : MonoBehaviour {

	public GameObject layout;
	public GameObject select;
	public GameObject selectp1;
	public GameObject selectp2;
	public GameObject lex;
	public GameObject kit;
	public GameObject black;
	public GameObject pnl_lex;
	public GameObject pnl_kit;
	public GameObject pnl_black;
	public SpriteRenderer spt_lex;
	public SpriteRenderer spt_kit;
	public SpriteRenderer spt_black;
	public Image img_lex;
	public Image img_kit;
	public Image img_black;
	public Light luz;
	public GameObject blacks;

	GameObject sel;
	float punch;

	void Awake () {

		// The blacks cover stays up until the first ShowActions pass hides it 0.5 s after Start.
		blacks.SetActive(true);
		lex.GetComponent<Animator> ().SetInteger ("Tipo", 1);
		kit.GetComponent<Animator> ().SetInteger ("Tipo", 2);
		black.GetComponent<Animator> ().SetInteger ("Tipo", 3);


	}

	void Start () {

		lex.GetComponent<Animator> ().SetInteger ("Tipo", 1);
		kit.GetComponent<Animator> ().SetInteger ("Tipo", 2);
		black.GetComponent<Animator> ().SetInteger ("Tipo", 3);

		spt_lex.color=Color.gray;
		spt_kit.color=Color.gray;
		spt_black.color=Color.gray;

		img_lex.color=Color.gray;
		img_kit.color=Color.gray;
		img_black.color=Color.gray;

		select.SetActive(false);
		selectp1.SetActive(false);
		selectp2.SetActive(false);
		// A PLAYERS_ value other than 1 or 2 leaves all three headings hidden.
		if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==1){
			select.SetActive(true);
		}else if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==2){
			if(PlayerPrefs.GetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"))==0){
				selectp1.SetActive(true);
			}else{
				selectp2.SetActive(true);
			}
		}

		// SelectLex must run before ShowActions because ShowActions reads sel.
		SelectLex ();
		StartCoroutine(ShowActions());
	}
	IEnumerator ShowActions(){
		yield return new WaitForSeconds(0.5f);
		blacks.SetActive(false);

		sel.GetComponent<Animator>().SetBool("Fire",false);
		sel.GetComponent<Animator>().SetFloat("Punch",punch);
		sel.GetComponent<Animator>().SetBool("Fire",true);
		Golpes();
		punch++;
		// punch cycles 0, 1, 2, 3, 4 and back to 0; each Select* also resets it to 0.
		if(punch==5){
			punch=0;
		}
		// Restarting itself keeps the loop going until the GameObject is deactivated or destroyed.
		StartCoroutine(ShowActions());
	}

	public void SelectLex(){
		// AudioSource 0 plays on Select, 1 here, 2 on Back and 3 to 6 in Golpes, so at least seven
		// are needed.
		GetComponents<AudioSource>()[1].Play();
		punch=0;
		// All panels go to Default first so only the chosen one ends on the Personagens layer.
		pnl_black.layer=LayerMask.NameToLayer("Default");
		pnl_kit.layer=LayerMask.NameToLayer("Default");
		pnl_lex.layer=LayerMask.NameToLayer("Default");

		// Transform.Find returns null when the child is missing, so each character needs its
		// char02, char05 or char17 child.
		kit.transform.Find("char05").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		// Fire and Punch are cleared on the characters not chosen, so only sel keeps attacking.
		kit.GetComponent<Animator>().SetBool("Fire",false);
		kit.GetComponent<Animator>().SetFloat("Punch",0);
		black.transform.Find("char17").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		black.GetComponent<Animator>().SetBool("Fire",false);
		black.GetComponent<Animator>().SetFloat("Punch",0);

		sel=lex;
		pnl_lex.layer=LayerMask.NameToLayer("Personagens");
		lex.transform.Find("char02").transform.gameObject.layer=LayerMask.NameToLayer("Personagens");
		luz.enabled=false;
		luz.enabled=true;

		img_kit.color=Color.gray;
		spt_kit.color=Color.gray;
		img_black.color=Color.gray;
		spt_black.color=Color.gray;

		// The chosen character gets a yellow button image and a white sprite; the others are grey.
		img_lex.color=Color.yellow;
		spt_lex.color=Color.white;
	}

	public void SelectKit(){
		GetComponents<AudioSource>()[1].Play();
		punch=0;
		pnl_black.layer=LayerMask.NameToLayer("Default");
		pnl_kit.layer=LayerMask.NameToLayer("Default");
		pnl_lex.layer=LayerMask.NameToLayer("Default");

		lex.transform.Find("char02").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		lex.GetComponent<Animator>().SetBool("Fire",false);
		lex.GetComponent<Animator>().SetFloat("Punch",0);
		black.transform.Find("char17").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		black.GetComponent<Animator>().SetBool("Fire",false);
		black.GetComponent<Animator>().SetFloat("Punch",0);

		sel=kit;
		pnl_kit.layer=LayerMask.NameToLayer("Personagens");
		kit.transform.Find("char05").transform.gameObject.layer=LayerMask.NameToLayer("Personagens");
		luz.enabled=false;
		luz.enabled=true;

		img_lex.color=Color.gray;
		spt_lex.color=Color.gray;
		img_black.color=Color.gray;
		spt_black.color=Color.gray;

		img_kit.color=Color.yellow;
		spt_kit.color=Color.white;
	}

	public void SelectBlack(){
		GetComponents<AudioSource>()[1].Play();
		punch=0;
		pnl_black.layer=LayerMask.NameToLayer("Default");
		pnl_kit.layer=LayerMask.NameToLayer("Default");
		pnl_lex.layer=LayerMask.NameToLayer("Default");

		kit.transform.Find("char05").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		kit.GetComponent<Animator>().SetBool("Fire",false);
		kit.GetComponent<Animator>().SetFloat("Punch",0);
		lex.transform.Find("char02").transform.gameObject.layer=LayerMask.NameToLayer("Default");
		lex.GetComponent<Animator>().SetBool("Fire",false);
		lex.GetComponent<Animator>().SetFloat("Punch",0);

		sel=black;
		pnl_black.layer=LayerMask.NameToLayer("Personagens");
		black.transform.Find("char17").transform.gameObject.layer=LayerMask.NameToLayer("Personagens");
		luz.enabled=false;
		luz.enabled=true;

		img_kit.color=Color.gray;
		spt_kit.color=Color.gray;
		img_lex.color=Color.gray;
		spt_lex.color=Color.gray;

		img_black.color=Color.yellow;
		spt_black.color=Color.white;

	}

	/// <summary>
	/// Writes into PLAYER1_ if it is 0, else into PLAYER2_ if that is 0; with both set nothing is
	/// written. Example: two players, kit chosen with PLAYER1_ at 0, stores 2 there, and Loading
	/// then reopens this scene for player 2.
	/// </summary>
	public void Select(){
		GetComponents<AudioSource>()[0].Play();
		layout.SetActive(false);
		if(PlayerPrefs.GetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"))==0){
			if(sel==lex){
				PlayerPrefs.SetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"),1);
			}
			if(sel==kit){
				PlayerPrefs.SetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"),2);
			}
			if(sel==black){
				PlayerPrefs.SetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"),3);
			}
		}else if(PlayerPrefs.GetInt("PLAYER2_"+PlayerPrefs.GetInt("SLOT"))==0){
			if(sel==lex){
				PlayerPrefs.SetInt("PLAYER2_"+PlayerPrefs.GetInt("SLOT"),1);
			}
			if(sel==kit){
				PlayerPrefs.SetInt("PLAYER2_"+PlayerPrefs.GetInt("SLOT"),2);
			}
			if(sel==black){
				PlayerPrefs.SetInt("PLAYER2_"+PlayerPrefs.GetInt("SLOT"),3);
			}
		}

		// The 0.15 s delay lets the sound on AudioSource 0 start before the scene changes.
		Invoke("Loading",0.15f);
	}

	public void Back(){
		GetComponents<AudioSource>()[2].Play();
		Invoke("ExecBack",0.15f);
	}

	void ExecBack(){
		if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==1){
			SceneManager.LoadScene("Menu");

		}else if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==2){
			if(PlayerPrefs.GetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"))==0){
				SceneManager.LoadScene("Menu");
			}else{
				// Player 1 already chose, so Back clears that choice and reopens this scene for
				// player 1 instead of leaving to Menu.
				PlayerPrefs.SetInt("PLAYER1_"+PlayerPrefs.GetInt("SLOT"),0);
				SceneManager.LoadScene("SelectPlayer");
			}

		}
	}

	void Loading(){
		if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==1){
			SceneManager.LoadScene("Loading");
			
		}else if(PlayerPrefs.GetInt("PLAYERS_"+PlayerPrefs.GetInt("SLOT"))==2){
			// Only a two-player game whose second choice is still 0 returns here for player 2.
			if(PlayerPrefs.GetInt("PLAYER2_"+PlayerPrefs.GetInt("SLOT"))==0){
				SceneManager.LoadScene("SelectPlayer");
			}else{
				SceneManager.LoadScene("Loading");
			}
		}
	}

	void Golpes(){
		// Range with ints excludes the maximum, so rnd is 3, 4, 5 or 6.
		int rnd=UnityEngine.Random.Range(3,7);


		GetComponents<AudioSource>()[rnd].Play();
	}
}
