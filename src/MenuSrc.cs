/*
 * Runs a level's in-game menu: it restores each player's saved character and stats, plays the
 * opening Ready/Go sequence, and handles the pause, restart, exit, sound and continue buttons.
 * Start re-applies the character chosen for the current SLOT through the BtnSelect methods and
 * then starts Init. Init waits, loads lives, continues, specials and points from PlayerPrefs,
 * plays the intro, enables the controls, and then shows either the tutorial or the Go prompt. All
 * shared state goes through the GameSrc found on the "Game" object: players, controls, HUD, camera
 * and sounds. Whether the overall panel is active decides if the buttons return to menudead or to
 * menulive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuSrc : MonoBehaviour {
    /// <summary>
    /// Indicator objects shown while music or sound effects are switched off; ImgsOff keeps them in
    /// step with the saved OFF_MUSIC and OFF_SFX values.
    /// </summary>
    public GameObject imgOffSfx, imgOffMsc;
    //Botões Menu
    public GameObject menulive;
    /// <summary>
    /// Alternative to menulive. Every button that hides or restores a menu picks between the two by
    /// overall.activeSelf.
    /// </summary>
    public GameObject menudead;
    /// <summary>
    /// Sub-panels for options and for the restart and exit confirmations. Each one replaces the
    /// current menu while it is open.
    /// </summary>
    public GameObject options, restart, exit;
    /// <summary>
    /// tutorial may be left unassigned; Start checks it for null before hiding it.
    /// </summary>
    public GameObject background, imgfade, tutorial;
    //Overall
    public GameObject overall;
    /// <summary>
    /// overp1 and overp2 are not read anywhere in this class.
    /// </summary>
    public GameObject overp1;
    public GameObject overp2;
    //Hud
    public GameObject hudp1;
    public GameObject hudp2;
    //Seleção de personagens
    public GameObject contp1;
    public GameObject contp2;
    public GameObject selectp1;
    public GameObject selectp2;
    // NEXT LEVEL
    public Text msg;
    /// <summary>
    /// Cached in Start. Every button handler depends on it, so none of them work before Start has
    /// run.
    /// </summary>
    GameSrc game;
    void Start() {
        // INIT stays 1 from here until Init has loaded the player stats and sets it back to 0.
        PlayerPrefs.SetInt("INIT", 1);

        if (tutorial != null)
            tutorial.SetActive(false);

        // The scene must contain an object named "Game" with a GameSrc; otherwise this line throws
        // and nothing below runs.
        game = GameObject.Find("Game").GetComponent<GameSrc>();
        game.menu.GetComponent<MenuSrc>().msg.text = string.Empty;
        // The pause button, bar and clock stay hidden during the intro. Init turns them back on.
        game.hud.GetComponent<HudSrc>().btnPause.SetActive(false);
        game.hud.GetComponent<HudSrc>().barra.SetActive(false);
        game.hud.GetComponent<HudSrc>().clock.SetActive(false);
        // In one-player mode the regular control1 is hidden and replaced by controlx. From then
        // on, every use of game.control1 (Init, BackTutorial, BtnSelect*P1) acts on controlx.
        if (game.plrs == 1) {
            game.control1.SetActive(false);
            game.control1 = game.controlx;
            // The saved choice is read from the key "PLAYER1_" plus the slot number. Values 1, 2
            // and 3 call the select method for players[0], players[1] and players[2]; any other
            // value, including 0 for an unset key, keeps the current player1. For example, SLOT 2
            // with PLAYER1_2 = 3 calls BtnSelect3P1.
            if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 1) {
                // A select method called here may deduct a continue and reset lives. Init
                // overwrites both from PlayerPrefs two seconds later.
                BtnSelect1P1();
            } else if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 2) {
                BtnSelect2P1();
            } else if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 3) {
                BtnSelect3P1();
            }
        } else {
            // In two-player mode both players are restored the same way; player 2 reads "PLAYER2_"
            // plus the slot.
            if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 1) {
                BtnSelect1P1();
            } else if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 2) {
                BtnSelect2P1();
            } else if (PlayerPrefs.GetInt("PLAYER1_" + PlayerPrefs.GetInt("SLOT")) == 3) {
                BtnSelect3P1();
            }
            if (PlayerPrefs.GetInt("PLAYER2_" + PlayerPrefs.GetInt("SLOT")) == 1) {
                BtnSelect1P2();
            } else if (PlayerPrefs.GetInt("PLAYER2_" + PlayerPrefs.GetInt("SLOT")) == 2) {
                BtnSelect2P2();
            } else if (PlayerPrefs.GetInt("PLAYER2_" + PlayerPrefs.GetInt("SLOT")) == 3) {
                BtnSelect3P2();
            }
        }
        // Syncs the off-icons with the saved sound settings before the menu is first shown.
        ImgsOff();
        // Init runs as a coroutine so its waits spread the intro over about five seconds without
        // blocking the frame.
        StartCoroutine(Init());
    }

    /// <summary>
    /// Timeline: Ready and Go are hidden at 0 s, and at 2 s the bar appears and stats are loaded.
    /// Ready and the fade-out follow, the players taunt from 3 s to 4 s, Go shows at 4 s, and
    /// controls are enabled at about 5 s.
    /// </summary>
    IEnumerator Init() {
        bool p1 = false;
        bool p2 = false;

        game.hud.GetComponent<HudSrc>().ready.SetActive(false);
        game.hud.GetComponent<HudSrc>().go.SetActive(false);

        yield return new WaitForSeconds(2);

        game.hud.GetComponent<HudSrc>().barra.SetActive(true);

        // The returned level name becomes part of the PlayerPrefs keys that stats are read from.
        // "_" means there is no earlier level to carry stats from.
        string level = game.LevelPrev(game.level);

        if (level == "_") {
            // With no previous level, both players' keys for the current level are reset to 3
            // continues, 0 lives, 1 special and 0 points. Anything already saved under them is
            // overwritten. The else branches below then read these values back.
            PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_CONTINUES", 3);
            PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_LIFES", 0);
            PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_SPECIALS", 1);
            PlayerPrefs.SetInt("P1_" + game.slot + "_" + game.level + "_POINTS", 0);

            PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_CONTINUES", 3);
            PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_LIFES", 0);
            PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_SPECIALS", 1);
            PlayerPrefs.SetInt("P2_" + game.slot + "_" + game.level + "_POINTS", 0);
        }

        //Status do player 1
        if (game.player1 != null) {
            if (level != "_") {
                // Stats carry over from the previous level's keys. For example, slot 1 at level
                // "B" with LevelPrev returning "A" reads P1_1_A_CONTINUES.
                game.player1.GetComponent<PlayerSrc>().continues = PlayerPrefs.GetInt("P1_" + game.slot + "_" + level + "_CONTINUES");
                game.player1.GetComponent<PlayerSrc>().lifes = PlayerPrefs.GetInt("P1_" + game.slot + "_" + level + "_LIFES");
                game.player1.GetComponent<PlayerSrc>().especiais = PlayerPrefs.GetInt("P1_" + game.slot + "_" + level + "_SPECIALS");
                game.player1.GetComponent<PlayerSrc>().pontos = PlayerPrefs.GetInt("P1_" + game.slot + "_" + level + "_POINTS");
            } else {
                // stt_lifes and stt_continues are filled only on this path. The BtnSelect methods
                // later use stt_lifes to refill lives when a continue is spent.
                game.stt_lifes = PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.level + "_LIFES");
                game.player1.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
                game.stt_continues = PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.level + "_CONTINUES");
                game.player1.GetComponent<PlayerSrc>().continues = game.stt_continues;

                // On the first level, player 1 gets one special only in the boat or horse stages.
                if (game.em_boat || game.em_horse) {
                    game.player1.GetComponent<PlayerSrc>().especiais = 1;
                }

                game.player1.GetComponent<PlayerSrc>().pontos = PlayerPrefs.GetInt("P1_" + game.slot + "_" + game.level + "_POINTS");            
            }
            p1 = true;
            game.menu.GetComponent<MenuSrc>().hudp1.SetActive(true);
        }

        //Status do player 2
        if (game.player2 != null && PlayerPrefs.GetInt("PLAYERS_" + game.slot) == 2) {
            if (level != "_") {
                game.player2.GetComponent<PlayerSrc>().continues = PlayerPrefs.GetInt("P2_" + game.slot + "_" + level + "_CONTINUES");
                game.player2.GetComponent<PlayerSrc>().lifes = PlayerPrefs.GetInt("P2_" + game.slot + "_" + level + "_LIFES");
                game.player2.GetComponent<PlayerSrc>().especiais = PlayerPrefs.GetInt("P2_" + game.slot + "_" + level + "_SPECIALS");
                game.player2.GetComponent<PlayerSrc>().pontos = PlayerPrefs.GetInt("P2_" + game.slot + "_" + level + "_POINTS");
            } else {
                // This overwrites the stt_lifes and stt_continues just set for player 1, so the
                // last player loaded decides them.
                game.stt_lifes = PlayerPrefs.GetInt("P2_" + game.slot + "_" + game.level + "_LIFES");
                game.player2.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
                game.stt_continues = PlayerPrefs.GetInt("P2_" + game.slot + "_" + game.level + "_CONTINUES");
                game.player2.GetComponent<PlayerSrc>().continues = game.stt_continues;
                // Unlike player 1, player 2 gets one special on the first level regardless of
                // stage type.
                game.player2.GetComponent<PlayerSrc>().especiais = 1;
                game.player2.GetComponent<PlayerSrc>().pontos = PlayerPrefs.GetInt("P2_" + game.slot + "_" + game.level + "_POINTS");
            }
            p2 = true;
            game.menu.GetComponent<MenuSrc>().hudp2.SetActive(true);
        }

        game.hud.GetComponent<HudSrc>().btnPause.SetActive(true);
        game.hud.GetComponent<HudSrc>().clock.SetActive(true);

        // Stats are now in place, so the INIT flag set in Start is cleared.
        PlayerPrefs.SetInt("INIT", 0);
        
        // The saved music setting is applied before the music starts 0.7 s later.
        if (PlayerPrefs.GetInt("OFF_MUSIC") == 1) {
            game.MusicSFX(false);
        } else {
            game.MusicSFX(true);
        }
        GameObject.Find("Music").GetComponent<AudioSource>().PlayDelayed(0.7f);
        game.hud.GetComponent<HudSrc>().ready.SetActive(true);
        game.hud.GetComponent<HudSrc>().go.SetActive(false);
        // The Game object needs at least three AudioSources. Index 1 plays with Ready here and
        // index 2 plays with Go below.
        game.GetComponents<AudioSource>()[1].PlayDelayed(0.45f);
        game.cam.GetComponent<FadeSrc>().FadeOut();
        yield return new WaitForSeconds(1);

        // Both players hold the Taunt animation for the one-second wait that follows.
        game.player1.GetComponent<Animator>().SetBool("Taunt",true);
        if (game.player2 != null) {
            game.player2.GetComponent<Animator>().SetBool("Taunt",true);
        }
        game.menu.GetComponent<MenuSrc>().msg.text = string.Empty;

        yield return new WaitForSeconds(1f);

        game.player1.GetComponent<Animator>().SetBool("Taunt", false);
        if (game.player2 != null) {
            game.player2.GetComponent<Animator>().SetBool("Taunt", false);
        }

        game.hud.GetComponent<HudSrc>().go.SetActive(true);
        game.hud.GetComponent<HudSrc>().ready.SetActive(false);
        game.GetComponents<AudioSource>()[2].PlayDelayed(0.2f);
        yield return new WaitForSeconds(1f);

        game.menu.GetComponent<MenuSrc>().msg.text = string.Empty;

        // ---------------------------------------------
        //            QUANDO O P2 ENTRA NO FIM DA FASE
        // ---------------------------------------------
        if (PlayerPrefs.GetInt("PLAYERS_" + game.slot) == 1) {
            // When the slot is saved as one-player, curr and plrs are forced to 1, the camera's
            // morto is set to "p2#", and control2 is hidden. On level "D" the follow offset z is
            // set to -1 both before and after the 0.07 s wait.
            game.curr = 1;
            game.plrs = 1;
            if (game.level == "D") {
                game.cam.GetComponent<FollowTarget>().offset.z = -1;
            }
            game.cam.GetComponent<CameraSrc>().morto = "p2#";
            yield return new WaitForSeconds(0.07f);
            if (game.level == "D") {
                game.cam.GetComponent<FollowTarget>().offset.z = -1;
            }
            game.control2.SetActive(false);
        }
        // ---------------------------------------------
        //         FIM QUANDO O P2 ENTRA NO FIM DA FASE
        // ---------------------------------------------

        game.hud.GetComponent<HudSrc>().barra.SetActive(true);
        game.hud.GetComponent<HudSrc>().btnPause.SetActive(true);
        game.hud.GetComponent<HudSrc>().go.SetActive(false);

        // Only players whose stats were loaded above get their controls back.
        if (p1)
            game.control1.SetActive(true);
        if (p2)
            game.control2.SetActive(true);

        // The tutorial shows only on Level_A, and only once per slot. The flag is saved before it
        // appears, so quitting during the tutorial still counts as seen. While it is up, the HUD
        // and the players' controls (control1, which is controlx with one player, and control2
        // with two) are hidden, and BackTutorial restores them.
        if (SceneManager.GetActiveScene().name == "Level_A" && PlayerPrefs.GetInt("TUTORIAL" + game.slot) == 0) {
            PlayerPrefs.SetInt("TUTORIAL" + game.slot, 1);

            game.hud.SetActive(false);

            tutorial.SetActive(true);

            game.control1.SetActive(false);
            if (game.plrs == 2)
                game.control2.SetActive(false);
        } else {
            // The Go prompt is also skipped when the tutorial opens; BackTutorial starts it
            // instead.
            if (game.level != "C" && game.level != "G") { // nao mostra o GO! caso seja a fase da caverna
                StartCoroutine(Go());
            }
        }
    }

    /// <summary>
    /// Blinks the Go prompt three times (t = 0, 1, 2), alternating the ImgGo text and the ImgSeta
    /// hand every 0.35 s and playing the prompt's sound each cycle. The whole prompt takes about
    /// 2.1 s and ends hidden.
    /// </summary>
    IEnumerator Go() {
        // Reads the Game object again instead of using the field cached by Start.
        game = GameObject.Find("Game").GetComponent<GameSrc>();
        // game.go must have children named "ImgSeta" and "ImgGo"; a missing child makes Find
        // return null and this line throw.
        GameObject handGo = game.go.transform.Find("ImgSeta").transform.gameObject;
        GameObject textGo = game.go.transform.Find("ImgGo").transform.gameObject;
        game.go.SetActive(true);
        for (int t = 0; t <= 2; t++) {
            game.go.GetComponent<AudioSource>().Play();
            textGo.SetActive(true);
            handGo.SetActive(false);
            yield return new WaitForSeconds(0.35f);
            handGo.SetActive(true);
            textGo.SetActive(false);
            yield return new WaitForSeconds(0.35f);
        }
        game.go.SetActive(false);
    }

    /// <summary>
    /// Undoes what Init hid when the tutorial opened: the HUD, control1, and control2 when there
    /// are two players. It then closes the tutorial and starts the Go prompt that Init skipped.
    /// </summary>
    public void BackTutorial() {
        game.hud.SetActive(true);
        game.control1.SetActive(true);
        if (game.plrs == 2)
            game.control2.SetActive(true);
        tutorial.SetActive(false);

        StartCoroutine(Go());
    }

    // Selecionadores, marcadores, etc:
    public void BtnRestart() {
        // With the overall panel showing, restart happens at once with no confirmation. Otherwise
        // the live menu is replaced by the restart confirmation panel.
        if (overall.activeSelf) {
            BtnRstYes();
        } else {
            menulive.SetActive(false);
            restart.SetActive(true);
            game.snd_mudar.Play();
        }
    }
    /// <summary>
    /// Hides whichever menu is current and opens options. BtnOK reverses this using the same
    /// overall test.
    /// </summary>
    public void BtnOptions() {
        if (overall.activeSelf) {
            menudead.SetActive(false);
        } else {
            menulive.SetActive(false);
        }
        options.SetActive(true);
        game.snd_mudar.Play();
    }
    /// <summary>
    /// Opens the exit confirmation. BtnExitYes or BtnExitNo closes it.
    /// </summary>
    public void BtnExit() {
        if (overall.activeSelf) {
            menudead.SetActive(false);
        } else {
            menulive.SetActive(false);
        }
        exit.SetActive(true);
        game.snd_mudar.Play();
    }
    /// <summary>
    /// Closes options and returns to menudead or menulive, whichever matches overall.
    /// </summary>
    public void BtnOK() {
        game.snd_erro.Play();
        options.SetActive(false);
        if (overall.activeSelf) {
            menudead.SetActive(true);
        } else {
            menulive.SetActive(true);
        }
    }

    public void BtnExitYes() {
        // Invoke runs on scaled time, so a paused timeScale of 0 would stop CloseCamExt from ever
        // firing; resetting it to 1 also lets the loaded scene run at normal speed.
        Time.timeScale = 1.0f;
        exit.SetActive(false);
        // Turning the camera off blanks the view during the 0.4 s wait before the scene changes.
        game.cam.GetComponent<Camera>().enabled = false;
        game.snd_erro.Play();
        // The method is named by string, so renaming CloseCamExt breaks this call with no compile
        // error. The same holds for CloseCamRst in BtnRstYes.
        Invoke("CloseCamExt", 0.4f);
    }
    public void BtnRstYes() {
        Time.timeScale = 1.0f;
        restart.SetActive(false);
        game.cam.GetComponent<Camera>().enabled = false;
        game.snd_erro.Play();
        Invoke("CloseCamRst", 0.4f);
    }
    void CloseCamRst() {
        // Reloads the current level from scratch, so Start and Init run again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    void CloseCamExt() {
        // Leaves the level by loading the scene named "Menu".
        SceneManager.LoadScene("Menu");
    }
    /// <summary>
    /// Cancelling exit restores the menu chosen by overall and plays the back sound.
    /// </summary>
    public void BtnExitNo() {
        if (overall.activeSelf) {
            menudead.SetActive(true);
        } else {
            menulive.SetActive(true);
        }
        exit.SetActive(false);
        game.snd_erro.Play();
    }
    /// <summary>
    /// Cancelling restart works the same way as cancelling exit.
    /// </summary>
    public void BtnRstNo() {
        if (overall.activeSelf) {
            menudead.SetActive(true);
        } else {
            menulive.SetActive(true);
        }
        restart.SetActive(false);
        game.snd_erro.Play();
    }
    public void BtnSfx() {
        // Toggles OFF_SFX between 0 and 1. An unset key reads as 0, so the first press turns
        // effects off.
        if (PlayerPrefs.GetInt("OFF_SFX") == 0) {
            PlayerPrefs.SetInt("OFF_SFX", 1);
            game.SoundSFX(false);
        } else {
            PlayerPrefs.SetInt("OFF_SFX", 0);
            game.SoundSFX(true);
        }
        ImgsOff();
        game.snd_mudar.Play();
    }
    public void BtnMusic() {
        // Toggles OFF_MUSIC the same way. Init reads this value to decide whether music plays at
        // level start.
        if (PlayerPrefs.GetInt("OFF_MUSIC") == 0) {
            PlayerPrefs.SetInt("OFF_MUSIC", 1);
            game.MusicSFX(false);
        } else {
            PlayerPrefs.SetInt("OFF_MUSIC", 0);
            game.MusicSFX(true);
        }
        ImgsOff();
        game.snd_mudar.Play();
    }

    public void BtnContinue1() {
        // Frees the camera, refills player 1's HUD bar to 100, and swaps the continue panel for
        // character select. Choosing happens in BtnSelect*P1.
        game.cam.GetComponent<CameraSrc>().free = true;
        game.hud.GetComponent<HudSrc>().pbar1.value = 100;
        contp1.SetActive(false);
        selectp1.SetActive(true);
    }
    public void BtnContinue2() {
        // Player 2 counterpart of BtnContinue1, using pbar2, contp2 and selectp2.
        game.cam.GetComponent<CameraSrc>().free = true;
        game.hud.GetComponent<HudSrc>().pbar2.value = 100;
        contp2.SetActive(false);
        selectp2.SetActive(true);
    }

    /// <summary>
    /// Swaps player 1 for a new instance of players[0]. When the current object is not named
    /// "PlayerA", a continue is deducted, lives reset to stt_lifes and health set to 100. These
    /// changes are made on the old object before CopyValues receives it.
    /// </summary>
    public void BtnSelect1P1() {
        if (game.player1.name != "PlayerA") {
            game.player1.GetComponent<PlayerSrc>().continues = game.player1.GetComponent<PlayerSrc>().continues - 1;
            game.player1.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player1.GetComponent<PlayerSrc>().health = 100;
        }
        // The new player is created at the origin with this menu object's rotation.
        GameObject orig = Instantiate(game.players[0], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player1.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        // The old object is checked by name. If player1 is not one of the three base prefab names,
        // the old player1 is moved to the origin and destroyed after 1 s. Otherwise it is only
        // deactivated.
        if (game.player1.name != "PlayerA" && 
            game.player1.name != "PlayerC" && 
            game.player1.name != "PlayerB") {
            game.player1.transform.position = Vector3.zero;
            Destroy(game.player1, 1);
        } else {
            game.player1.SetActive(false);
        }
        // Every reference to the old player is moved to the new one: the game, the control, and
        // the HUD through Settings.
        game.player1 = orig;
        game.control1.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp1.SetActive(false);
        selectp1.SetActive(false);
        // The new player starts through Renascer(true), and the select panels are closed.
        StartCoroutine(game.player1.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Same as BtnSelect1P1 but uses players[1]; no continue is charged when the current name is
    /// "PlayerB".
    /// </summary>
    public void BtnSelect2P1() {
        if (game.player1.name != "PlayerB") {
            game.player1.GetComponent<PlayerSrc>().continues = game.player1.GetComponent<PlayerSrc>().continues - 1;
            game.player1.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player1.GetComponent<PlayerSrc>().health = 100;
        }
        GameObject orig = Instantiate(game.players[1], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player1.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        if (game.player1.name != "PlayerA" &&
            game.player1.name != "PlayerC" &&
            game.player1.name != "PlayerB") {
            game.player1.transform.position = Vector3.zero;
            Destroy(game.player1, 1);
        } else {
            game.player1.SetActive(false);
        }
        game.player1 = orig;
        game.control1.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp1.SetActive(false);
        selectp1.SetActive(false);
        StartCoroutine(game.player1.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Same as BtnSelect1P1 but uses players[2]; no continue is charged when the current name is
    /// "PlayerC".
    /// </summary>
    public void BtnSelect3P1() {
        if (game.player1.name != "PlayerC") {
            game.player1.GetComponent<PlayerSrc>().continues = game.player1.GetComponent<PlayerSrc>().continues - 1;
            game.player1.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player1.GetComponent<PlayerSrc>().health = 100;
        }
        GameObject orig = Instantiate(game.players[2], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player1.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        if (game.player1.name != "PlayerA" &&
            game.player1.name != "PlayerC" &&
            game.player1.name != "PlayerB") {
            game.player1.transform.position = Vector3.zero;
            Destroy(game.player1, 1);
        } else {
            game.player1.SetActive(false);
        }
        game.player1 = orig;
        game.control1.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp1.SetActive(false);
        selectp1.SetActive(false);
        StartCoroutine(game.player1.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Player 2 version of BtnSelect1P1. It uses game.player2, control2 and the player 2 panels;
    /// stt_lifes is still the shared value set in Init.
    /// </summary>
    public void BtnSelect1P2() {
        if (game.player2.name != "PlayerA") {
            game.player2.GetComponent<PlayerSrc>().continues = game.player2.GetComponent<PlayerSrc>().continues - 1;
            game.player2.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player2.GetComponent<PlayerSrc>().health = 100;
        }
        GameObject orig = Instantiate(game.players[0], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player2.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        if (game.player2.name != "PlayerA" &&
            game.player2.name != "PlayerC" &&
            game.player2.name != "PlayerB") {
            game.player2.transform.position = Vector3.zero;
            Destroy(game.player2, 1);
        } else {
            game.player2.SetActive(false);
        }
        game.player2 = orig;
        game.control2.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp2.SetActive(false);
        selectp2.SetActive(false);
        StartCoroutine(game.player2.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Player 2 version using players[1]; no continue is charged when the current name is
    /// "PlayerB".
    /// </summary>
    public void BtnSelect2P2() {
        if (game.player2.name != "PlayerB") {
            game.player2.GetComponent<PlayerSrc>().continues = game.player2.GetComponent<PlayerSrc>().continues - 1;
            game.player2.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player2.GetComponent<PlayerSrc>().health = 100;
        }
        GameObject orig = Instantiate(game.players[1], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player2.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        if (game.player2.name != "PlayerA" &&
            game.player2.name != "PlayerC" &&
            game.player2.name != "PlayerB") {
            game.player2.transform.position = Vector3.zero;
            Destroy(game.player2, 1);
        } else {
            game.player2.SetActive(false);
        }
        game.player2 = orig;
        game.control2.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp2.SetActive(false);
        selectp2.SetActive(false);
        StartCoroutine(game.player2.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Player 2 version using players[2]; no continue is charged when the current name is
    /// "PlayerC".
    /// </summary>
    public void BtnSelect3P2() {
        if (game.player2.name != "PlayerC") {
            game.player2.GetComponent<PlayerSrc>().continues = game.player2.GetComponent<PlayerSrc>().continues - 1;
            game.player2.GetComponent<PlayerSrc>().lifes = game.stt_lifes;
            game.player2.GetComponent<PlayerSrc>().health = 100;
        }
        GameObject orig = Instantiate(game.players[2], Vector3.zero, transform.rotation);
        orig.SetActive(true);
        orig.GetComponent<PlayerSrc>().CopyValues(game.player2.GetComponent<PlayerSrc>());
        PlayerTexture(orig);
        if (game.player2.name != "PlayerA" &&
            game.player2.name != "PlayerC" &&
            game.player2.name != "PlayerB") {
            game.player2.transform.position = Vector3.zero;
            Destroy(game.player2, 1);
        } else {
            game.player2.SetActive(false);
        }
        game.player2 = orig;
        game.control2.GetComponent<ControlSrc>().player = orig;
        game.hud.GetComponent<HudSrc>().Settings();
        contp2.SetActive(false);
        selectp2.SetActive(false);
        StartCoroutine(game.player2.GetComponent<PlayerSrc>().Renascer(true));
    }
    /// <summary>
    /// Sets the model's texture from the player's id: 1 uses tex1 and 2 uses tex2, and any other id
    /// keeps the current texture. Reading Renderer.material gives this renderer its own material
    /// copy, so only this model is changed.
    /// </summary>
    private void PlayerTexture(GameObject obj) {
        PlayerSrc ps = obj.GetComponent<PlayerSrc>();
        if (ps.id == 1) {
            obj.GetComponent<PlayerSrc>().model.GetComponent<Renderer>().material.mainTexture = obj.GetComponent<PlayerSrc>().tex1;
        } else if (ps.id == 2) {
            obj.GetComponent<PlayerSrc>().model.GetComponent<Renderer>().material.mainTexture = obj.GetComponent<PlayerSrc>().tex2;
        }
    }

    /// <summary>
    /// Each off-icon is shown exactly when its saved flag is 1. Start and both sound toggles call
    /// this after the value changes.
    /// </summary>
    public void ImgsOff() {
        if (PlayerPrefs.GetInt("OFF_MUSIC") == 1) {
            imgOffMsc.SetActive(true);
        } else {
            imgOffMsc.SetActive(false);
        }
        if (PlayerPrefs.GetInt("OFF_SFX") == 1) {
            imgOffSfx.SetActive(true);
        } else {
            imgOffSfx.SetActive(false);
        }
    }
}
