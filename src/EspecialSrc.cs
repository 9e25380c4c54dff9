/*
 * Runs a timed special attack on a busy flag: Exec_Especial takes the triggering player and starts
 * Especial only when no run is in progress. Especial hides unengaged enemies, removes dynamite,
 * saves and hides the HUD panels, freezes the scene through Travar(true) and adds a second camera
 * that follows this object while the rotor spins, sounds and flashes. Desfocar then stops the
 * effect, restores panels and hidden parts, and starts Die, Danos or Hit on enemies with credit to
 * the player. It then releases the scene through Travar(false), which also schedules CT_Ordas.
 * From the call to the release about 6.55 s pass: 0.2 + 1.5 s in Especial, then 3 + 0.5 + 1.25 +
 * 0.1 s in Desfocar.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.AI;



/// <summary>
/// Component on the special-attack object. Its own transform is turned toward CbCam, set onto the
/// terrain and used as the target of the extra camera. Every enemy lookup is done by tag at the
/// moment of the call, and FindGameObjectsWithTag returns only active objects. So an object that
/// spawns or is deactivated between Especial and Desfocar can be seen by one pass and missed by the
/// other.
/// </summary>
public class EspecialSrc : MonoBehaviour
{

    /// <summary>
    /// Spun about its local z axis by Update while girar is true. Tiros replays its first
    /// AudioSource on each shot tick.
    /// </summary>
    public GameObject rotor;

    /// <summary>
    /// Muzzle-flash object, switched on by FlashOn and off by FlashOff. Desfocar calls FlashOff
    /// once more after cancelling the repeats, so it is left dark.
    /// </summary>
    public GameObject muzzle;



    /// <summary>
    /// Three figure objects, all hidden in Start. Especial hides all three again at the start of
    /// each run and then shows at most one: the first whose name part no current player holds.
    /// Desfocar does not hide them, so the chosen one stays visible until the next run.
    /// </summary>
    public GameObject player_a;

    public GameObject player_b;

    public GameObject player_c;



    /// <summary>
    /// Player given to Exec_Especial. Desfocar passes it to every Die and Danos coroutine so that
    /// each hit is credited to that player.
    /// </summary>
    private GameObject player;



    /// <summary>
    /// GameSrc found in Start. It supplies the players, menu, HUD, main camera, blacks overlay and
    /// the wave call used throughout.
    /// </summary>
    GameSrc game;



    /// <summary>
    /// Busy flag. Exec_Especial sets it and only the last line of Desfocar clears it, so a second
    /// call returns false for the whole run of about 6.55 s.
    /// </summary>
    bool clq;

    /// <summary>
    /// While true, Update spins the rotor. It is set 1.7 s into the run and cleared as the first
    /// stop step of Desfocar.
    /// </summary>
    bool girar;

    // Each frozen unit's agent speed, kept by unit so that each resumes at its own.
    Dictionary<GameObject, float> bk_speed_mst = new Dictionary<GameObject, float>();

    /// <summary>
    /// True when the main camera's FollowTarget speed was exactly 0 at 0.2 s into the run. Desfocar
    /// then writes 0 back at the end, after FollowTarget.Desfocar has been called.
    /// </summary>
    bool clock;



    /// <summary>
    /// Which player-1 panel was showing when the special began: 1 for hudp1, 2 for contp1, 3 for
    /// overp1, 4 for selectp1. It is 0 before any run, and Desfocar restores nothing for 0.
    /// </summary>
    int plr1_stt;

    /// <summary>
    /// Same codes for the player-2 panels. Desfocar reads it only when game.player2 is not null.
    /// </summary>
    int plr2_stt;



    /// <summary>
    /// Hides the three figures up front, so none shows until Especial picks one.
    /// </summary>
    void Start()

    {

        // GameObject.Find sees only active objects. If no active object is named Game, Find
        // returns null and the GetComponent call throws here.
        game = GameObject.Find("Game").GetComponent<GameSrc>();



        player_a.SetActive(false);

        player_b.SetActive(false);

        player_c.SetActive(false);

    }



    /// <summary>
    /// Per-frame spin only. Multiplying by Time.deltaTime gives 400 degrees per second at any frame
    /// rate, so the 3 s spin before Desfocar stops it turns the rotor about 1200 degrees.
    /// </summary>
    void Update()

    {

        if (girar)

        {

            // Rotate with no Space argument turns about the rotor's own z axis.
            rotor.transform.Rotate(new Vector3(0, 0, 400 * Time.deltaTime));

        }

    }



    /// <summary>
    /// Entry point. It returns true and starts Especial when no run is in progress; otherwise it
    /// returns false and leaves player unchanged. plr is stored before the coroutine starts.
    /// StartCoroutine runs Especial up to its first yield before returning, so the hiding, panel
    /// saving and freeze all happen within this call.
    /// </summary>
    public bool Exec_Especial(GameObject plr)

    {

        if (!clq)

        {

            clq = true;

            player = plr;

            StartCoroutine(Especial());



            return true;

        }



        return false;

    }



    /// <summary>
    /// First phase. Everything before the first yield runs inside Exec_Especial's call. 0.2 s later
    /// the extra camera is built. After another 1.5 s the firing repeats start and Desfocar takes
    /// over.
    /// </summary>
    IEnumerator Especial()

    {

        // Raised on GameSrc for the whole run and lowered on the second-to-last line of Desfocar.
        game.em_espec = true;



        // The key is built from the save slot; slot 2, for example, reads PLAYERS_2. A value of 1
        // takes the one-player branch. Any other value takes the two-player branch, including the
        // 0 that GetInt returns for a missing key, and that branch reads game.player2.name.
        if (PlayerPrefs.GetInt("PLAYERS_" + game.slot) == 1)

        {

            player_a.SetActive(false);

            player_b.SetActive(false);

            player_c.SetActive(false);



            // Shows the first of A, B, C whose name part is absent from player1's name. Contains
            // is ordinal and case-sensitive. Player1 named PlayerA skips A, and the B test then
            // passes, so player_b shows. Player1 named PlayerB or PlayerC shows player_a.
            if (!game.player1.name.Contains("PlayerA"))

            {

                player_a.SetActive(true);

            }

            else if (!game.player1.name.Contains("PlayerB"))

            {

                player_b.SetActive(true);

            }

            else if (!game.player1.name.Contains("PlayerC"))

            {

                player_c.SetActive(true);

            }

        }

        else

        {

            player_a.SetActive(false);

            player_b.SetActive(false);

            player_c.SetActive(false);



            // A part counts as free only if both players lack it. Player1 PlayerA with player2
            // PlayerB leaves only player_c shown; PlayerC with PlayerA shows player_b. If all
            // three parts are taken, none is shown.
            if (!game.player1.name.Contains("PlayerA") && !game.player2.name.Contains("PlayerA"))

            {

                player_a.SetActive(true);

            }

            else if (!game.player1.name.Contains("PlayerB") && !game.player2.name.Contains("PlayerB"))

            {

                player_b.SetActive(true);

            }

            else if (!game.player1.name.Contains("PlayerC") && !game.player2.name.Contains("PlayerC"))

            {

                player_c.SetActive(true);

            }

        }



        // Only regular enemies not yet engaged (state NONE) are hidden here. Desfocar later
        // restores the same NONE set and sends every other one to Die.
        GameObject[] inis = GameObject.FindGameObjectsWithTag("Inimigo");

        foreach (GameObject sld in inis)

        {

            if (sld.GetComponent<InimigoSrc>().state == InimigoSrc.TState.NONE)

            {

                // low is switched off here, and Desfocar switches the same object back on when the
                // enemy still reads NONE.
                sld.GetComponent<InimigoSrc>().low.SetActive(false);



                GameObject mdl = sld.GetComponent<InimigoSrc>().GetModel();

                // transform.Find with a plain name looks only at direct children. Each model needs
                // a direct child named exactly like itself that carries the Renderer; otherwise
                // GetComponent runs on null and this line throws.
                mdl.transform.Find(mdl.name).GetComponent<Renderer>().enabled = false;



                // Extra parts are matched by exact, case-sensitive name. Char16 is capitalised and
                // hides Char16-2, char08 hides three parts, and the other listed models hide one
                // hat each. Any other model name hides only its main renderer.
                if (mdl.name.Equals("char04"))

                {

                    mdl.transform.Find("char04_hat").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("char08"))

                {

                    mdl.transform.Find("char08_hat").GetComponent<Renderer>().enabled = false;

                    mdl.transform.Find("char08_Holster").GetComponent<Renderer>().enabled = false;

                    mdl.transform.Find("char08_shoes").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("char09"))

                {

                    mdl.transform.Find("char09_hat").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("char10"))

                {

                    mdl.transform.Find("char10_hat").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("char12"))

                {

                    mdl.transform.Find("char12_hat").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("char13"))

                {

                    mdl.transform.Find("char13_hat").GetComponent<Renderer>().enabled = false;

                }

                if (mdl.name.Equals("Char16"))

                {

                    mdl.transform.Find("Char16-2").GetComponent<Renderer>().enabled = false;

                }

            }

        }



        // Each component type is tested on its own, so one object carrying several of them goes
        // through every matching branch. The NONE tests read state before Travar(true) overwrites
        // it further down. CavaleiroSrc hides only its horse.
        GameObject[] inis2 = GameObject.FindGameObjectsWithTag("InimigoAdv");

        foreach (GameObject cav in inis2)

        {

            if (cav.GetComponent<CavaleiroSrc>() && cav.GetComponent<CavaleiroSrc>().state == PersonagemSrc.TState.NONE)

            {

                cav.GetComponent<CavaleiroSrc>().horse.SetActive(false);

            }

            // For VoadorSrc the model, smoke, both helice objects, the parent of arma and the
            // object's own Renderer go dark. The object must carry a Renderer, or the last line
            // throws.
            if (cav.GetComponent<VoadorSrc>() && cav.GetComponent<VoadorSrc>().state == PersonagemSrc.TState.NONE)

            {

                cav.GetComponent<VoadorSrc>().model.SetActive(false);

                cav.GetComponent<VoadorSrc>().smoke.SetActive(false);

                cav.GetComponent<VoadorSrc>().helice1.SetActive(false);

                cav.GetComponent<VoadorSrc>().helice2.SetActive(false);

                cav.GetComponent<VoadorSrc>().arma.transform.parent.gameObject.SetActive(false);



                cav.GetComponent<Renderer>().enabled = false;

            }



            if (cav.GetComponent<FaquistaSrc>() && cav.GetComponent<FaquistaSrc>().state == FaquistaSrc.TState.NONE)

            {

                cav.GetComponent<FaquistaSrc>().model.SetActive(false);

            }

            if (cav.GetComponent<GiradorSrc>() && cav.GetComponent<GiradorSrc>().state == GiradorSrc.TState.NONE)

            {

                cav.GetComponent<GiradorSrc>().model.SetActive(false);

            }

            if (cav.GetComponent<MachadoSrc>() && cav.GetComponent<MachadoSrc>().state == MachadoSrc.TState.NONE)

            {

                cav.GetComponent<MachadoSrc>().model.SetActive(false);

            }

            if (cav.GetComponent<SumidorSrc>() && cav.GetComponent<SumidorSrc>().state == SumidorSrc.TState.NONE)

            {

                cav.GetComponent<SumidorSrc>().model.SetActive(false);

            }

            if (cav.GetComponent<ProtegidoSrc>() && cav.GetComponent<ProtegidoSrc>().state == ProtegidoSrc.TState.NONE)

            {

                cav.GetComponent<ProtegidoSrc>().model.SetActive(false);

            }

            if (cav.GetComponent<DomadorSrc>() && cav.GetComponent<DomadorSrc>().state == DomadorSrc.TState.NONE)

            {

                cav.GetComponent<DomadorSrc>().model.SetActive(false);

                // DomadorSrc also needs a direct child named Buffalo that has a Renderer.
                cav.transform.Find("Buffalo").gameObject.GetComponent<Renderer>().enabled = false;

            }

        }



        // Wolves, snakes, bats and buffaloes store state as a string, and only an exact "none"
        // counts as unengaged. Each hides one named child renderer while the tagged root stays
        // active, so Desfocar's lookups by tag find it again.
        GameObject[] wfs = GameObject.FindGameObjectsWithTag("Wolf");

        foreach (GameObject sld in wfs)

        {

            if (sld.GetComponent<WolfSrc>().state == "none")

            {

                sld.transform.Find("wolf_001").GetComponent<Renderer>().enabled = false;

            }

        }



        GameObject[] cbs = GameObject.FindGameObjectsWithTag("Snake");

        foreach (GameObject sld in cbs)

        {

            if (sld.GetComponent<SnakeSrc>().state == "none")

            {

                sld.transform.Find("Snake_001").GetComponent<Renderer>().enabled = false;

            }

        }



        GameObject[] bts = GameObject.FindGameObjectsWithTag("Bat");

        foreach (GameObject sld in bts)

        {

            if (sld.GetComponent<BatSrc>().state == "none")

            {

                sld.transform.Find("Bat").GetComponent<Renderer>().enabled = false;

            }

        }



        GameObject[] bfs = GameObject.FindGameObjectsWithTag("Buffalo");

        foreach (GameObject sld in bfs)

        {

            if (sld.GetComponent<BuffaloSrc>().state == "none")

            {

                sld.transform.Find("Buffalo").GetComponent<Renderer>().enabled = false;

            }

        }



        // Every active object tagged Dinamite is destroyed. Destroy takes effect at the end of the
        // frame, and none of them is brought back in Desfocar.
        GameObject[] din2 = GameObject.FindGameObjectsWithTag("Dinamite");

        foreach (GameObject din in din2)

        {

            Destroy(din);

        }



        // The main camera's collider stays off from here until the end of Desfocar.
        game.cam.gameObject.GetComponent<Collider>().enabled = false;



        // The four checks run in order and each overwrites the one before, so the highest active
        // code wins: hudp1 and overp1 both on give 3. If none of the four is active, the field
        // keeps its earlier value.
        if (game.menu.GetComponent<MenuSrc>().hudp1.activeSelf)

        {

            plr1_stt = 1;

        }

        if (game.menu.GetComponent<MenuSrc>().contp1.activeSelf)

        {

            plr1_stt = 2;

        }

        if (game.menu.GetComponent<MenuSrc>().overp1.activeSelf)

        {

            plr1_stt = 3;

        }

        if (game.menu.GetComponent<MenuSrc>().selectp1.activeSelf)

        {

            plr1_stt = 4;

        }



        // Read even in one-player games; Desfocar ignores it when game.player2 is null.
        if (game.menu.GetComponent<MenuSrc>().hudp2.activeSelf)

        {

            plr2_stt = 1;

        }

        if (game.menu.GetComponent<MenuSrc>().contp2.activeSelf)

        {

            plr2_stt = 2;

        }

        if (game.menu.GetComponent<MenuSrc>().overp2.activeSelf)

        {

            plr2_stt = 3;

        }

        if (game.menu.GetComponent<MenuSrc>().selectp2.activeSelf)

        {

            plr2_stt = 4;

        }



        // Both control objects and all eight panels are hidden regardless of their state. This
        // must come after the reads above, because those reads depend on activeSelf.
        game.control1.SetActive(false);

        game.menu.GetComponent<MenuSrc>().hudp1.SetActive(false);

        game.menu.GetComponent<MenuSrc>().contp1.SetActive(false);

        game.menu.GetComponent<MenuSrc>().overp1.SetActive(false);

        game.menu.GetComponent<MenuSrc>().selectp1.SetActive(false);



        game.control2.SetActive(false);

        game.menu.GetComponent<MenuSrc>().hudp2.SetActive(false);

        game.menu.GetComponent<MenuSrc>().contp2.SetActive(false);

        game.menu.GetComponent<MenuSrc>().overp2.SetActive(false);

        game.menu.GetComponent<MenuSrc>().selectp2.SetActive(false);



        // The pause button and clock are hidden too. Desfocar brings the pause button back every
        // time, but the clock only when no boss HUD shows.
        game.hud.GetComponent<HudSrc>().btnPause.SetActive(false);

        game.hud.GetComponent<HudSrc>().clock.SetActive(false);



        // Faces this object toward CbCam, which must exist or this line throws. rot.z is the
        // quaternion's z component, not an Euler angle.
        Quaternion rot = Quaternion.LookRotation(GameObject.Find("CbCam").transform.position - transform.position);

        rot.z = 0;

        transform.rotation = rot;



        // Keeps x and z and sets y to the active terrain's sampled height plus 0.05, so a sample
        // of 12 puts the object at 12.05. There must be an active Terrain.
        Vector3 pos = transform.position;

        pos.y = Terrain.activeTerrain.SampleHeight(transform.position) + 0.05f;

        transform.position = pos;



        // The freeze comes after the hiding passes because Travar(true) sets the state of each
        // found Mestre and InimigoAdv of the handled types to NONE. If it ran earlier, every one
        // of them would pass the NONE tests above and be hidden. blacks is shown right after and
        // stays on until Desfocar.
        Travar(true);

        game.blacks.SetActive(true);



        // Short pause before the camera speed is read and the extra camera is built.
        yield return new WaitForSeconds(0.2f);



        // Exact float comparison: only a speed of exactly 0 sets clock.
        if (game.cam.GetComponent<FollowTarget>().speed == 0f)

        {

            clock = true;

        }

        else

        {

            clock = false;

        }



        // New camera at the main camera's position and rotation. It copies the clear flags,
        // background, culling mask, field of view and far plane, so it sees the same layers the
        // same way.
        GameObject CamEspec = new GameObject();

        CamEspec.transform.position = game.cam.transform.position;

        CamEspec.transform.rotation = game.cam.transform.rotation;



        Camera cm = CamEspec.AddComponent<Camera>();

        cm.clearFlags = game.cam.GetComponent<Camera>().clearFlags;

        cm.backgroundColor = game.cam.GetComponent<Camera>().backgroundColor;

        cm.cullingMask = game.cam.GetComponent<Camera>().cullingMask;

        cm.fieldOfView = game.cam.GetComponent<Camera>().fieldOfView;

        cm.farClipPlane = game.cam.GetComponent<Camera>().farClipPlane;

        // Cameras with a higher depth render later, so this view is drawn over any camera with a
        // lower depth.
        cm.depth = 1;



        // The follower keeps the main camera's offset x but uses y 1 and z -2.5. It tracks this
        // object's transform at speed 3.
        FollowTargetExSrc tgt = CamEspec.AddComponent<FollowTargetExSrc>();

        tgt.offset = game.cam.GetComponent<FollowTarget>().offset;

        tgt.offset.z = -2.5f;

        tgt.offset.y = 1f;

        tgt.target = transform;

        tgt.speed = 3f;



        // 1.5 s for the camera to move in; then the rotor spins and the repeating calls begin.
        yield return new WaitForSeconds(1.5f);

        girar = true;



        // All three repeat every 0.15 s from staggered starts: shots at 0.2, 0.35, 0.5 s; flash on
        // at 0.3, 0.45 s; flash off at 0.4, 0.55 s. The muzzle is therefore lit for 0.1 s and dark
        // for 0.05 s of each cycle. The strings must match the method names below, because the
        // calls are looked up by name.
        InvokeRepeating("Tiros", 0.2f, 0.15f);

        InvokeRepeating("FlashOn", 0.3f, 0.15f);

        InvokeRepeating("FlashOff", 0.4f, 0.15f);



        // Desfocar runs as its own coroutine, and Especial ends here.
        StartCoroutine(Desfocar());

    }



    /// <summary>
    /// Each call restarts the rotor's first AudioSource; Play on a source that is already playing
    /// starts the clip over.
    /// </summary>
    void Tiros()

    {

        rotor.GetComponent<AudioSource>().Play();

    }



    /// <summary>
    /// Repeating call, lit 0.1 s before the matching FlashOff.
    /// </summary>
    void FlashOn()

    {

        muzzle.SetActive(true);

    }



    /// <summary>
    /// Also called directly by Desfocar after the repeats are cancelled.
    /// </summary>
    void FlashOff()

    {

        muzzle.SetActive(false);

    }



    /// <summary>
    /// Second phase, started 1.7 s into the run. It fires for 3 s, waits 0.5 s before the main
    /// camera's Desfocar and 1.25 s more before hiding blacks, waits 0.1 s, then restores, damages
    /// and releases.
    /// </summary>
    IEnumerator Desfocar()

    {

        yield return new WaitForSeconds(3f);

        // CancelInvoke by name stops only these three repeats.
        girar = false;

        CancelInvoke("Tiros");

        CancelInvoke("FlashOn");

        CancelInvoke("FlashOff");

        // Called directly because the cancel can land between a FlashOn and its FlashOff, which
        // would leave the muzzle lit.
        FlashOff();



        yield return new WaitForSeconds(0.5f);

        // Asks the main camera's FollowTarget to run its own Desfocar.
        game.cam.GetComponent<FollowTarget>().Desfocar();



        yield return new WaitForSeconds(1.25f);

        // The black overlay shown at freeze time is removed 1.25 s after the camera call.
        game.blacks.SetActive(false);



        yield return new WaitForSeconds(0.1f);



        // The pause button returns in every case; the panels follow their saved codes.
        game.hud.GetComponent<HudSrc>().btnPause.SetActive(true);



        // Restores one player-1 panel from the saved code. Only code 1 also re-enables control1,
        // so codes 2 to 4 leave control1 hidden.
        if (plr1_stt == 1)

        {

            game.menu.GetComponent<MenuSrc>().hudp1.SetActive(true);

            game.control1.SetActive(true);

        }

        else if (plr1_stt == 2)

        {

            game.menu.GetComponent<MenuSrc>().contp1.SetActive(true);

        }

        else if (plr1_stt == 3)

        {

            game.menu.GetComponent<MenuSrc>().overp1.SetActive(true);

        }

        else if (plr1_stt == 4)

        {

            game.menu.GetComponent<MenuSrc>().selectp1.SetActive(true);

        }



        // When player2 is null the whole block is skipped, leaving every player-2 panel and
        // control2 hidden.
        if (game.player2 != null)

        {

            if (plr2_stt == 1)

            {

                game.menu.GetComponent<MenuSrc>().hudp2.SetActive(true);

                game.control2.SetActive(true);

            }

            else if (plr2_stt == 2)

            {

                game.menu.GetComponent<MenuSrc>().contp2.SetActive(true);

            }

            else if (plr2_stt == 3)

            {

                game.menu.GetComponent<MenuSrc>().overp2.SetActive(true);

            }

            else if (plr2_stt == 4)

            {

                game.menu.GetComponent<MenuSrc>().selectp2.SetActive(true);

            }

        }



        // Regular enemies already engaged (state other than NONE) are killed with credit to the
        // triggering player. The ones not yet engaged are shown again.
        GameObject[] inis = GameObject.FindGameObjectsWithTag("Inimigo");

        foreach (GameObject sld in inis)

        {

            if (sld.GetComponent<InimigoSrc>().state == InimigoSrc.TState.NONE)

            {

                // Mirrors the hiding pass in Especial part for part. state is read again now;
                // Travar never changes the state of regular enemies.
                sld.GetComponent<InimigoSrc>().low.SetActive(true);



                GameObject mdl = sld.GetComponent<InimigoSrc>().GetModel();

                mdl.transform.Find(mdl.name).GetComponent<Renderer>().enabled = true;



                if (mdl.name.Equals("char04"))

                {

                    mdl.transform.Find("char04_hat").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("char08"))

                {

                    mdl.transform.Find("char08_hat").GetComponent<Renderer>().enabled = true;

                    mdl.transform.Find("char08_Holster").GetComponent<Renderer>().enabled = true;

                    mdl.transform.Find("char08_shoes").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("char09"))

                {

                    mdl.transform.Find("char09_hat").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("char10"))

                {

                    mdl.transform.Find("char10_hat").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("char12"))

                {

                    mdl.transform.Find("char12_hat").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("char13"))

                {

                    mdl.transform.Find("char13_hat").GetComponent<Renderer>().enabled = true;

                }

                if (mdl.name.Equals("Char16"))

                {

                    mdl.transform.Find("Char16-2").GetComponent<Renderer>().enabled = true;

                }

            }

            else

            {

                // Started on this component, so the Die coroutine depends on this object staying
                // active rather than on the enemy.
                StartCoroutine(sld.GetComponent<InimigoSrc>().Die(player));

            }

        }



        GameObject[] inis2 = GameObject.FindGameObjectsWithTag("InimigoAdv");

        foreach (GameObject cav in inis2)

        {

            // The horse is switched back on for every CavaleiroSrc, not only those hidden in
            // Especial.
            if (cav.GetComponent<CavaleiroSrc>())

            {

                cav.GetComponent<CavaleiroSrc>().horse.SetActive(true);

            }

            // These tests read state after Travar(true) set it to NONE and before Travar(false)
            // copies estate back. So each of these enemies still at NONE is shown again, engaged
            // or not.
            if (cav.GetComponent<VoadorSrc>() && cav.GetComponent<VoadorSrc>().state == PersonagemSrc.TState.NONE)

            {

                cav.GetComponent<VoadorSrc>().model.SetActive(true);

                cav.GetComponent<VoadorSrc>().smoke.SetActive(true);

                cav.GetComponent<VoadorSrc>().arma.transform.parent.gameObject.SetActive(true);

                cav.GetComponent<VoadorSrc>().helice1.SetActive(true);

                cav.GetComponent<VoadorSrc>().helice2.SetActive(true);



                cav.GetComponent<Renderer>().enabled = true;

            }



            if (cav.GetComponent<FaquistaSrc>() && cav.GetComponent<FaquistaSrc>().state == FaquistaSrc.TState.NONE)

            {

                cav.GetComponent<FaquistaSrc>().model.SetActive(true);

            }

            if (cav.GetComponent<GiradorSrc>() && cav.GetComponent<GiradorSrc>().state == GiradorSrc.TState.NONE)

            {

                cav.GetComponent<GiradorSrc>().model.SetActive(true);

            }

            if (cav.GetComponent<MachadoSrc>() && cav.GetComponent<MachadoSrc>().state == MachadoSrc.TState.NONE)

            {

                cav.GetComponent<MachadoSrc>().model.SetActive(true);

            }

            if (cav.GetComponent<SumidorSrc>() && cav.GetComponent<SumidorSrc>().state == SumidorSrc.TState.NONE)

            {

                cav.GetComponent<SumidorSrc>().model.SetActive(true);

            }

            if (cav.GetComponent<ProtegidoSrc>() && cav.GetComponent<ProtegidoSrc>().state == ProtegidoSrc.TState.NONE)

            {

                cav.GetComponent<ProtegidoSrc>().model.SetActive(true);

            }

            if (cav.GetComponent<DomadorSrc>() && cav.GetComponent<DomadorSrc>().state == DomadorSrc.TState.NONE)

            {

                cav.GetComponent<DomadorSrc>().model.SetActive(true);

                cav.transform.Find("Buffalo").gameObject.GetComponent<Renderer>().enabled = true;

            }

        }



        GameObject[] wfs = GameObject.FindGameObjectsWithTag("Wolf");

        foreach (GameObject sld in wfs)

        {

            if (sld.GetComponent<WolfSrc>().state == "none")

            {

                sld.transform.Find("wolf_001").GetComponent<Renderer>().enabled = true;

            }

        }



        GameObject[] cbs = GameObject.FindGameObjectsWithTag("Snake");

        foreach (GameObject sld in cbs)

        {

            if (sld.GetComponent<SnakeSrc>().state == "none")

            {

                sld.transform.Find("Snake_001").GetComponent<Renderer>().enabled = true;

            }

        }



        GameObject[] bts = GameObject.FindGameObjectsWithTag("Bat");

        foreach (GameObject sld in bts)

        {

            if (sld.GetComponent<BatSrc>().state == "none")

            {

                sld.transform.Find("Bat").GetComponent<Renderer>().enabled = true;

            }

        }



        GameObject[] bfs = GameObject.FindGameObjectsWithTag("Buffalo");

        foreach (GameObject sld in bfs)

        {

            if (sld.GetComponent<BuffaloSrc>().state == "none")

            {

                sld.transform.Find("Buffalo").GetComponent<Renderer>().enabled = true;

            }

        }



        // Every active Mestre of each handled type gets Danos with the player, whatever its state.
        // An object with several of these components gets one call per component.
        GameObject[] msts = GameObject.FindGameObjectsWithTag("Mestre");

        foreach (GameObject mts in msts)

        {

            if (mts.GetComponent<CavaleiroSrc>())

            {

                StartCoroutine(mts.GetComponent<CavaleiroSrc>().Danos(player));

            }

            if (mts.GetComponent<ProtegidoSrc>())

            {

                StartCoroutine(mts.GetComponent<ProtegidoSrc>().Danos(player));

            }

            if (mts.GetComponent<FaquistaSrc>())

            {

                StartCoroutine(mts.GetComponent<FaquistaSrc>().Danos(player));

            }

            if (mts.GetComponent<MachadoSrc>())

            {

                StartCoroutine(mts.GetComponent<MachadoSrc>().Danos(player));

            }

            if (mts.GetComponent<DomadorSrc>())

            {

                StartCoroutine(mts.GetComponent<DomadorSrc>().Danos(player));

            }

            if (mts.GetComponent<GiradorSrc>())

            {

                StartCoroutine(mts.GetComponent<GiradorSrc>().Danos(player));

            }

            if (mts.GetComponent<VoadorSrc>())

            {

                StartCoroutine(mts.GetComponent<VoadorSrc>().Danos(player));

            }

            if (mts.GetComponent<SumidorSrc>())

            {

                StartCoroutine(mts.GetComponent<SumidorSrc>().Danos(player));

            }

        }



        // Advanced enemies are filtered on estate, the value Travar(false) later copies into
        // state, because state itself still reads NONE here. Only those whose estate is not NONE
        // get Danos.
        GameObject[] msts2 = GameObject.FindGameObjectsWithTag("InimigoAdv");

        foreach (GameObject mts in msts2)

        {

            if (mts.GetComponent<CavaleiroSrc>() && mts.GetComponent<CavaleiroSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<CavaleiroSrc>().Danos(player));

            }

            if (mts.GetComponent<ProtegidoSrc>() && mts.GetComponent<ProtegidoSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<ProtegidoSrc>().Danos(player));

            }

            if (mts.GetComponent<FaquistaSrc>() && mts.GetComponent<FaquistaSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<FaquistaSrc>().Danos(player));

            }

            if (mts.GetComponent<MachadoSrc>() && mts.GetComponent<MachadoSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<MachadoSrc>().Danos(player));

            }

            if (mts.GetComponent<DomadorSrc>() && mts.GetComponent<DomadorSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<DomadorSrc>().Danos(player));

            }

            if (mts.GetComponent<GiradorSrc>() && mts.GetComponent<GiradorSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<GiradorSrc>().Danos(player));

            }

            if (mts.GetComponent<VoadorSrc>() && mts.GetComponent<VoadorSrc>().estate != PersonagemSrc.TState.NONE)

            {

                StartCoroutine(mts.GetComponent<VoadorSrc>().Danos(player));

            }

            if (mts.GetComponent<SumidorSrc>())

            {

                // Logs the time once for each SumidorSrc found, before the estate test.
                print("Passou aqui " + Time.time);

                if (mts.GetComponent<SumidorSrc>().estate != SumidorSrc.TState.NONE)

                {

                    StartCoroutine(mts.GetComponent<SumidorSrc>().Danos(player));

                }

            }

        }



        // Every active wolf is hit, engaged or not. The snakes below are treated the same way,
        // while bats and buffaloes get no call here.
        GameObject[] wfs2 = GameObject.FindGameObjectsWithTag("Wolf");

        foreach (GameObject wo in wfs2)

        {

            wo.GetComponent<WolfSrc>().Hit();

        }



        GameObject[] cbs2 = GameObject.FindGameObjectsWithTag("Snake");

        foreach (GameObject cb in cbs2)

        {

            cb.GetComponent<SnakeSrc>().Hit();

        }



        // Release happens only after every Die, Danos and Hit call has been made.
        Travar(false);

        // The clock comes back only when no boss HUD is showing, so after Travar gives it back.
        if (!game.hud.GetComponent<HudSrc>().hudmst.activeSelf)

        {

            game.hud.GetComponent<HudSrc>().clock.SetActive(true);

        }

        // Collider back on before the camera speed is reset.
        game.cam.GetComponent<Collider>().enabled = true;

        // Writes 0 back only when the speed was 0 before the run; otherwise the speed is left as
        // it is now.
        if (clock)

        {

            game.cam.GetComponent<FollowTarget>().speed = 0f;

        }

        clock = false;

        // Lowered just before the busy flag, after every restore step.
        game.em_espec = false;

        // Cleared last, so Exec_Especial keeps refusing until every step above has run.
        clq = false;

    }



    /// <summary>
    /// Freezes (vlr true) or releases (vlr false) players, regular enemies, creatures, shots,
    /// bosses and advanced enemies, each found by tag at call time. On freeze it saves agent speeds
    /// into bk_speed_mst and sets the state of bosses and advanced enemies to NONE. On release it
    /// restores the speeds, copies estate back into state and schedules CT_Ordas.
    /// </summary>
    void Travar(bool vlr)

    {

        // Animator speed for players: 0 on freeze, 1 on release.
        float val = 1f;

        if (vlr)

        {

            val = 0f;

        }



        // Only players with an Animator are touched, and they get no agent or audio handling.
        GameObject[] plrs = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject plr in plrs)

        {

            if (plr.GetComponent<Animator>())

            {

                plr.GetComponent<Animator>().speed = val;

            }

        }



        // Enemies and creatures are released at animator speed 0.8, not 1. Their NavMeshAgent is
        // stopped on freeze and gets back the speed it had then: an agent at 3.5 comes back at 3.5.
        if (!vlr)

        {

            val = 0.8f;

        }



        GameObject[] inis = GameObject.FindGameObjectsWithTag("Inimigo");

        foreach (GameObject ini in inis)

        {

            // Regular enemies: the model's Animator is set, not the root's. state is not changed,
            // so the NONE tests in Desfocar still see the real state.
            if (ini.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>())

            {

                ini.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>().speed = val;

            }

            // Only enemies with a NavMeshAgent on the root are slowed. bk_speed_mst is shared by
            // every group and keyed by GameObject, so each object holds one entry.
            if (ini.GetComponent<NavMeshAgent>())

            {

                if (vlr)

                {

                    // Stored before zeroing and overwritten on every freeze, so the entry holds
                    // the speed from the latest freeze.
                    bk_speed_mst[ini] = ini.GetComponent<NavMeshAgent>().speed;

                }

                // On release the stored speed is used. With no entry, such as an enemy that
                // appeared during the freeze, the agent keeps its current speed.
                ini.GetComponent<NavMeshAgent>().speed = vlr ? val : bk_speed_mst.GetValueOrDefault(ini, ini.GetComponent<NavMeshAgent>().speed);

            }

        }



        GameObject[] wfs = GameObject.FindGameObjectsWithTag("Wolf");

        foreach (GameObject wf in wfs)

        {

            // Wolves get the freeze flag, audio cleared only on freeze, model animator speed from
            // val, and the same agent save and restore.
            wf.GetComponent<WolfSrc>().freeze = vlr;

            if (vlr)

            {

                wf.GetComponent<WolfSrc>().ClearAudios();

            }

            if (wf.GetComponent<WolfSrc>().GetModel().GetComponent<Animator>())

            {

                wf.GetComponent<WolfSrc>().GetModel().GetComponent<Animator>().speed = val;

            }

            if (wf.GetComponent<NavMeshAgent>())

            {

                if (vlr)

                {

                    bk_speed_mst[wf] = wf.GetComponent<NavMeshAgent>().speed;

                }

                wf.GetComponent<NavMeshAgent>().speed = vlr ? val : bk_speed_mst.GetValueOrDefault(wf, wf.GetComponent<NavMeshAgent>().speed);

            }

        }



        // Snakes follow exactly the wolf steps.
        GameObject[] cbs = GameObject.FindGameObjectsWithTag("Snake");

        foreach (GameObject cb in cbs)

        {

            cb.GetComponent<SnakeSrc>().freeze = vlr;

            if (vlr)

            {

                cb.GetComponent<SnakeSrc>().ClearAudios();

            }

            if (cb.GetComponent<SnakeSrc>().GetModel().GetComponent<Animator>())

            {

                cb.GetComponent<SnakeSrc>().GetModel().GetComponent<Animator>().speed = val;

            }

            if (cb.GetComponent<NavMeshAgent>())

            {

                if (vlr)

                {

                    bk_speed_mst[cb] = cb.GetComponent<NavMeshAgent>().speed;

                }

                cb.GetComponent<NavMeshAgent>().speed = vlr ? val : bk_speed_mst.GetValueOrDefault(cb, cb.GetComponent<NavMeshAgent>().speed);

            }

        }



        GameObject[] bts = GameObject.FindGameObjectsWithTag("Bat");

        foreach (GameObject bt in bts)

        {

            // Bats get only the freeze flag and a mute on their first AudioSource; no animator or
            // agent is changed.
            bt.GetComponent<BatSrc>().freeze = vlr;

            bt.GetComponent<AudioSource>().mute = vlr;

        }



        GameObject[] bfs = GameObject.FindGameObjectsWithTag("Buffalo");

        foreach (GameObject bf in bfs)

        {

            bf.GetComponent<BuffaloSrc>().freeze = vlr;

            // Each buffalo needs at least two AudioSources; indices 0 and 1 are muted and unmuted
            // together. No animator or agent is touched.
            bf.GetComponents<AudioSource>()[0].mute = vlr;

            bf.GetComponents<AudioSource>()[1].mute = vlr;

        }



        GameObject[] ps = GameObject.FindGameObjectsWithTag("Tiro");

        foreach (GameObject ts in ps)

        {

            // Shots handle their own freeze through TiroSrc.Travar.
            ts.GetComponent<TiroSrc>().Travar(vlr);

        }



        // Bosses: for each handled type the animator gets val, and the boss HUD, state, agent
        // speed and a fixed number of AudioSources change together. The counts differ by type:
        // CavaleiroSrc and GiradorSrc 6, VoadorSrc 5, SumidorSrc 7, the others 3. Each boss needs
        // at least that many sources, or the indexing throws.
        GameObject[] sp = GameObject.FindGameObjectsWithTag("Mestre");

        foreach (GameObject mst in sp)

        {

            if (mst.GetComponent<CavaleiroSrc>())

            {

                // CavaleiroSrc has two animators, horse and horseman, and both get val.
                mst.GetComponent<CavaleiroSrc>().horse.GetComponent<Animator>().speed = val;

                mst.GetComponent<CavaleiroSrc>().horseman.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    // The boss HUD is hidden on freeze when any boss is found and shown on release
                    // when any boss is found, whatever it showed before.
                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    // state is forced to NONE while frozen, and release copies estate back into
                    // it. This file never writes estate.
                    mst.GetComponent<CavaleiroSrc>().state = PersonagemSrc.TState.NONE;

                    // bk_speed_mst keeps each boss's and advanced enemy's own speed: speeds 2 and 4
                    // frozen together resume at 2 and 4. One not frozen here keeps its speed.
                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                    mst.GetComponents<AudioSource>()[5].mute = true;

                }

                else

                {

                    // Release mirrors the freeze: HUD on, state from estate, saved speed back, the
                    // same six sources unmuted.
                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<CavaleiroSrc>().state = mst.GetComponent<CavaleiroSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                    mst.GetComponents<AudioSource>()[5].mute = false;

                }

            }



            if (mst.GetComponent<ProtegidoSrc>())

            {

                // ProtegidoSrc, like FaquistaSrc, MachadoSrc and DomadorSrc below, sets only its
                // model's animator and mutes three sources.
                mst.GetComponent<ProtegidoSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<ProtegidoSrc>().state = ProtegidoSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<ProtegidoSrc>().state = mst.GetComponent<ProtegidoSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<FaquistaSrc>())

            {

                mst.GetComponent<FaquistaSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<FaquistaSrc>().state = FaquistaSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<FaquistaSrc>().state = mst.GetComponent<FaquistaSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<MachadoSrc>())

            {

                mst.GetComponent<MachadoSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<MachadoSrc>().state = MachadoSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<MachadoSrc>().state = mst.GetComponent<MachadoSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<DomadorSrc>())

            {

                mst.GetComponent<DomadorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<DomadorSrc>().state = DomadorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<DomadorSrc>().state = mst.GetComponent<DomadorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            // GiradorSrc as a boss mutes six sources, indices 0 to 5.
            if (mst.GetComponent<GiradorSrc>())

            {

                mst.GetComponent<GiradorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<GiradorSrc>().state = GiradorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                    mst.GetComponents<AudioSource>()[5].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<GiradorSrc>().state = mst.GetComponent<GiradorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                    mst.GetComponents<AudioSource>()[5].mute = false;

                }

            }



            // VoadorSrc mutes five sources, indices 0 to 4.
            if (mst.GetComponent<VoadorSrc>())

            {

                mst.GetComponent<VoadorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<VoadorSrc>().state = PersonagemSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<VoadorSrc>().state = mst.GetComponent<VoadorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                }

            }



            // SumidorSrc mutes seven sources, indices 0 to 6, the most of any type.
            if (mst.GetComponent<SumidorSrc>())

            {

                mst.GetComponent<SumidorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(false);

                    mst.GetComponent<SumidorSrc>().state = SumidorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                    mst.GetComponents<AudioSource>()[5].mute = true;

                    mst.GetComponents<AudioSource>()[6].mute = true;

                }

                else

                {

                    game.hud.GetComponent<HudSrc>().hudmst.SetActive(true);

                    mst.GetComponent<SumidorSrc>().state = mst.GetComponent<SumidorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                    mst.GetComponents<AudioSource>()[5].mute = false;

                    mst.GetComponents<AudioSource>()[6].mute = false;

                }

            }

        }



        // Advanced enemies repeat the boss steps without touching the boss HUD, and they use the
        // same shared bk_speed_mst. DomadorSrc also sets its root Animator, and GiradorSrc mutes
        // three sources here against six as a boss.
        GameObject[] msts2 = GameObject.FindGameObjectsWithTag("InimigoAdv");

        foreach (GameObject mst in msts2)

        {

            if (mst.GetComponent<CavaleiroSrc>())

            {

                mst.GetComponent<CavaleiroSrc>().horse.GetComponent<Animator>().speed = val;

                mst.GetComponent<CavaleiroSrc>().horseman.GetComponent<Animator>().speed = val;

                // Same two animators and six sources as CavaleiroSrc in the boss pass.
                if (vlr)

                {

                    mst.GetComponent<CavaleiroSrc>().state = PersonagemSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                    mst.GetComponents<AudioSource>()[5].mute = true;

                }

                else

                {

                    mst.GetComponent<CavaleiroSrc>().state = mst.GetComponent<CavaleiroSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                    mst.GetComponents<AudioSource>()[5].mute = false;

                }

            }



            if (mst.GetComponent<ProtegidoSrc>())

            {

                mst.GetComponent<ProtegidoSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    mst.GetComponent<ProtegidoSrc>().state = ProtegidoSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    mst.GetComponent<ProtegidoSrc>().state = mst.GetComponent<ProtegidoSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<FaquistaSrc>())

            {

                mst.GetComponent<FaquistaSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    mst.GetComponent<FaquistaSrc>().state = FaquistaSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    mst.GetComponent<FaquistaSrc>().state = mst.GetComponent<FaquistaSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<MachadoSrc>())

            {

                mst.GetComponent<MachadoSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    mst.GetComponent<MachadoSrc>().state = MachadoSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    mst.GetComponent<MachadoSrc>().state = mst.GetComponent<MachadoSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<DomadorSrc>())

            {

                // Here DomadorSrc needs an Animator on the root object as well as on its model;
                // without one this line throws.
                mst.GetComponent<Animator>().speed = val;

                mst.GetComponent<DomadorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    mst.GetComponent<DomadorSrc>().state = DomadorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    mst.GetComponent<DomadorSrc>().state = mst.GetComponent<DomadorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<GiradorSrc>())

            {

                mst.GetComponent<GiradorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    // GiradorSrc as an advanced enemy has only indices 0 to 2 muted.
                    mst.GetComponent<GiradorSrc>().state = GiradorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                }

                else

                {

                    mst.GetComponent<GiradorSrc>().state = mst.GetComponent<GiradorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                }

            }



            if (mst.GetComponent<VoadorSrc>())

            {

                mst.GetComponent<VoadorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    mst.GetComponent<VoadorSrc>().state = PersonagemSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                }

                else

                {

                    mst.GetComponent<VoadorSrc>().state = mst.GetComponent<VoadorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                }

            }



            if (mst.GetComponent<SumidorSrc>())

            {

                mst.GetComponent<SumidorSrc>().model.GetComponent<Animator>().speed = val;

                if (vlr)

                {

                    // SumidorSrc keeps its seven sources here too.
                    mst.GetComponent<SumidorSrc>().state = SumidorSrc.TState.NONE;

                    bk_speed_mst[mst] = mst.GetComponent<NavMeshAgent>().speed;

                    mst.GetComponent<NavMeshAgent>().speed = 0f;

                    mst.GetComponents<AudioSource>()[0].mute = true;

                    mst.GetComponents<AudioSource>()[1].mute = true;

                    mst.GetComponents<AudioSource>()[2].mute = true;

                    mst.GetComponents<AudioSource>()[3].mute = true;

                    mst.GetComponents<AudioSource>()[4].mute = true;

                    mst.GetComponents<AudioSource>()[5].mute = true;

                    mst.GetComponents<AudioSource>()[6].mute = true;

                }

                else

                {

                    mst.GetComponent<SumidorSrc>().state = mst.GetComponent<SumidorSrc>().estate;

                    mst.GetComponent<NavMeshAgent>().speed = bk_speed_mst.GetValueOrDefault(mst, mst.GetComponent<NavMeshAgent>().speed);

                    mst.GetComponents<AudioSource>()[0].mute = false;

                    mst.GetComponents<AudioSource>()[1].mute = false;

                    mst.GetComponents<AudioSource>()[2].mute = false;

                    mst.GetComponents<AudioSource>()[3].mute = false;

                    mst.GetComponents<AudioSource>()[4].mute = false;

                    mst.GetComponents<AudioSource>()[5].mute = false;

                    mst.GetComponents<AudioSource>()[6].mute = false;

                }

            }

        }



        // The next wave is scheduled 0.5 s after release, and only on release.
        if (!vlr)

        {

            Invoke("CT_Ordas", 0.5f);

        }

    }



    /// <summary>
    /// Invoked by name from Travar(false); calls GameSrc.Ordas.
    /// </summary>
    void CT_Ordas()

    {

        game.Ordas();

    }

}
