/*
 * Drives a main menu: it shows and hides the main buttons and the new-game, load, extra and exit
 * panels, plays feedback sounds from the AudioSource components on the same object, and reads and
 * writes save slots in PlayerPrefs. Saves live under SLOT_DATA_n for n from 0 to SLOT_MAX-1 as
 * semicolon-separated strings. Start caches the first field of each save into saveds, so a list
 * index equals its slot number. LoadGame builds one button per non-empty slot, and Load or Remover
 * recover the slot from the button name. Closing actions clear the panel Animator's On flag and
 * call Back or DeleteBack after a short Invoke delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GUISrc : MonoBehaviour
{
	public Image background;
	public GameObject btnew,btload,btmore,btexit;
	public GameObject mnnew,mnload;
	public GameObject confirmdel,confirmext;
	public GameObject more,btfec_more;
	public GameObject scr_canvas,pre_botao;
	public Sprite img_sndon,img_sndoff;
	public Button btn_audio;
	public AudioSource music;
	public AudioMixer mixer;
	public List<string> saveds;
	
	/// <summary>
	/// Dark grey tint put on the background while any panel is open; Back restores white.
	/// </summary>
	private Color cor = new Color ();
	private float tp;
	private int slt;
	/// <summary>
	/// True once the load list buttons exist, so reopening the load panel does not duplicate them;
	/// DeleteYes resets it.
	/// </summary>
	private bool ldl;
	
	void Start ()
	{
		// Audio toggles from the current sprite, so this call turns sound off only if the button
		// starts with the sound-on sprite.
		if (PlayerPrefs.GetInt ("OFF_ALL") == 1) {
			Audio ();	
		}
		
		cor.r = 0.13f;
		cor.g = 0.13f;
		cor.b = 0.13f;
		cor.a = 1f;
		saveds.Clear ();
		for (int i = 0; i < PlayerPrefs.GetInt ("SLOT_MAX"); i++) {
			// Deleted slots hold an empty string, which splits to one empty field and keeps its
			// place in saveds.
			string[] arr = PlayerPrefs.GetString ("SLOT_DATA_" + i.ToString ()).Split (';');
			saveds.Add (arr [0]);
		}
	}

	public void NewGame ()
	{
		// AudioSource indices follow the order of the components on this object, and at least four
		// are needed.
		GetComponents<AudioSource>()[0].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		background.color = cor;
		Buttons (false);
		mnnew.SetActive (true);
	}

	public void LoadGame ()
	{
		GetComponents<AudioSource>()[0].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		background.color = cor;
		if (!ldl) {
			ldl = true;
			// a counts from 1 and a-1 is the saveds index, so empty slots are skipped but still
			// advance the number; with saveds [A, "", B] the buttons are BT_0 and BT_2.
			int a = 1;
			foreach (string s in saveds) {
				if (s.Trim () != string.Empty) {
					GameObject btn = (GameObject)Instantiate (pre_botao, pre_botao.transform.position, pre_botao.transform.rotation);
					btn.transform.Find ("Text").GetComponent<Text> ().text = s;
					btn.transform.Find ("Text_S").GetComponent<Text> ().text = s;
					btn.transform.SetParent (scr_canvas.transform, false);
					btn.name = "BT_" + (a - 1).ToString ();
					btn.GetComponent<Button> ().onClick.RemoveAllListeners ();
					btn.GetComponent<Button> ().onClick.AddListener (() => {
						Load (btn.name);
					});
					btn.transform.Find ("Remove").transform.gameObject.GetComponent<Button> ().onClick.RemoveAllListeners ();
					btn.transform.Find ("Remove").transform.gameObject.GetComponent<Button> ().onClick.AddListener (() => {
						Remover (btn.name);
					});	
				}
				a++;
			}
		}

		Buttons (false);
		mnload.SetActive (true);
	}

	public void More ()
	{
		GetComponents<AudioSource>()[0].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.15f);
		btfec_more.SetActive (false);
		background.color = cor;
		Buttons (false);
		more.SetActive (true);
		Invoke ("BtMore", 0.5f);
	}

	private void BtMore ()
	{
		btfec_more.SetActive (true);
	}

	public void BackFromMore ()
	{
		GetComponents<AudioSource>()[3].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		btfec_more.SetActive (false);
		more.GetComponent<Animator> ().SetBool ("On", false);
		// Back runs after 0.5 s, leaving the panel active while its Animator leaves the On state.
		Invoke ("Back", 0.5f);
	}

	public void ExitGame ()
	{
		Application.Quit ();
	}

	public void OnePlayer ()
	{
		GetComponents<AudioSource>()[1].Play();
		// The new slot takes the current SLOT_MAX as its number and SLOT_MAX grows by one: with
		// SLOT_MAX 3 the slot is 3, SLOT_MAX becomes 4, and keys such as LEVEL3 and PLAYERS_3 are
		// written.
		PlayerPrefs.SetInt ("SLOT", PlayerPrefs.GetInt ("SLOT_MAX"));
		PlayerPrefs.SetInt ("SLOT_MAX", (PlayerPrefs.GetInt ("SLOT_MAX") + 1));
		PlayerPrefs.SetString ("LEVEL" + PlayerPrefs.GetInt ("SLOT"), "Level_A");
		PlayerPrefs.SetInt ("PLAYERS_" + PlayerPrefs.GetInt ("SLOT"), 1);
		PlayerPrefs.SetInt ("PLAYER1_" + PlayerPrefs.GetInt ("SLOT"), 0);
		PlayerPrefs.SetInt ("PLAYER2_" + PlayerPrefs.GetInt ("SLOT"), 0);
		Invoke ("SelectPlayer", 0.2f);
	}

	public void TwoPlayers ()
	{
		GetComponents<AudioSource>()[1].Play();
		PlayerPrefs.SetInt ("SLOT", PlayerPrefs.GetInt ("SLOT_MAX"));
		PlayerPrefs.SetInt ("SLOT_MAX", (PlayerPrefs.GetInt ("SLOT_MAX") + 1));
		PlayerPrefs.SetString ("LEVEL" + PlayerPrefs.GetInt ("SLOT"), "Level_A");
		PlayerPrefs.SetInt ("PLAYERS_" + PlayerPrefs.GetInt ("SLOT"), 2);
		PlayerPrefs.SetInt ("PLAYER1_" + PlayerPrefs.GetInt ("SLOT"), 0);
		PlayerPrefs.SetInt ("PLAYER2_" + PlayerPrefs.GetInt ("SLOT"), 0);
		Invoke ("SelectPlayer", 0.2f);	
	}

	private void SelectPlayer ()
	{
		SceneManager.LoadScene ("SelectPlayer");
	}

	public void BackFromNew ()
	{
		GetComponents<AudioSource>()[3].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		mnnew.GetComponent<Animator> ().SetBool ("On", false);
		Invoke ("Back", 0.6f);
	}

	private void Back ()
	{
		// Hides every panel whatever was open, so all close paths can share it.
		more.SetActive (false);
		confirmext.SetActive (false);
		mnnew.SetActive (false);
		mnload.SetActive (false);
		Buttons (true);
		background.color = Color.white;
	}
	
	private void BackDel(){
		confirmdel.SetActive(false);
	}

	public void BackFromLoad ()
	{
		GetComponents<AudioSource>()[3].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		mnload.GetComponent<Animator> ().SetBool ("On", false);
		Invoke ("Back", 0.6f);
	}

	private void Buttons (bool value)
	{
		btnew.SetActive (value);
		btload.SetActive (value);
		btmore.SetActive (value);
		btexit.SetActive (value);
	}

	public void Load (string slot)
	{
		string re = slot.Replace ("BT_", string.Empty);
		slt = int.Parse (re);
		
		// Fields 1 and 2 go to PLAYER1_ and PLAYER2_ and field 3 is the level name; any field 2
		// other than "0" means two players.
		string[] savedata = PlayerPrefs.GetString ("SLOT_DATA_" + slt.ToString ()).Split (';');
		int players = 1;
		
		if (savedata [2] != "0") {
			players = 2;
		}
		
		PlayerPrefs.SetInt ("SLOT", slt);
		PlayerPrefs.SetInt ("PLAYERS_" + slt, players);
		PlayerPrefs.SetInt ("PLAYER1_" + slt, int.Parse (savedata [1]));
		PlayerPrefs.SetInt ("PLAYER2_" + slt, int.Parse (savedata [2]));
		PlayerPrefs.SetString ("LEVEL" + PlayerPrefs.GetInt ("SLOT"), savedata [3]);
		SceneManager.LoadScene ("Loading");
	}

	public void Remover (string slot)
	{
		string re = slot.Replace ("BT_", string.Empty);
		slt = int.Parse (re);
		GetComponents<AudioSource>()[1].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		mnload.SetActive (false);
		confirmdel.SetActive (true);
	}

	public void Exit ()
	{
		GetComponents<AudioSource>()[0].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		background.color = cor;
		Buttons (false);
		confirmext.SetActive (true);
	}

	public void ExitYes ()
	{
		GetComponents<AudioSource>()[1].Play();
		Invoke ("Quit", 0.2f);
	}

	private void Quit ()
	{
		Application.Quit ();
	}

	public void ExitNo ()
	{
		GetComponents<AudioSource>()[3].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		confirmext.GetComponent<Animator> ().SetBool ("On", false);
		Invoke ("Back", 0.6f);
	}

	public void DeleteYes ()
	{
		GetComponents<AudioSource>()[1].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.05f);
		// Clearing the entry rather than removing it keeps later slot numbers and button names
		// stable.
		saveds [slt] = string.Empty;
		PlayerPrefs.SetString ("SLOT_DATA_" + slt.ToString (), string.Empty);
		
		// The result includes scr_canvas itself, hence the check; the 0.01 s Destroy delay means
		// old buttons linger briefly while LoadGame below adds the new ones.
		Transform[] childs = scr_canvas.GetComponentsInChildren<Transform> ();
		foreach (Transform t in childs) {
			if (t != scr_canvas.transform) {
				Destroy (t.gameObject, 0.01f);
			}
		}
		ldl = false;
		LoadGame ();

		confirmdel.GetComponent<Animator> ().SetBool ("On", false);
		Invoke ("DeleteBack", 0.35f);
	}

	public void DeleteNo ()
	{
		GetComponents<AudioSource>()[3].Play();
		GetComponents<AudioSource>()[2].PlayDelayed(0.1f);
		confirmdel.GetComponent<Animator> ().SetBool ("On", false);
		Invoke ("DeleteBack", 0.35f);
	}

	private void DeleteBack ()
	{
		confirmdel.SetActive (false);
		mnload.SetActive (true);
	}

	public void Audio ()
	{
		// The shown sprite is the on/off state; OFF_ALL stores it so Start can restore it next
		// time.
		if (btn_audio.image.sprite == img_sndon) {
			btn_audio.image.sprite = img_sndoff;
			mixer.SetFloat ("Volume", -80.0f);
			music.mute = true;
			PlayerPrefs.SetInt ("OFF_ALL", 1);
		} else {
			btn_audio.image.sprite = img_sndon;
			mixer.SetFloat ("Volume", 0.0f);
			music.mute = false;
			PlayerPrefs.SetInt ("OFF_ALL", 0);
		}
	}

	public void Store ()
	{
		Application.OpenURL ("http://play.google.com");
	}
}
