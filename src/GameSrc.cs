/*
 * Coordinates a level. Awake hides the controls, players and HUDs and reads the save slot, player
 * count and level letter from PlayerPrefs and the scene name. Start applies the saved sound
 * settings and starts two repeating timers: the countdown shown in tempo and the wave check that
 * fills ordas. Pause and Continue switch the pause menu, time scale and audio, routing music on or
 * off through MusicSFX and effects through the SFX mixer. Other scripts read its public fields, as
 * EspecsSrc does with stt_especiais, slot and the control objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GameSrc : MonoBehaviour
{
    [System.NonSerialized] public int div_conts = 3000;
    [System.NonSerialized] public int div_lifes = 500;
    [System.NonSerialized] public int div_specs = 300;

    public int stt_continues = 3;
    /// <summary>
    /// This caps a player's especiais when EspecsSrc adds to them.
    /// </summary>
    public int stt_especiais = 2;
    [System.NonSerialized] public int stt_lifes;
    [System.NonSerialized] public bool em_espec;

    public bool em_boat = false;
    public bool em_horse = false;

    [System.NonSerialized] public bool complete;

    public int plrs;
    public int curr;
    public string level;
    public string slot;
    public int ordas;

    public AudioMixer mixer_sfx;

    public Text tempo;
    public List<GameObject> players;
    public GameObject player1;
    public GameObject player2;
    public GameObject control1;
    public GameObject control2;
    public GameObject controlx;
    public GameObject hud;

    public GameObject menu;
    public GameObject music;

    public GameObject cam;
    public GameObject go;
    public GameObject especial;
    public GameObject completo;
    public GameObject blacks;

    public GameObject mestre;
    public GameObject rbrn1;
    public GameObject rbrn2;
    public Material cinza;
    /// <summary>
    /// This countdown, shown in tempo, is lowered by one on each Tempo call.
    /// </summary>
    private int m_tempo = 100;
    /// <summary>
    /// Awake replaces this default with the Music source's volume, which MusicSFX(true) restores.
    /// </summary>
    private float m_vol = 0.12f;

    public GameObject rain;
    public GameObject snow;

    public Image spk;
    public Sprite spk_on;
    public Sprite spk_off;

    public AudioSource snd_menu;
    public AudioSource snd_mudar;
    public AudioSource snd_erro;

    void Awake()
    {

        // Everything starts hidden; EspecsSrc turns on the control and HUD for the player who
        // picks up an item.
        control1.SetActive(false);
        control2.SetActive(false);
        controlx.SetActive(false);

        players[0].SetActive(false);
        players[1].SetActive(false);
        players[2].SetActive(false);

        menu.GetComponent<MenuSrc>().hudp1.SetActive(false);
        menu.GetComponent<MenuSrc>().hudp2.SetActive(false);

        m_vol = GameObject.Find("Music").GetComponent<AudioSource>().volume;

        // slot becomes the suffix of save keys such as "PLAYERS_" + slot.
        slot = PlayerPrefs.GetInt("SLOT").ToString();

        foreach (GameObject plr in players)
        {
            // Each player starts with stt_continues continues.
            plr.GetComponent<PlayerSrc>().continues = stt_continues;
        }

        plrs = PlayerPrefs.GetInt("PLAYERS_" + slot);

        // For example, "Level_B" becomes "B", the letter that LevelPrev and LevelNext take.
        level = SceneManager.GetActiveScene().name.Replace("Level_", string.Empty).Trim();

    }

    void Start()
    {

        Application.runInBackground = true;

        // Gameplay runs 10% faster than real time; Continue restores the same 1.1.
        Time.timeScale = 1.1f;
        // SFX follows OFF_SFX first, and the OFF_ALL branch below can then force it off.
        if (PlayerPrefs.GetInt("OFF_SFX") == 1) { SoundSFX(false); } else { SoundSFX(true); }

        if (PlayerPrefs.GetInt("OFF_ALL") == 1)
        {
            spk.sprite = spk_off;
            SoundSFX(false);
            MusicSFX(false);
            GameObject.Find("Music").GetComponent<AudioSource>().mute = true;
        }
        else
        {
            spk.sprite = spk_on;
            // With OFF_MUSIC set, nothing here changes the music.
            if (PlayerPrefs.GetInt("OFF_MUSIC") == 0)
            {
                MusicSFX(true);
                GameObject.Find("Music").GetComponent<AudioSource>().mute = false;
            }
            if (PlayerPrefs.GetInt("OFF_SFX") == 0) { SoundSFX(true); }
        }

        if (PlayerPrefs.GetInt("QUALITY") == 0) { }
        if (PlayerPrefs.GetInt("QUALITY") == 1) { }
        if (PlayerPrefs.GetInt("QUALITY") == 2) { }

        // Both timers run on scaled time, so Pause stops them. Tempo fires at once, so 99 shows
        // first, and 0 is reached on the 100th call, 990 scaled seconds in.
        InvokeRepeating("Tempo", 0f, 10f);
        InvokeRepeating("CheckOrdas", 0.5f, 0.5f);

    }

    void Tempo()
    {

        m_tempo--;

        // The clamp keeps later calls showing 0.
        if (m_tempo < 0) { m_tempo = 0; }

        tempo.text = m_tempo.ToString();
        // The child Tempo_S is given the same text.
        tempo.transform.Find("Tempo_S").GetComponent<Text>().text = tempo.text;

    }

    public string LevelPrev(string atual)
    {

        string[] lvl = new string[] { "_", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N" };
        int curr = 0;

        // Demo and Pass scenes skip the search and return index 0.
        if (!SceneManager.GetActiveScene().name.Contains("_Demo"))
        {
            if (!SceneManager.GetActiveScene().name.Contains("_Pass"))
            {
                // curr ends at the matched index minus one: "B" at index 2 gives "A", and "A"
                // gives "_".
                for (int x = 0; x <= lvl.Length - 1; x++)
                {
                    if (lvl[x] == atual)
                    {
                        curr--;
                        break;
                    }
                    else
                    {
                        curr++;
                    }
                }
            }
        }

        return lvl[curr];

    }

    public string LevelNext(string atual)
    {

        string[] lvl = new string[] { "_", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N" };
        int curr = 0;

        if (!SceneManager.GetActiveScene().name.Contains("_Demo"))
        {
            if (!SceneManager.GetActiveScene().name.Contains("_Pass"))
            {
                // curr counts every element up to and including the match, ending at the index
                // plus one, so "B" gives "C".
                for (int x = 0; x <= lvl.Length - 1; x++)
                {
                    if (lvl[x] == atual)
                    {
                        curr++;
                        break;
                    }
                    else
                    {
                        curr++;
                    }
                }
            }
        }

        return lvl[curr];

    }

    #region Menu Option ; Sound

    public void Pause()
    {

        // Only while mestre and its inimigo are both active is mestre's first AudioSource muted;
        // in every other case the music object is muted.
        if (mestre.activeSelf)
        {
            if (!mestre.GetComponent<MestreSrc>().inimigo.activeSelf)
            {
                music.GetComponent<AudioSource>().mute = true;
            }
            else
            {
                mestre.GetComponents<AudioSource>()[0].mute = true;
            }
        }
        else
        {
            music.GetComponent<AudioSource>().mute = true;
        }
        // Effects are silenced through the mixer, not by stopping their sources.
        SoundSFX(false);
        menu.GetComponent<MenuSrc>().menulive.SetActive(true);
        menu.GetComponent<MenuSrc>().background.SetActive(true);

        snd_menu.Play();

        hud.SetActive(false);

        control1.SetActive(false);
        control2.SetActive(false);

        // A zero timeScale freezes deltaTime-based motion, Invoke timers and WaitForSeconds until
        // Continue sets 1.1 again.
        Time.timeScale = 0;
    }

    public void Continue()
    {

        Time.timeScale = 1.1f;

        // Settings are re-read from PlayerPrefs, so changes made in the pause menu take effect on
        // resume.
        if (PlayerPrefs.GetInt("OFF_MUSIC") == 1 || PlayerPrefs.GetInt("OFF_ALL") == 1) { MusicSFX(false); } else
        {
            MusicSFX(true);
            GameObject.Find("Music").GetComponent<AudioSource>().mute = false;
        }

        if (PlayerPrefs.GetInt("OFF_SFX") == 1 || PlayerPrefs.GetInt("OFF_ALL") == 1) { SoundSFX(false); } else { SoundSFX(true); }

        menu.GetComponent<MenuSrc>().menulive.SetActive(false);
        menu.GetComponent<MenuSrc>().background.SetActive(false);

        snd_erro.Play();

        hud.SetActive(true);

        // As for player 2, player 1's control comes back only while that player is in play.
        if (player1.activeSelf)
        {
            control1.SetActive(true);
        }

        if (player2 != null && player2.activeSelf)
        {
            control2.SetActive(true);
        }

    }

    public void SoundSFX(bool value)
    {

        // 0 dB leaves the mixer group at full level, and -80 dB, the mixer's floor, silences it;
        // "Volume" must be an exposed parameter of mixer_sfx.
        if (value) { mixer_sfx.SetFloat("Volume", 0f); } else { mixer_sfx.SetFloat("Volume", -80f); }
    }

    public void MusicSFX(bool value)
    {
        if (value)
        {

            // Turning music on restores what turning it off silences, whether mestre is active or
            // not.
            {
                // While mestre's inimigo is inactive, the Music volume is switched between m_vol
                // and 0; otherwise mestre's first AudioSource is muted or unmuted.
                if (!mestre.GetComponent<MestreSrc>().inimigo.activeSelf)
                {
                    GameObject.Find("Music").GetComponent<AudioSource>().volume = m_vol;
                }
                else
                {
                    mestre.GetComponents<AudioSource>()[0].mute = false;
                }
            }

        }
        else
        {
            if (!mestre.GetComponent<MestreSrc>().inimigo.activeSelf)
            {
                GameObject.Find("Music").GetComponent<AudioSource>().volume = 0f;
            }
            else
            {
                mestre.GetComponents<AudioSource>()[0].mute = true;
            }
        }
    }

    public void Qualidade(int vlr)
    {
        // vlr is an index into the project's quality levels.
        QualitySettings.SetQualityLevel(vlr);
    }

    private void GoMenu()
    {

        // The death menu is shown with two of overall's images hidden, and the music is silenced
        // by both volume and mute.
        menu.GetComponent<MenuSrc>().menudead.SetActive(true);
        menu.GetComponent<MenuSrc>().overall.transform.Find("ImgOver").GetComponent<Image>().enabled = false;
        menu.GetComponent<MenuSrc>().overall.transform.Find("ImgBack").GetComponent<Image>().enabled = false;
        music.GetComponent<AudioSource>().volume = 0f;
        music.GetComponent<AudioSource>().mute = true;
    }

    public void Audio()
    {
        // This toggles OFF_ALL and saves it; turning sound back on restores only the channels
        // whose own OFF_ setting is 0.
        if (PlayerPrefs.GetInt("OFF_ALL") == 0)
        {
            PlayerPrefs.SetInt("OFF_ALL", 1);

            spk.sprite = spk_off;

            MusicSFX(false);
            SoundSFX(false);

            GameObject.Find("Music").GetComponent<AudioSource>().mute = true;
            mestre.GetComponents<AudioSource>()[0].mute = true;
        }
        else
        {
            PlayerPrefs.SetInt("OFF_ALL", 0);

            spk.sprite = spk_on;

            if (PlayerPrefs.GetInt("OFF_MUSIC") == 0)
            {
                MusicSFX(true);
                GameObject.Find("Music").GetComponent<AudioSource>().mute = false;
                mestre.GetComponents<AudioSource>()[0].mute = false;
            }
            if (PlayerPrefs.GetInt("OFF_SFX") == 0) { SoundSFX(true); }
        }
    }
    #endregion

    private void CheckOrdas()
    {
        // 1000 is a sentinel. The lowest orda among enemies whose name lacks "_W" wins, so 3, 2
        // and 5 give 2, and if none qualify ordas becomes 0.
        int orda = 1000;
        GameObject[] inis = GameObject.FindGameObjectsWithTag("Inimigo");

        foreach (GameObject ini in inis)
        {
            if (!ini.name.Contains("_W"))
            {
                if (orda >= ini.GetComponent<InimigoSrc>().orda)
                {
                    orda = ini.GetComponent<InimigoSrc>().orda;
                }
            }
        }

        if (orda == 1000)
        {
            ordas = 0;
        }
        else
        {
            ordas = orda;
        }
    }

    public void Ordas()
    {
        // This lets other scripts refresh ordas at once instead of waiting for the 0.5 s timer.
        CheckOrdas();
    }

}
