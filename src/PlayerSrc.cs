/*
 * Runs one player character in a Unity scene. Outside callers feed it input through Mover, Pular,
 * Acao, Especial and Correr, and it turns that input into CharacterController motion, Animator
 * parameters and a single visible held-weapon model. The GameSrc found in Awake is shared with the
 * rest of the game: it supplies mode flags (em_boat, em_horse, complete, em_espec, blacks), the
 * control and HUD objects, the respawn points and the camera. Attacks run as coroutines: Golpe
 * opens a hitbox, Tiro spawns projectiles marked with this player as dono, and Lift and Throw
 * carry a dazed enemy and slam it down. Hits arrive through the trigger callbacks into Danos, and
 * a death goes on to Renascer, Continues or Over. The locked flag and the clq_ latches gate input
 * so that one action finishes before the next one starts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

public class PlayerSrc : MonoBehaviour {
    /// <summary>
    /// Player number. The code handles 1 and 2: it picks control1 or control2, hudp1 or hudp2, the
    /// SpawnPT marker name, rbrn1 or rbrn2, and the P1_ or P2_ points key.
    /// </summary>
    public int id;
    /// <summary>
    /// Character type, 1 to 3. It is sent to the Animator as "Tipo" and selects the per-character
    /// hitbox timings and shot spawn offsets. Values outside 1 to 3 match none of those branches.
    /// </summary>
    public int tipo;
    public Sprite foto;
    public GameObject model;
    public Material cor;

    /// <summary>
    /// Weapon code, as read by Armas and Acao: 0 hands, 1 knife or bottle, 2 sword, 3 fork, shovel,
    /// pick, wood or axe, 4 dynamite, 5 pistol, 6 rifle, 7 shotgun. Codes 4 and above use the
    /// ranged and kick paths in Acao.
    /// </summary>
    public int arma;
    /// <summary>
    /// Remaining uses of the held weapon. Bateu lowers it by one per landed hit outside boat and
    /// horse modes, and it drops the weapon once the count reaches 0 or less.
    /// </summary>
    public int usos;
    /// <summary>
    /// Weapon-item prefab carrying ArmasSrc. Dinamite instantiates it to reset the player to hands.
    /// Bateu takes the rotation of its "Models/&lt;ar_nome&gt;" child when placing a dropped
    /// weapon.
    /// </summary>
    public GameObject armas;
    /// <summary>
    /// Held-weapon models. Armas hides them all and then shows the one matching arma and ar_nome.
    /// Bateu also clones them as dropped items.
    /// </summary>
    public GameObject faca;
    public GameObject garrafa;
    public GameObject espada;
    public GameObject garfo;
    public GameObject pah;
    public GameObject picareta;
    public GameObject pau;
    public GameObject machado;
    public GameObject dinamite;
    public GameObject pistol;
    public GameObject pistol_l;
    public GameObject rifle;
    public GameObject rifle_aim;
    public GameObject rifle_l;
    public GameObject sgun;
    public GameObject sgun_aim;
    public GameObject sgun_l;

    public Texture tex1;
    public Texture tex2;
    /// <summary>
    /// Projectile prefabs spawned by Tiro: pistol, rifle and shotgun, in that order.
    /// </summary>
    public GameObject tr_pistol;
    public GameObject tr_rifle;
    public GameObject tr_doze;
    /// <summary>
    /// Thrown dynamite prefab. Dinamite spawns it and pushes it with an explosion force.
    /// </summary>
    public GameObject jg_dinamite;
    /// <summary>
    /// Melee hitbox object, switched on only during Golpe's window. Enemies presumably detect it
    /// elsewhere.
    /// </summary>
    public GameObject golpe;

    public GameObject impacto;
    [NonSerialized] public GameObject ls_item;

    /// <summary>
    /// Muzzle-flash objects shown by Muzzle for 0.2 s per shot.
    /// </summary>
    public GameObject mz_pistol;
    public GameObject mz_rifle;
    public GameObject mz_doze;

    public int continues;
    /// <summary>
    /// Lives left. Morrer respawns through Renascer while this is above 0, and Renascer subtracts
    /// one per respawn unless cont is true.
    /// </summary>
    public int lifes;
    /// <summary>
    /// Hit points. Renascer sets them to 100, Danos subtracts damage and clamps at 0 on death.
    /// </summary>
    public float health;
    /// <summary>
    /// Special moves available. Especial spends one when EspecialSrc reports success, and Renascer
    /// refills it from game.stt_especiais, or sets it to 0 on boat or horse.
    /// </summary>
    public int especiais;
    public int pontos;
    /// <summary>
    /// Value of pontos when the last continue was awarded. Pontos measures progress toward the next
    /// continue from this value.
    /// </summary>
    int ls_pontos_ct;
    int ls_pontos_lf;
    int ls_pontos_es;
    /// <summary>
    /// Cached Animator. It is assigned only in CopyValues and Renascer, so one of them must run
    /// before any method that reads anim.
    /// </summary>
    Animator anim;
    /// <summary>
    /// True from the start of an action until Clq_Acao, Dinamite, Bateu, Arma or CliqueOff clears
    /// it. While it is true, Acao ignores new presses.
    /// </summary>
    bool clq_acao;
    /// <summary>
    /// Jump press latch. Pular sets it on press and clears it on release, so a held button starts
    /// only one jump.
    /// </summary>
    bool clq_pular;
    /// <summary>
    /// Action press latch. Set when an action starts and cleared by button release (Acao(false)),
    /// Tiro, Dinamite, Arma or UnLock, so holding the button does not repeat attacks.
    /// </summary>
    bool clq_lock;

    /// <summary>
    /// Parent object of the Hostage trigger this player stepped into. Moving or jumping releases it
    /// and clears both Animator flags.
    /// </summary>
    GameObject hosted;

    /// <summary>
    /// True during the 0.8 s of St_Jump. FixedUpdate then applies full vertical motion plus forward
    /// drift.
    /// </summary>
    private bool jump;
    CharacterController controller;
    public string nome = string.Empty;
    [NonSerialized] public string ar_nome;
    /// <summary>
    /// Only the y component is ever changed. St_Jump sets it to 3.5, and FixedUpdate lowers it by 9
    /// per second on every step.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Last stick strength passed to Mover. During a jump it scales the forward drift in
    /// FixedUpdate.
    /// </summary>
    float tilt;
    Vector3 ls_ok;

    /// <summary>
    /// Blocks Mover, Pular, Especial and all trigger callbacks while set. It starts true, so the
    /// player cannot move or be hit until Renascer or the end of an action clears it.
    /// </summary>
    public bool locked = true;

    public GameObject pegar;
    public AudioClip snd_fl_kick;

    public GameObject leftTrail;
    public GameObject rightTrail;
    public GameObject footTrail;

    int fwd;

    /// <summary>
    /// Weapon saved by Empurrar while a kick temporarily switches to "Foots"; it is restored one
    /// second later.
    /// </summary>
    string bk_ar_nome = string.Empty;
    int bk_arma;
    public GameObject boat;
    /// <summary>
    /// Horse this player rides. When it is set, Mover steers the horse instead of the player, and
    /// Renascer parents the player to the horse's spine bone.
    /// </summary>
    public GameObject horse;

    /// <summary>
    /// Invisible marker sphere named "SpawnPT&lt;id&gt;". Mover keeps it near the player's last
    /// position, and Renascer respawns there.
    /// </summary>
    GameObject ls_spawnPt;

    /// <summary>
    /// Crouch state saved when an attack starts. Anm_Off restores the crouch pose afterwards.
    /// </summary>
    bool bkp_crouch;
    /// <summary>
    /// Set when the current press found a dazed enemy to lift. It stays true across presses while
    /// the Lift pose is held, so the next press can throw.
    /// </summary>
    bool lifting;
    /// <summary>
    /// Set by Lift once the carry pose is in place. Until then, a second press does not throw.
    /// </summary>
    bool lift_ok;
    /// <summary>
    /// Enemy being carried, or null. Throw clears it, and Morrer waits for that before continuing.
    /// </summary>
    GameObject lifted;
    /// <summary>
    /// Step counter cycling 0 to 7. Off the ground and not jumping, gravity moves the controller on
    /// only one FixedUpdate in eight.
    /// </summary>
    int upd;

    /// <summary>
    /// Level letter copied from the game in Start. FixedUpdate and Renascer (level "E") compare
    /// against it.
    /// </summary>
    string level = string.Empty;

    /// <summary>
    /// Last stick vector received while riding. Mounted gun shots aim along it.
    /// </summary>
    Vector3 pst_horse = Vector3.zero;

    private GameSrc game;

    /// <summary>
    /// Leg objects. Renascer scales them to zero while riding, and Morrer restores the scales saved
    /// in Awake.
    /// </summary>
    public GameObject perna_l;
    public GameObject perna_r;
    Vector3 _perna_l;
    Vector3 _perna_r;

    void Awake() {
        // Every player depends on a scene object named "Game" with a GameSrc. Without it, this
        // line throws and all later uses of game fail.
        this.game = GameObject.Find("Game").GetComponent<GameSrc>();
        // Only the three named player objects take their starting continues from the game
        // settings. Any other name keeps its serialized value.
        if (this.name == "PlayerA" || this.name == "PlayerB" || this.name == "PlayerC") { this.continues = this.game.stt_continues; }

        // Scales are captured here, before Renascer can zero them for riding, so that Morrer can
        // restore the original size.
        if (this.perna_l != null && this.perna_r != null) {
            this._perna_l = this.perna_l.transform.localScale;
            this._perna_r = this.perna_r.transform.localScale;
        }
    }

    void Start() {
        // The level is read in Start, not Awake, so the game can have set it during its own Awake.
        this.level = this.game.level;
        this.ls_pontos_ct = 0;
        this.ls_pontos_lf = 0;
        this.ls_pontos_es = 0;

        this.usos = 0;

        // The controller is fetched here. FixedUpdate, which can run before the first Update,
        // depends on it.
        this.controller = this.GetComponent<CharacterController>();

        // The three attack trails all start hidden. Acao shows them per strike, and TrailOff or
        // Clq_Acao hides them again.
        this.leftTrail.SetActive(false);
        this.rightTrail.SetActive(false);
        this.footTrail.SetActive(false);
    }

    void FixedUpdate() {
        // While riding, the horse moves the player through parenting, so gravity and controller
        // motion are skipped.
        if (this.game.em_horse) {
            return;
        }

        //GRAVIDADE
        float gravity = 1.0f;
        float gravityForce = 9.0f;
        // y is lowered on every step, including on the ground, and only St_Jump raises it again.
        // With a 0.02 s step, a jump starting at 3.5 reaches 0 after about 0.39 s.
        moveDirection.y -= gravityForce * Time.deltaTime;

        float play_dst = 0.1f;
        if (this.level == "A") {
            play_dst = 0.1f;
        } else if (this.level == "B") {
            play_dst = 0.3f;
        }

        //MOVIMENTO
        if (this.jump) {
            // Mid-jump, the vertical speed and a forward drift of tilt units per second are
            // applied together. Example with a 0.02 s step and tilt 0.8: the first step moves (3.5
            // - 0.18) × 0.02 ≈ 0.066 up and 0.016 forward.
            this.controller.Move((moveDirection + (transform.forward * this.tilt)) * Time.deltaTime);
        } else {
            // Not jumping: the controller falls only when it is off the ground, and then only on
            // the step where upd is 0.
            if (this.upd == 0 && !this.controller.isGrounded) {
                this.controller.Move(moveDirection * Time.deltaTime);
            }
            this.upd = this.upd + 1;
            if (this.upd >= 8) { this.upd = 0; }
        }
    }

    //PULO
    IEnumerator St_Jump() {
        // Jump coroutine. The jump guard makes a press in mid-air do nothing. The jump lasts two
        // 0.4 s halves with the vertical speed set to 3.5. Run, Fire and Forward are cleared so
        // the jump pose takes over.
        this.anim.SetBool("Run", false);
        if (!this.jump) {
            float ty = 0.0f;
            this.jump = true;
            bool fire = this.anim.GetBool("Fire");
            this.moveDirection.y = 3.5f;
            this.anim.SetBool("Jump", false);
            this.anim.SetBool("Fire", false);
            this.anim.SetBool("Jump", true);
            this.anim.SetBool("Forward", false);
            this.anim.SetBool("Run", false);
            // Clearing both action latches lets Acao start a jump kick while in the air; Acao
            // takes its kick branch when Jump is true.
            this.clq_acao = false;
            this.clq_lock = false;
            if (fire) {
            }
            yield return new WaitForSeconds(0.4f);
            this.jump = true;
            yield return new WaitForSeconds(0.4f);
            // Fire was cleared at the start, so Armas shows a rifle or shotgun in its lowered
            // model once the jump ends.
            Armas();
            this.jump = false;
            this.anim.SetBool("Jump", false);
        }
    }

    /// <summary>
    /// Read by other code that needs to know whether this player is airborne.
    /// </summary>
    public bool Pulando() {
        return this.jump;
    }

    public void CopyValues(PlayerSrc plr) {
        // Takes id, continues, health, lives, points and specials from plr, resets to bare hands
        // and caches the Animator, so anim is ready for later calls.
        this.anim = GetComponent<Animator>();

        this.clq_acao = false;
        this.clq_pular = false;

        this.id = plr.id;
        this.continues = plr.continues;
        this.health = plr.health;
        this.lifes = plr.lifes;
        this.pontos = plr.pontos;
        this.especiais = plr.especiais;

        // Weapon is reset to hands regardless of what plr held. Only the counters carry over.
        this.arma = 0;
        this.ar_nome = "Hands";

        this.clq_acao = false;
        this.clq_lock = false;

        // The Animator needs both Tipo and Weapon before Armas picks the visible model.
        this.anim.SetInteger("Tipo", this.tipo);
        this.anim.SetInteger("Weapon", this.arma);

        Armas();
    }

    /// <summary>
    /// Applies damage from outro, looked up by tag or name; DanosSrc's PLAYER table holds the INI_A
    /// values (enemy punch 10, trap 25, wolf bite 10). Each test overwrites juice, so a later match
    /// wins: an object named "MachadoK" tagged Inimigo deals 100, not the hand value 10. Unknown
    /// sources deal 0 but still flash and play the hurt sound.
    /// </summary>
    public void Danos(GameObject outro) {
        // Returning at 0 health means Morrer cannot start a second time from further hits during
        // the death sequence.
        if (this.health <= 0f) { return; }
        if (this.game.complete) { return; }

        int dano = 0;
        float juice = 0f;
        //INIMIGOS
        if (outro.tag == "Player") {
            // Damage from another player depends on that player's current ar_nome, for example
            // "Pistol" after a mounted respawn.
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, outro.GetComponent<PlayerSrc>().ar_nome);
        }
        if (outro.tag == "Inimigo") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Hands");
        }
        if (outro.tag == "InimigoAdv") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Shotgun");
        }
        // Mestre damage is looked up in the MST_A table, unlike every other source here.
        if (outro.tag == "Mestre") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.MST_A, "Shotgun");
        }

        if (outro.name == "VoadorFall") {
            juice = 100f;
        }
        if (outro.name == "MachadoK") {
            juice = 100f;
        }
        if (outro.name == "MachadoA") {
            juice = 20f;
        }

        if (outro.tag == "Dinamite") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Dynamite");
        }
        if (outro.tag == "Explosive") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Explosive");
        }

        if (outro.tag == "Armadilha") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Trap");
        }
        if (outro.tag == "Wolf") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Wolf");
        }
        if (outro.tag == "Snake") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Snake");
        }
        if (outro.tag == "Bat") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Bat");
        }
        if (outro.tag == "Buffalo") {
            juice = new DanosSrc().Danos(PersonagemSrc.TTipos.PLAYER, "Buffalo");
        }

        // Health can go negative for a moment. The death check below clamps it back to 0.
        this.health = this.health - juice;

        // The flash replaces material slot 1 with cor, so the model's renderer needs at least two
        // material slots. SemCor puts null back 0.09 s later.
        Material[] ms = this.model.GetComponent<Renderer>().materials;
        ms[1] = this.cor;
        this.model.GetComponent<Renderer>().materials = ms;
        this.Invoke("SemCor", 0.09f);

        // The numeric indexes used throughout this class pick this object's AudioSource components
        // in their order on the object, so reordering the components changes which sound plays.
        if (!this.GetComponents<AudioSource>()[6].isPlaying) { this.GetComponents<AudioSource>()[6].Play(); }

        if (this.health <= 0.0f) {
            // CancelInvoke stops a pending SemCor, PassosOn and any other invoke. Morrer calls
            // SemCor itself, so the flash still clears.
            this.CancelInvoke();
            this.health = 0.0f;
            this.StartCoroutine(this.Morrer(outro));
        }
    }

    /// <summary>
    /// Clears material slot 1 after the damage flash. It also runs from Morrer, because the
    /// scheduled call is cancelled on death.
    /// </summary>
    void SemCor() {
        Material[] ms = this.model.GetComponent<Renderer>().materials;
        ms[1] = null;
        this.model.GetComponent<Renderer>().materials = ms;
    }

    IEnumerator Morrer(GameObject outro) {
        // The whole death sequence is skipped once the level is complete.
        if (!this.game.complete) {

            // Legs and unparenting apply only to riders. The horse is marked dead, and Renascer
            // clears that mark again.
            if (this.perna_l != null && this.perna_r != null) {
                this.perna_l.transform.localScale = this._perna_l;
                this.perna_r.transform.localScale = this._perna_r;
                this.transform.SetParent(null);
                this.horse.GetComponent<HorseManSrc>().morto = true;
            }

            // Player 1 and player 2 each lose their own control object and HUD panel. Renascer
            // shows them again.
            if (this.id == 1) {
                this.game.control1.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().hudp1.SetActive(false);
            } else if (this.id == 2) {
                this.game.control2.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().hudp2.SetActive(false);
            }

            this.leftTrail.SetActive(false);
            this.rightTrail.SetActive(false);
            this.footTrail.SetActive(false);

            // Pending invokes such as PassosOn or Anm_Off could otherwise change animation or
            // sound on the dead body.
            this.CancelInvoke();
            PassosOff();
            SemCor();

            this.anim.SetBool("Fire", false);
            this.anim.SetBool("Forward", false);
            this.anim.SetBool("Back", false);
            this.Armas();
            this.anim.SetBool("Die", true);

            // The body is snapped to terrain height here because the controller is disabled next,
            // and FixedUpdate could no longer drop it.
            this.transform.position = new Vector3(this.transform.position.x, Terrain.activeTerrain.SampleHeight(this.transform.position), this.transform.position.z);
            // Turning the colliders off stops further trigger hits and pickups during death.
            Collider[] cols = this.GetComponents<Collider>();
            foreach (Collider c in cols) {
                c.enabled = false;
            }
            this.GetComponent<CharacterController>().enabled = false;
            this.GetComponent<NavMeshObstacle>().enabled = false;
            // Index 5 is the death sound slot.
            if (!this.GetComponents<AudioSource>()[5].isPlaying) { this.GetComponents<AudioSource>()[5].Play(); }

            // A carried enemy is thrown down first. The coroutine waits until Throw has cleared
            // lifted.
            if (this.lifted) {
                this.StartCoroutine(this.Throw());
                yield return new WaitWhile(() => this.lifted != null);
            }

            // When game.blacks is active, the one-second pause is skipped.
            if (!this.game.blacks.activeSelf) { yield return new WaitForSeconds(1f); }

            //DESTROI BLOCOS NO CHAO
            GameObject.Find("Blocks").GetComponent<BlocksSrc>().Remover(this.gameObject);

            // Example: lives 0, continues 2 and game.em_boat true leads to Over, because continues
            // are never offered on a boat or horse.
            if (this.lifes > 0) {
                this.StartCoroutine(this.Renascer());
            } else if (this.continues > 0 && !this.game.em_boat && !this.game.em_horse) {
                this.StartCoroutine(this.Continues());
            } else {
                this.StartCoroutine(this.Over());
            }
        }
    }

    public IEnumerator Renascer(bool cont = false) {
        //SE FOR TUTORIAL, ESPERA PARA RENASCER
        if (PlayerPrefs.GetInt("INIT") == 0) {
            yield return new WaitForSeconds(1f);
            yield return new WaitWhile(() => this.game.em_espec);
            yield return new WaitWhile(() => this.game.complete);
        }

        // The Animator is fetched again because Renascer may be the first method that uses it.
        this.anim = this.GetComponent<Animator>();

        // The player is parked at the origin during the half-second pause. Mover never moves the
        // spawn marker to the origin, so the marker survives this.
        this.transform.position = Vector3.zero;
        this.anim.SetBool("Die", false);
        this.anim.SetBool("Fire", false);
        this.anim.SetBool("Forward", false);
        this.anim.SetFloat("Punch", 0f);
        this.jump = false;

        if (this.horse != null) {
            this.transform.position = horse.transform.position;
            // A rider is parented to the horse's spine bone. The player's own legs are scaled to
            // zero, and the horse shows the leg set matching the player name. Morrer restores the
            // scales saved in Awake and marks the horse dead, which mutes it; the mark is cleared
            // here and the horse's sound comes back.
            this.transform.SetParent(this.horse.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2").transform);
            this.transform.localPosition = Vector3.zero;
            this.perna_l.transform.localScale = new Vector3(0f, 0f, 0f);
            this.perna_r.transform.localScale = new Vector3(0f, 0f, 0f);
            HorseManSrc h = this.horse.GetComponent<HorseManSrc>();
            h.morto = false;
            h.GetComponent<AudioSource>().mute = false;
            h.pernas_p1.SetActive(false);
            h.pernas_p2.SetActive(false);
            h.pernas_p3.SetActive(false);

            //pernas
            if (this.name.Contains("PlayerA")) { h.pernas_p1.SetActive(true); }
            if (this.name.Contains("PlayerB")) { h.pernas_p2.SetActive(true); }
            if (this.name.Contains("PlayerC")) { h.pernas_p3.SetActive(true); }
        }

        // After this pause the respawn point is chosen and health, weapon and counters are
        // restored.
        yield return new WaitForSeconds(0.5f);

        // A marker from Mover or CreateSpawn wins. Otherwise the game's rbrn1 or rbrn2 is used.
        // For an id other than 1 or 2 with no marker, the result is the origin with no rotation.
        this.ls_spawnPt = GameObject.Find("SpawnPT" + this.id.ToString());
        Vector3 pr = Vector3.zero;
        Quaternion rt = Quaternion.identity;
        if (this.ls_spawnPt == null) {
            if (this.id == 1) {
                pr = this.game.rbrn1.transform.position;
                rt = this.game.rbrn1.transform.rotation;
            }
            if (this.id == 2) {
                pr = this.game.rbrn2.transform.position;
                rt = this.game.rbrn2.transform.rotation;
            }
        } else {
            pr = this.ls_spawnPt.transform.position;
            rt = this.ls_spawnPt.transform.rotation;
        }

        // Respawning clears the weapon to none. In boat or horse mode, the player instead gets a
        // pistol with 6 uses; Bateu does not count uses in those modes.
        this.ar_nome = string.Empty;
        this.arma = 0;

        if (this.game.em_boat || this.game.em_horse) {
            this.ar_nome = "Pistol";
            this.arma = 5;
            this.usos = 6;
        }

        this.anim.SetInteger("Weapon", this.arma);
        Armas();

        this.clq_acao = false;
        this.clq_lock = false;
        this.clq_pular = false;
        // An action cut short by death leaves locked set; the player comes back free.
        this.locked = false;

        // A rider stays at its saddle offset set further down, and only the rotation is applied.
        if (!this.game.em_horse) {
            this.transform.position = pr;
        }
        this.transform.rotation = rt;

        this.health = 100f;


        // Specials are refilled from the game setting, except on boat or horse, where they are 0.
        this.especiais = this.game.stt_especiais;

        if (this.game.em_boat || this.game.em_horse) {
            this.especiais = 0;
        }

        // Life accounting: with lives 3, a normal respawn leaves 2 and cont true leaves 3. Any
        // other INIT value resets both counts to the game settings.
        if (PlayerPrefs.GetInt("INIT") == 0) {
            if (!cont) { this.lifes = this.lifes - 1; }
        } else {
            this.continues = this.game.stt_continues;
            this.lifes = this.game.stt_lifes;
        }

        // CharacterController derives from Collider, so this loop also turns back on the
        // controller that Morrer disabled.
        Collider[] cols = this.GetComponents<Collider>();
        foreach (Collider c in cols) {
            c.enabled = true;
        }

        // With INIT at 0, the controls and HUD come back and the special counter is pushed to
        // them. If the level is already complete, the player stays locked instead.
        if (PlayerPrefs.GetInt("INIT") == 0) {
            if (this.id == 1) {
                if (!this.game.complete) {
                    // A PLAYERS_<slot> value of 2 means two players with control1. Any other value
                    // uses the single-player controlx for player 1.
                    if (PlayerPrefs.GetInt("PLAYERS_" + this.game.slot) == 2) {
                        this.game.control1.SetActive(true);
                        this.game.menu.GetComponent<MenuSrc>().hudp1.SetActive(true);
                        this.game.control1.GetComponent<ControlSrc>().Especial(this.especiais);
                    } else {
                        this.game.controlx.SetActive(true);
                        this.game.menu.GetComponent<MenuSrc>().hudp1.SetActive(true);
                        this.game.controlx.GetComponent<ControlSrc>().Especial(this.especiais);
                    }
                } else {
                    this.locked = true;
                }
            } else if (this.id == 2) {
                if (!this.game.complete) {
                    this.game.control2.SetActive(true);
                    this.game.menu.GetComponent<MenuSrc>().hudp2.SetActive(true);
                    this.game.control2.GetComponent<ControlSrc>().Especial(this.especiais);
                } else {
                    this.locked = true;
                }
            }
            if (!this.game.complete) {
                // Index 10 is the respawn sound, played only while the level is still running.
                this.GetComponents<AudioSource>()[10].Play();
            }
        } else {
            // On this branch the controls are not re-enabled; only their special counters are
            // refreshed.
            if (this.game.em_boat || this.game.em_horse) {
                this.especiais = 0;
            }
            if (this.id == 1) {
                if (!this.game.complete) {
                    if (PlayerPrefs.GetInt("PLAYERS_" + this.game.slot) == 2) {
                        this.game.control1.GetComponent<ControlSrc>().Especial(this.especiais);
                    } else {
                        this.game.controlx.GetComponent<ControlSrc>().Especial(this.especiais);
                    }
                }
            } else if (this.id == 2) {
                if (!this.game.complete) {
                    this.game.control2.GetComponent<ControlSrc>().Especial(this.especiais);
                }
            }
        }

        // Returns the camera to following the players.
        this.game.cam.GetComponent<CameraSrc>().free = false;

        // Foot height tuning per character. PlayerA sits 0.03 below the terrain on level "E" and
        // 0.001 above elsewhere, PlayerB 0.035 below and PlayerC 0.056 below. PlayerA samples at
        // pr, the others at their current position, which equals pr here.
        if (this.name.Contains("PlayerA") && !this.game.em_horse) {
            if (this.level == "E") {
                this.transform.position = new Vector3(pr.x, Terrain.activeTerrain.SampleHeight(pr) - 0.03f, pr.z);
            } else {
                this.transform.position = new Vector3(pr.x, Terrain.activeTerrain.SampleHeight(pr) + 0.001f, pr.z);
            }
        }
        if (this.name.Contains("PlayerB") && !this.game.em_horse) {
            this.transform.position = new Vector3(this.transform.position.x, Terrain.activeTerrain.SampleHeight(this.transform.position) - 0.035f, this.transform.position.z);
        }
        if (this.name.Contains("PlayerC") && !this.game.em_horse) {
            this.transform.position = new Vector3(this.transform.position.x, Terrain.activeTerrain.SampleHeight(this.transform.position) - 0.056f, this.transform.position.z);
        }

        // On a boat the player is lifted 0.25 above the ground. On a horse it sits 0.5 above the
        // spine bone it was parented to.
        if (this.game.em_boat) {
            this.transform.position += new Vector3(0f, 0.25f, 0f);
        } else if (this.game.em_horse) {
            this.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        }

        this.clq_pular = false;

        // A tilt of 0.1 is neither above nor below 0.1, so the horse branches are skipped. It
        // falls in the 0.05 to 0.5 band, so the player turns toward its own facing, which resets
        // Punch, Forward and any hostage. If still locked, nothing happens.
        this.Mover(this.transform.forward, 0.1f);
    }

    IEnumerator Continues() {
        // Out of lives with continues left: hide the HUD, wait 1 s, deactivate the player object
        // and show that player's continue panel.
        yield return new WaitForSeconds(0.1f);
        if (this.id == 1) {
            this.game.control1.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().hudp1.SetActive(false);
            yield return new WaitForSeconds(1f);
            this.game.player1.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().contp1.SetActive(true);
        } else if (this.id == 2) {
            this.game.control2.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().hudp2.SetActive(false);
            yield return new WaitForSeconds(1f);
            this.game.player2.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().contp2.SetActive(true);
        }
    }

    IEnumerator Over() {
        // Final loss for this player. The camera's morto string records who is already out, as
        // "p1#" or "p2#". An empty string means this is the first player out.
        if (!this.game.blacks.activeSelf) { yield return new WaitForSeconds(2f); }
        if (this.id == 1) {
            this.game.control1.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().hudp1.SetActive(false);
            // Clearing clamp1 keeps the camera from holding on the dead player 1.
            this.game.cam.GetComponent<CameraSrc>().clamp1 = false;
            if (!this.game.blacks.activeSelf) { yield return new WaitForSeconds(1f); }

            this.game.player1.SetActive(false);
            // A non-empty morto means the other player is already out. The full game-over panel
            // appears, the music drops, enemy and boss sounds stop, and GoMenu follows 5 s later.
            if (this.game.cam.GetComponent<CameraSrc>().morto != string.Empty) {
                this.game.menu.GetComponent<MenuSrc>().overp1.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().overp2.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().overall.SetActive(true);
                this.game.cam.GetComponent<FadeSrc>().FadeIn();
                this.game.music.GetComponent<AudioSource>().volume = 0.03f;
                this.game.GetComponents<AudioSource>()[0].Play();
                this.game.hud.SetActive(false);
                this.game.Invoke("GoMenu", 5f);
                if (this.game.mestre.GetComponent<MestreSrc>().inimigo.activeSelf) {
                    this.game.mestre.GetComponent<MestreSrc>().GetComponents<AudioSource>()[0].Stop();
                    AudioSource[] asrcs = this.game.mestre.GetComponent<MestreSrc>().inimigo.GetComponents<AudioSource>();
                    foreach (AudioSource a in asrcs) {
                        a.Stop();
                    }
                }
            } else {
                // First player out: this player's panel is shown, the marker is appended, the
                // player count drops, and game.curr points at the surviving player's id.
                this.game.menu.GetComponent<MenuSrc>().overp1.SetActive(true);
                // Example: player 2 dies first and morto becomes "p2#". When player 1 later
                // reaches Over, morto is not empty, so the full game over runs.
                this.game.cam.GetComponent<CameraSrc>().morto = this.game.cam.GetComponent<CameraSrc>().morto + "p1#";
                this.game.plrs--;
                this.game.curr = 2;
            }
        } else if (this.id == 2) {
            this.game.control2.SetActive(false);
            this.game.menu.GetComponent<MenuSrc>().hudp2.SetActive(false);
            this.game.cam.GetComponent<CameraSrc>().clamp2 = false;
            if (!this.game.blacks.activeSelf) { yield return new WaitForSeconds(1f); }

            this.game.player2.SetActive(false);
            if (this.game.cam.GetComponent<CameraSrc>().morto != string.Empty) {
                this.game.menu.GetComponent<MenuSrc>().overp1.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().overp2.SetActive(false);
                this.game.menu.GetComponent<MenuSrc>().overall.SetActive(true);
                this.game.cam.GetComponent<FadeSrc>().FadeIn();
                this.game.music.GetComponent<AudioSource>().volume = 0f;
                this.game.GetComponents<AudioSource>()[0].Play();
                this.game.hud.SetActive(false);
                this.game.Invoke("GoMenu", 5f);
                if (this.game.mestre.GetComponent<MestreSrc>().inimigo.activeSelf) {
                    this.game.mestre.GetComponent<MestreSrc>().GetComponents<AudioSource>()[0].Stop();
                    AudioSource[] asrcs = this.game.mestre.GetComponent<MestreSrc>().inimigo.GetComponents<AudioSource>();
                    foreach (AudioSource a in asrcs) {
                        a.Stop();
                    }
                }
            } else {
                this.game.menu.GetComponent<MenuSrc>().overp2.SetActive(true);
                this.game.cam.GetComponent<CameraSrc>().morto = this.game.cam.GetComponent<CameraSrc>().morto + "p2#";
                this.game.plrs--;
                this.game.curr = 1;
            }
        }
    }

    public void CreateSpawn() {
        // Replaces the spawn marker at the current position. The old marker is destroyed first so
        // that only one "SpawnPT<id>" exists for GameObject.Find.
        if (this.ls_spawnPt != null) {
            GameObject.Destroy(this.ls_spawnPt);
        }
        // The sphere is hidden and has no collider, so it never blocks or triggers anything. Its
        // rotation stays at identity, so a respawn on a marker made here faces world +Z.
        GameObject spt = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        spt.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
        spt.GetComponent<Collider>().enabled = false;
        spt.GetComponent<Renderer>().enabled = false;
        spt.name = "SpawnPT" + this.id.ToString();
        spt.transform.position = this.transform.position;
        this.ls_spawnPt = spt;
    }

    public void Mover(Vector3 vec, float tilt) {
        // vec is the stick direction, of which only x and z are read. tilt is its strength: up to
        // 0.05 stops, above 0.05 up to 0.5 turns in place, above 0.5 walks or runs.
        if (this.locked) { return; }
        this.tilt = tilt;

        // On the ground, a melee or dynamite attack in progress ignores movement. Guns (arma 5 and
        // up) let the player keep moving while Fire is set.
        if (this.arma <= 4 && (this.anim.GetBool("Fire") && !this.anim.GetBool("Jump"))) {
            return;
        }

        // Riding: a tilt above 0.1 pushes the horse sideways along its -right by vec.z and stores
        // vec for gun aiming. A tilt below 0.1 does nothing. Exactly 0.1 falls through to the
        // on-foot code.
        if (tilt > 0.1f) {
            if (this.horse != null) {
                this.horse.GetComponent<CharacterController>().Move(-this.horse.transform.right * vec.z * Time.deltaTime);
                this.pst_horse = vec;
                return;
            }
        } else if (tilt < 0.1f) {
            if (this.horse != null) {
                return;
            }
        }

        //1st
        if (tilt > 0.05f && tilt <= 0.5f) {
            // Light tilt turns the player slowly without walking and releases any hostage.
            this.anim.SetFloat("Punch", 0f);
            if (this.hosted != null) {
                this.anim.SetBool("Hostage", false);
                this.hosted.GetComponent<Animator>().SetBool("Hostaged", false);
                this.hosted = null;
            }
            this.anim.SetBool("Forward", false);
            // The target point lies vec away in world X and Z and 0.3 up. Only its yaw survives,
            // because x and z of the result are zeroed.
            Vector3 pos = this.transform.position + Vector3.forward * vec.z + Vector3.right * vec.x + new Vector3(0f, 0.3f, 0f);
            // Turning rate 3.5 × deltaTime: at 60 fps each frame covers about 6% of the remaining
            // angle.
            Quaternion rot = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(pos - this.transform.position), 3.5f * Time.deltaTime);
            rot.x = 0f;
            rot.z = 0f;
            this.transform.rotation = rot;
        } else if (tilt > 0.5f) {
            // Full tilt interrupts any punch or hostage hold and clears Fire, which also makes a
            // pending Tiro give up.
            this.anim.SetFloat("Punch", 0f);
            this.anim.SetBool("Fire", false);
            if (this.hosted != null) {
                this.anim.SetBool("Hostage", false);
                this.hosted.GetComponent<Animator>().SetBool("Hostaged", false);
                this.hosted = null;
            }
            this.anim.SetBool("Fire", false);
            // The walk pose is suppressed on boat and horse and while jumping.
            if (!this.jump) {
                if (!this.game.em_boat && !this.game.em_horse) {
                    this.anim.SetBool("Forward", true);
                }
            } else {
                this.anim.SetBool("Forward", false);
            }
            this.Armas();

            // Walk speed is 0.9 units per second and run speed 1.4. At 60 fps that is about 0.015
            // or 0.023 per frame.
            float mvlr = 0.9f;
            if (this.anim.GetBool("Run")) { mvlr = 1.4f; }

            // The target's y includes the sampled terrain height, so the look direction points
            // upward. Zeroing x and z of the rotation keeps only the yaw.
            Vector3 pos = this.transform.position + Vector3.forward * vec.z + Vector3.right * vec.x + new Vector3(0f, Terrain.activeTerrain.SampleHeight(this.transform.position) + 0.1f, 0f);
            Quaternion rot = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(pos - this.transform.position), 7f * Time.deltaTime);
            rot.x = 0f;
            rot.z = 0f;
            this.transform.rotation = rot;

            // Mid-jump motion comes from FixedUpdate instead, so walking is skipped here.
            if (!this.jump && !this.anim.GetBool("Fire")) {
                if (!this.game.em_boat && !this.game.em_horse) {
                    this.GetComponent<CharacterController>().Move(this.transform.forward * mvlr * Time.deltaTime);
                }
            }

            // The spawn marker follows in steps. It is replaced only after the player is more than
            // 0.3 from it, and never while the player sits at the origin, where Renascer parks it.
            if (this.ls_spawnPt == null) {
                this.CreateSpawn();
            } else {
                // Example: the marker sits at (1,0,1) and the player is at (1.2,0,1.25). The
                // distance is about 0.32, above 0.3, so a new marker with the player's rotation
                // replaces it.
                if ((this.transform.position - this.ls_spawnPt.transform.position).magnitude > 0.3f && this.transform.position != Vector3.zero) {
                    GameObject.Destroy(this.ls_spawnPt);
                    GameObject spt = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    spt.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
                    spt.GetComponent<Collider>().enabled = false;
                    spt.GetComponent<Renderer>().enabled = false;
                    spt.name = "SpawnPT" + this.id.ToString();
                    spt.transform.position = this.transform.position;
                    spt.transform.rotation = this.transform.rotation;
                    this.ls_spawnPt = spt;
                }
            }

            // The footstep sound starts 0.5 s into walking. The stop branch cancels the pending
            // start and silences it.
            if (!this.game.em_boat && !this.game.em_horse) {
                this.Invoke("PassosOn", 0.5f);
            }
        } else {
            // Tilt of 0.05 or less stops walking and footsteps.
            this.anim.SetBool("Forward", false);
            this.CancelInvoke("PassosOn");
            PassosOff();
        }
    }

    //INICIO AÇÕES
    public IEnumerator Acao(bool valor) {
        // Called with true on press and false on release. A press acts only when no action is
        // running and the last press was released. Pickup beats lift and throw, which beat
        // attacks.
        float wait = 0.3f;
        bool bater = false;
        bool ret = false;
        if (valor && !this.clq_acao && !this.clq_lock) {//caso esteja ok
                while (this.clq_acao) {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
                // Locking here freezes movement, jumping and incoming trigger hits until the
                // action ends.
                this.locked = true;
                this.clq_acao = true;
                this.clq_lock = true;

                //LIFT
                float dist = 0.49f;
                // Reach for lifting grows from 0.49 to 1.5 on boat or horse, though the lift
                // search itself is skipped on a boat.
                if (this.game.em_boat || this.game.em_horse) {
                    dist = 1.5f;
                }

                // A new lift target is searched only when not already holding the Lift pose. That
                // keeps lifting true from the previous press, which is what makes the second press
                // throw.
                if (!this.anim.GetBool("Lift") && !this.game.em_boat) {
                    this.lifting = false;
                    this.lift_ok = false;
                    //INIMIGOS
                    GameObject[] oInimigos = GameObject.FindGameObjectsWithTag("Inimigo");
                    foreach (GameObject oInimigo in oInimigos) {
                        float dst = (this.transform.position - oInimigo.transform.position).magnitude;
                        // Only an enemy in DIZZY state with an m_tonto object qualifies. The first
                        // one in range is taken and the loop stops.
                        if (dst <= dist && oInimigo.GetComponent<InimigoSrc>().state == PersonagemSrc.TState.DIZZY && oInimigo.GetComponent<InimigoSrc>().m_tonto != null) {
                            this.lifting = true;
                            oInimigo.GetComponent<InimigoSrc>().state = PersonagemSrc.TState.LIFTED;
                            oInimigo.GetComponent<InimigoSrc>().TontoDestroy();
                            Quaternion rotInimigo = Quaternion.LookRotation(oInimigo.transform.position - this.transform.position);
                            rotInimigo.x = 0f;
                            rotInimigo.z = 0f;
                            this.transform.rotation = rotInimigo;
                            oInimigo.GetComponent<InimigoSrc>().morreu = true;
                            // The enemy is marked LIFTED and morreu before Lift starts, so its own
                            // logic stops acting on it. game.Ordas is told.
                            this.game.Ordas();
                            this.StartCoroutine(Lift(oInimigo));
                            break;
                        }
                    }
                }

                // A pending item in pegar takes priority over lifting or attacking, unless an
                // enemy is already carried.
                if (this.pegar != null && this.lifted == null) {
                    //ITENS
                    this.locked = true;
                    this.anim.SetBool("Forward", false);
                    this.anim.SetBool("Run", false);
                    this.anim.SetBool("Fire", false);
                    // Brief pause so the pickup pose settles before AcaoItems hands the item over.
                    yield return new WaitForSeconds(0.15f);
                    this.StartCoroutine(this.AcaoItems());
                    wait = 0.5f;
                } else if (this.lifting) {
                    if (!this.anim.GetBool("Crouch")) {
                        if (!this.anim.GetBool("Lift")) {
                            this.anim.SetBool("Lift", true);
                            this.GetComponents<AudioSource>()[2].Play();
                        } else {
                            if (this.lift_ok) {
                                this.leftTrail.SetActive(true);
                                this.rightTrail.SetActive(true);
                                this.GetComponents<AudioSource>()[1].PlayDelayed(0.2f);
                                this.GetComponents<AudioSource>()[7].Play();
                                this.anim.SetBool("Lift", false);
                                this.anim.SetBool("Fire", true);
                                this.lifting = false;
                                this.StartCoroutine(this.Throw());
                            }
                        }
                    }
                } else {

                    // Crouch is saved before the attack clears it, so Anm_Off can put the player
                    // back into crouch.
                    this.bkp_crouch = this.anim.GetBool("Crouch");
                    if (!this.anim.GetBool("Jump")) {
                        //CHUTE
                        int contagem = 0;
                        // contagem counts Inimigo-tagged colliders within 0.6 and is passed to
                        // Empurrar.
                        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 0.6f);
                        foreach (Collider col in hitColliders) {
                            if (col.gameObject.tag == "Inimigo") { contagem++; }
                        }
                        dist = 0.6f;
                        if (this.game.em_horse) {
                            dist = 1.5f;
                        }
                        // Targets within 0.6, or 1.5 on a horse, decide between facing the target
                        // for a strike and a kick.
                        hitColliders = Physics.OverlapSphere(this.transform.position, dist);
                        foreach (Collider col in hitColliders) {
                            if (col.gameObject.tag == "Inimigo") {
                                // Melee (arma below 4) turns to face the enemy and marks bater.
                                // With a gun or dynamite on foot, a close enemy gets a kick
                                // through Empurrar instead, and ret ends the action after the
                                // kick.
                                if (this.arma < 4) {
                                    Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                    rotInimigo.x = 0f;
                                    rotInimigo.z = 0f;
                                    this.transform.rotation = rotInimigo;
                                    wait = 0f;
                                    bater = true;
                                } else {
                                    if (!this.game.em_horse) {
                                        this.anim.SetBool("Fire", false);
                                        this.StartCoroutine(this.Empurrar(contagem, col.gameObject));
                                        wait = 0.3f;
                                        ret = true;
                                        break;
                                    } else {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                    }
                                }
                            }
                            // Advanced enemies report their state through whichever known script
                            // they carry. NONE means no script matched or the enemy is inactive,
                            // and then it is not targeted.
                            if (col.gameObject.tag == "InimigoAdv" && !bater) {
                                PersonagemSrc.TState pt = PersonagemSrc.TState.NONE;
                                if (col.GetComponent<VoadorSrc>()) { pt = col.GetComponent<VoadorSrc>().state; }
                                if (col.GetComponent<GiradorSrc>()) { pt = col.GetComponent<GiradorSrc>().state; }
                                if (col.GetComponent<FaquistaSrc>()) { pt = col.GetComponent<FaquistaSrc>().state; }
                                if (col.GetComponent<DomadorSrc>()) { pt = col.GetComponent<DomadorSrc>().state; }
                                if (col.GetComponent<MachadoSrc>()) { pt = col.GetComponent<MachadoSrc>().state; }
                                if (col.GetComponent<SumidorSrc>()) { pt = col.GetComponent<SumidorSrc>().state; }
                                if (col.GetComponent<CavaleiroSrc>()) { pt = col.GetComponent<CavaleiroSrc>().state; }
                                if (col.GetComponent<ProtegidoSrc>()) { pt = col.GetComponent<ProtegidoSrc>().state; }
                                if (pt != PersonagemSrc.TState.NONE) {
                                    if (this.arma < 4) {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                        wait = 0f;
                                    } else {
                                        this.StartCoroutine(this.Empurrar(contagem, col.gameObject));
                                        wait = 0.3f;
                                        ret = true;
                                        break;
                                    }
                                }
                            }
                            // Snakes and wolves use a string state, where "none" means not
                            // targetable. They are only faced by melee attacks.
                            if (col.gameObject.tag == "Snake" && !bater) {
                                if (col.gameObject.GetComponent<SnakeSrc>().state != "none" && this.arma < 4) {
                                    Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                    rotInimigo.x = 0f;
                                    rotInimigo.z = 0f;
                                    this.transform.rotation = rotInimigo;
                                    wait = 0f;
                                }
                            }
                            if (col.gameObject.tag == "Wolf" && !bater) {
                                if (col.gameObject.GetComponent<WolfSrc>().state != "none" && this.arma < 4) {
                                    Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                    rotInimigo.x = 0f;
                                    rotInimigo.z = 0f;
                                    this.transform.rotation = rotInimigo;
                                    wait = 0f;
                                }
                            }
                            if (col.gameObject.tag == "Mestre" && !bater) {
                                if (!col.gameObject.GetComponent<InterfaceSrc>().mestre.morto && this.arma < 4) {
                                    Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                    rotInimigo.x = 0f;
                                    rotInimigo.z = 0f;
                                    this.transform.rotation = rotInimigo;
                                    wait = 0f;
                                }
                            }
                        }
                    }

                    // After a kick the rest of the action is skipped.
                    if (!ret) {
                        //DINAMITE
                        bool explodir = false;
                        // With dynamite or a gun: an active barrel between 1.1 and 2.3 away that
                        // has an Inimigo within 1.2 of it gets aimed at instead of a direct
                        // target.
                        if (!this.anim.GetBool("Jump") && this.arma >= 4 && !bater) {
                            explodir = false;
                            GameObject[] explosivos = GameObject.FindGameObjectsWithTag("Explosive");
                            foreach (GameObject explosivo in explosivos) {
                                // An object tagged Explosive without ExplosivoSrc or barril throws
                                // here. The catch skips that object and the search goes on.
                                try {
                                    if (explosivo.GetComponent<ExplosivoSrc>().barril.activeSelf) {
                                        float dst = (explosivo.transform.position - this.transform.position).magnitude;
                                        if (dst >= 1.1f && dst <= 2.3f) {
                                            GameObject[] inimigos = GameObject.FindGameObjectsWithTag("Inimigo");
                                            foreach (GameObject inimigo in inimigos) {
                                                float dstExp = (explosivo.transform.position - inimigo.transform.position).magnitude;
                                                if (dstExp <= 1.2f) {
                                                    Quaternion rotInimigo = Quaternion.LookRotation(explosivo.gameObject.transform.position - this.transform.position);
                                                    rotInimigo.x = 0f;
                                                    rotInimigo.z = 0f;
                                                    this.transform.rotation = rotInimigo;
                                                    explodir = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                } catch { }
                            }
                        }

                        // Without a barrel target, the player faces live enemies within 2.5. Every
                        // match overwrites the rotation, so the last valid collider returned by
                        // OverlapSphere wins.
                        if (!this.anim.GetBool("Jump") && this.arma >= 4 && !explodir && !bater) {
                            Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, 2.5f);
                            foreach (Collider col in hitColliders) {
                                //INIMIGOS
                                if (col.gameObject.tag == "Inimigo") {
                                    // An enemy counts as a target only when it is not NONE or
                                    // START, not already in a hit reaction (Hit 0) and not dying.
                                    if (col.gameObject.GetComponent<InimigoSrc>().state != PersonagemSrc.TState.NONE && col.gameObject.GetComponent<InimigoSrc>().state != PersonagemSrc.TState.START && col.gameObject.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>().GetInteger("Hit") == 0 && !col.gameObject.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>().GetBool("Die")) {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                    }
                                }
                                //INIMIGOS ADV
                                if (col.gameObject.tag == "InimigoAdv") {
                                    PersonagemSrc.TState pt = PersonagemSrc.TState.NONE;
                                    GameObject model = null;
                                    if (col.GetComponent<VoadorSrc>()) { pt = col.GetComponent<VoadorSrc>().state; model = col.GetComponent<VoadorSrc>().model.gameObject; }
                                    else if (col.GetComponent<ProtegidoSrc>()) { pt = col.GetComponent<ProtegidoSrc>().state; model = col.GetComponent<ProtegidoSrc>().model.gameObject; }
                                    else if (col.GetComponent<MachadoSrc>()) { pt = col.GetComponent<MachadoSrc>().state; model = col.GetComponent<MachadoSrc>().model.gameObject; }
                                    else if (col.GetComponent<CavaleiroSrc>()) { pt = col.GetComponent<CavaleiroSrc>().state; model = col.GetComponent<CavaleiroSrc>().horseman.gameObject; }
                                    else if (col.GetComponent<DomadorSrc>()) { pt = col.GetComponent<DomadorSrc>().state; model = col.GetComponent<DomadorSrc>().model.gameObject; }
                                    else if (col.GetComponent<FaquistaSrc>()) { pt = col.GetComponent<FaquistaSrc>().state; model = col.GetComponent<FaquistaSrc>().model.gameObject; }
                                    else if (col.GetComponent<GiradorSrc>()) { pt = col.GetComponent<GiradorSrc>().state; model = col.GetComponent<GiradorSrc>().model.gameObject; }
                                    else if (col.GetComponent<SumidorSrc>()) { pt = col.GetComponent<SumidorSrc>().state; model = col.GetComponent<SumidorSrc>().model.gameObject; }
                                    // pt stays NONE whenever no known script matched, so the
                                    // default branch only runs with model assigned.
                                    switch (pt) {
                                        case PersonagemSrc.TState.NONE: break;
                                        case PersonagemSrc.TState.START: break;
                                        default:
                                            if (model.GetComponent<Animator>().GetInteger("Hit") == 0 && !model.GetComponent<Animator>().GetBool("Die")) {
                                                Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                                rotInimigo.x = 0f;
                                                rotInimigo.z = 0f;
                                                this.transform.rotation = rotInimigo;
                                            }
                                            break;
                                    }
                                }
                                //SNAKE
                                if (col.gameObject.tag == "Snake") {
                                    if (col.gameObject.GetComponent<SnakeSrc>().state != "none") {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                    }
                                }
                                //WOLF
                                if (col.gameObject.tag == "Wolf") {
                                    if (col.gameObject.GetComponent<WolfSrc>().state != "none") {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                    }
                                }
                                //MESTRE
                                if (col.gameObject.tag == "Mestre") {
                                    if (!col.gameObject.GetComponent<InterfaceSrc>().mestre.morto) {
                                        Quaternion rotInimigo = Quaternion.LookRotation(col.gameObject.transform.position - this.transform.position);
                                        rotInimigo.x = 0f;
                                        rotInimigo.z = 0f;
                                        this.transform.rotation = rotInimigo;
                                    }
                                }
                            }
                        }

                        // Standing up from an attack disables the nearest ShotBlocker's collider.
                        // Anm_Off re-enables it if the player returns to crouch.
                        this.Blockers(false);
                        this.anim.SetBool("Crouch", false);
                        // Fire is cleared and then set again in the same call. The final value is
                        // true for the attack.
                        this.anim.SetBool("Fire", false);
                        this.anim.SetBool("Fire", true);
                        this.anim.SetBool("Run", false);
                        this.anim.SetBool("Forward", false);
                        // A pending Anm_Off from an earlier action would restore crouch or mounted
                        // poses in the middle of this one.
                        this.CancelInvoke("Anm_Off");
                        // In the air every attack is a flying kick with foot trail and sound 7.
                        // The trail is hidden after 0.22 s.
                        if (this.anim.GetBool("Jump")) {
                            if (!this.GetComponents<AudioSource>()[7].isPlaying) { this.GetComponents<AudioSource>()[7].Play(); }
                            this.footTrail.SetActive(true);
                            this.leftTrail.SetActive(false);
                            this.rightTrail.SetActive(false);
                            this.Invoke("TrailOff", 0.22f);
                        } else {
                            // The swing sound at index 1 plays only for melee and dynamite.
                            if (!this.GetComponents<AudioSource>()[1].isPlaying && this.arma < 5) { this.GetComponents<AudioSource>()[1].Play(); }

                            // Punch picks the trail: 0 or 3 right hand, 1 left hand, 2 both hands,
                            // 4 foot only. Any other value leaves the trails as they were.
                            if (this.anim.GetFloat("Punch") == 0f) {
                                this.rightTrail.SetActive(true);
                                this.leftTrail.SetActive(false);
                            } else if (this.anim.GetFloat("Punch") == 1f) {
                                this.rightTrail.SetActive(false);
                                this.leftTrail.SetActive(true);
                            } else if (this.anim.GetFloat("Punch") == 2f) {
                                this.rightTrail.SetActive(true);
                                this.leftTrail.SetActive(true);
                            } else if (this.anim.GetFloat("Punch") == 3f) {
                                this.rightTrail.SetActive(true);
                                this.leftTrail.SetActive(false);
                            } else if (this.anim.GetFloat("Punch") == 4f) {
                                this.rightTrail.SetActive(false);
                                this.leftTrail.SetActive(false);
                                this.footTrail.SetActive(true);
                            }

                            // Trails are hidden 0.15 s later. Clq_Acao hides them again at the end
                            // as well.
                            this.Invoke("TrailOff", 0.15f);
                        }

                        // Bare hands, or any attack in the air, opens the hitbox at 0.12 s. It
                        // stays open 0.3 s for tipo 1 and 2 and 0.4 s for tipo 3, and the action
                        // waits 0.30 s. Dynamite (arma 4) takes the branch after this one, and
                        // Dinamite then resets weapon and latches.
                        if (this.arma == 0 || this.anim.GetBool("Jump")) {
                            if (this.tipo == 1) {
                                this.StartCoroutine(this.Golpe(0.12f, 0.3f));
                                yield return new WaitForSeconds(0.30f);
                            }
                            if (this.tipo == 2) {
                                this.StartCoroutine(this.Golpe(0.12f, 0.30f));
                                yield return new WaitForSeconds(0.30f);
                            }
                            if (this.tipo == 3) {
                                this.StartCoroutine(this.Golpe(0.12f, 0.40f));
                                yield return new WaitForSeconds(0.30f);
                            }
                        } else if (this.arma == 4) {
                            //DINAMITE
                            this.StartCoroutine(this.Dinamite(0.18f, 0.40f));
                        } else if (this.arma == 5) {
                            //PISTOL
                            if (this.game.em_horse) {
                                // Mounted aiming follows the last stick vector. A yaw between 225
                                // and 300 degrees uses the backward pose "Back" and the left-hand
                                // gun model. Example: pst_horse (-1,0,0) gives yaw 270, so the
                                // shot goes backward.
                                Vector3 pos = this.transform.position + Vector3.forward * this.pst_horse.z + Vector3.right * this.pst_horse.x + new Vector3(0f, 0.3f, 0f);
                                Quaternion rot = Quaternion.LookRotation(pos - this.transform.position);
                                rot.x = 0f;
                                rot.z = 0f;
                                this.transform.rotation = rot;

                                if (this.transform.rotation.eulerAngles.y >= 225f && this.transform.rotation.eulerAngles.y <= 300f) {
                                    this.anim.SetBool("Fire", false);
                                    this.anim.SetBool("Back", true);
                                    this.pistol_l.SetActive(true);
                                    this.pistol.SetActive(false);
                                } else {
                                    this.anim.SetBool("Back", false);
                                    this.pistol.SetActive(true);
                                    this.pistol_l.SetActive(false);
                                }
                            }
                            // The shot is delayed 0.3 s. Tiro fires only if Fire or Back is still
                            // set then, so moving at full tilt in that window cancels it.
                            this.Invoke("Tiro", 0.30f);
                        } else if (this.arma == 6) {
                            //RIFLE
                            if (this.game.em_horse) {
                                Vector3 pos = this.transform.position + Vector3.forward * this.pst_horse.z + Vector3.right * this.pst_horse.x + new Vector3(0f, 0.3f, 0f);
                                Quaternion rot = Quaternion.LookRotation(pos - this.transform.position);
                                rot.x = 0f;
                                rot.z = 0f;
                                this.transform.rotation = rot;

                                if (this.transform.rotation.eulerAngles.y >= 225f && this.transform.rotation.eulerAngles.y <= 300f) {
                                    this.anim.SetBool("Fire", false);
                                    this.anim.SetBool("Back", true);
                                    this.rifle_l.SetActive(true);
                                    this.rifle.SetActive(false);
                                    this.rifle_aim.SetActive(false);
                                } else {
                                    this.anim.SetBool("Back", false);
                                    this.rifle.SetActive(false);
                                    this.rifle_aim.SetActive(true);
                                    this.rifle_l.SetActive(false);
                                }
                            }
                            this.Invoke("Tiro", 0.30f);
                        } else if (this.arma == 7) {
                            //SHOTGUN
                            if (this.game.em_horse) {
                                Vector3 pos = this.transform.position + Vector3.forward * this.pst_horse.z + Vector3.right * this.pst_horse.x + new Vector3(0f, 0.3f, 0f);
                                Quaternion rot = Quaternion.LookRotation(pos - this.transform.position);
                                rot.x = 0f;
                                rot.z = 0f;
                                this.transform.rotation = rot;

                                if (this.transform.rotation.eulerAngles.y >= 225f && this.transform.rotation.eulerAngles.y <= 300f) {
                                    this.anim.SetBool("Fire", false);
                                    this.anim.SetBool("Back", true);
                                    this.sgun_l.SetActive(true);
                                    this.sgun.SetActive(false);
                                    this.sgun_aim.SetActive(false);
                                } else {
                                    this.anim.SetBool("Back", false);
                                    this.sgun.SetActive(false);
                                    this.sgun_aim.SetActive(true);
                                    this.sgun_l.SetActive(false);
                                }
                            }
                            this.Invoke("Tiro", 0.30f);
                        } else {//ARMAS

                            // Melee timings by weapon and tipo. Example: arma 2 with tipo 1 opens
                            // the hitbox at 0.25 s for 0.30 s, and the action waits 0.30 s.
                            if (this.arma == 1) {
                                //KNIFE&GAROTA
                                if (this.tipo == 1) {
                                    this.StartCoroutine(this.Golpe(0.15f, 0.25f));
                                    yield return new WaitForSeconds(0.25f);
                                }
                                if (this.tipo == 2) {
                                    this.StartCoroutine(this.Golpe(0.150f, 0.15f));
                                    yield return new WaitForSeconds(0.15f);
                                }
                                if (this.tipo == 3) {
                                    this.StartCoroutine(this.Golpe(0.2f, 0.25f));
                                    yield return new WaitForSeconds(0.25f);
                                }
                            }
                            if (this.arma == 2) {
                                //ESPADA
                                if (this.tipo == 1) {
                                    this.StartCoroutine(this.Golpe(0.25f, 0.30f));
                                    yield return new WaitForSeconds(0.30f);
                                }
                                if (this.tipo == 2) {
                                    this.StartCoroutine(this.Golpe(0.17f, 0.3f));
                                    yield return new WaitForSeconds(0.30f);
                                }
                                if (this.tipo == 3) {
                                    this.StartCoroutine(this.Golpe(0.18f, 0.3f));
                                    yield return new WaitForSeconds(0.30f);
                                }
                            }
                            if (this.arma == 3) {
                                //GARFO
                                if (this.tipo == 1) {
                                    this.StartCoroutine(this.Golpe(0.05f, 0.15f));
                                    yield return new WaitForSeconds(0.15f);
                                }
                                if (this.tipo == 2) {
                                    this.StartCoroutine(this.Golpe(0.05f, 0.15f));
                                    yield return new WaitForSeconds(0.15f);
                                }
                                if (this.tipo == 3) {
                                    this.StartCoroutine(this.Golpe(0.05f, 0.15f));
                                    yield return new WaitForSeconds(0.15f);
                                }
                            }
                        }
                    }
                }

                // Armas brings the models back in line with arma and Fire after the attack.
                this.Armas();
                // The player is unlocked only while alive and while game.blacks is inactive.
                if (this.health > 0.0f) {
                    if (!this.game.blacks.activeSelf) {
                        this.locked = false;
                    }
                }
                // Clq_Acao is started and stopped by name, because StopCoroutine with a string
                // only stops coroutines started with the same string. That way each action
                // restarts the 0.3 s timer.
                this.StopCoroutine("Clq_Acao");
                this.StartCoroutine("Clq_Acao", 0.3f);
        } else if (!valor) {
            // Release clears only the press latch. clq_acao still has to be cleared by Clq_Acao
            // before the next press acts.
            this.clq_lock = false;
        }
    }//FIM AÇÕES

    //CLQ_ACTIONS
    IEnumerator Clq_Acao(float wait) {
        // Ends an action after wait seconds. Fire is cleared only below pistol, so guns keep
        // aiming. clq_acao is freed and Anm_Off is scheduled 0.58 s later, or 0.8 s when mounted.
        yield return new WaitForSeconds(wait);
        if (this.arma < 5) {
            this.anim.SetBool("Fire", false);
        }
        this.clq_acao = false;
        //ANIMAÇÃO MANTER AGACHAR
        this.CancelInvoke("Anm_Off");
        if (game.em_horse) {
            Invoke("Anm_Off", 0.8f);
        } else {
            this.Invoke("Anm_Off", 0.58f);
        }
        this.footTrail.SetActive(false);
        this.leftTrail.SetActive(false);
        this.rightTrail.SetActive(false);
    }

    void Anm_Off() {
        // Restores crouch and its blocker if the player was crouching when the attack began.
        if (this.bkp_crouch) {
            this.anim.SetBool("Fire", false);
            this.anim.SetBool("Crouch", true);
            Blockers(true);
        }
        // Mounted: drops the backward pose, realigns with the horse and shows the resting forward
        // model of the held gun.
        if (game.em_horse) {
            anim.SetBool("Fire", false);
            anim.SetBool("Back", false);
            transform.rotation = horse.transform.rotation;
            pistol.SetActive(false);
            rifle.SetActive(false);
            sgun.SetActive(false);
            if (arma == 5) {
                pistol_l.SetActive(false);
                pistol.SetActive(true);
            }
            if (arma == 6) {
                rifle_l.SetActive(false);
                rifle.SetActive(true);
                rifle_aim.SetActive(false);
            }
            if (arma == 7) {
                sgun_l.SetActive(false);
                sgun.SetActive(true);
                sgun_aim.SetActive(false);
            }
        }
    }

    IEnumerator AcaoItems() {
        // Passes the player to every pickup script on the item. Several can run for the same
        // object. pegar is cleared right away, so a second press cannot repeat the pickup.
        if (this.pegar != null) {
            this.anim.SetBool("Fire", false);
            if (this.pegar.GetComponent<ArmasSrc>() != null) {
                this.StartCoroutine(this.pegar.GetComponent<ArmasSrc>().PegarItem(this.gameObject));
                // StartCoroutine runs PegarItem up to its first yield before returning, so Armas
                // reflects any weapon change made before that point.
                Armas();
            }
            if (this.pegar.GetComponent<LifesSrc>() != null) {
                this.StartCoroutine(this.pegar.GetComponent<LifesSrc>().PegarItem(this.gameObject));
            }
            if (this.pegar.GetComponent<EspecsSrc>() != null) {
                this.StartCoroutine(this.pegar.GetComponent<EspecsSrc>().PegarItem(this.gameObject));
            }
            if (this.pegar.GetComponent<PontosSrc>() != null) {
                this.StartCoroutine(this.pegar.GetComponent<PontosSrc>().PegarItem(this.gameObject));
            }
            // Movement stays locked for another 0.5 s while the pickup plays.
            this.pegar = null;
            yield return new WaitForSeconds(0.5f);
            this.locked = false;
        }
    }

    IEnumerator Lift(GameObject other) {
        // Carry sequence over 0.7 s. It stops the enemy's navigation and physics, switches its
        // model to the Lift pose, then parents it across the player's shoulders, and finally
        // untags it and sets lift_ok.
        this.lifted = other;
        other.GetComponent<InimigoSrc>().ClearAnims();
        // A kinematic body and a disabled NavMeshAgent keep physics and pathing from pulling the
        // enemy out of the player's hands.
        other.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        other.gameObject.GetComponent<NavMeshAgent>().SetDestination(other.gameObject.transform.position);
        other.gameObject.GetComponent<NavMeshAgent>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        Animator m_a = other.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>();
        m_a.SetBool("Dizzy", false);
        m_a.SetBool("Lift", true);
        yield return new WaitForSeconds(0.1f);
        // At 0.2 s the enemy moves onto the player and its model turns 180 degrees. Throw turns it
        // back on landing.
        other.transform.position = this.transform.position + new Vector3(0f, 0.1f, 0f);
        other.GetComponent<InimigoSrc>().GetModel().transform.Rotate(new Vector3(0f, -180f, 0f));
        yield return new WaitForSeconds(0.1f);
        // At 0.3 s the enemy is parented and rotated to lie sideways, 0.795 above the player's
        // feet, then pushed 0.3 along its own down axis.
        other.transform.parent = this.transform;
        other.transform.rotation = this.transform.rotation;
        other.transform.Rotate(new Vector3(-90f, 0f, 90f));
        other.transform.position = this.transform.position + new Vector3(0f, 0.795f, 0f);
        other.transform.position += other.transform.up * -0.3f;
        yield return new WaitForSeconds(0.4f);
        // Untagging removes the carried enemy from Inimigo tag searches and tag checks, so it
        // cannot be targeted or lifted again.
        other.tag = "Untagged";
        this.lift_ok = true;
        yield return null;
    }

    IEnumerator Throw() {
        // Slams the carried enemy down. Acao calls it on the second press and Morrer on death.
        // Afterwards the enemy lies on the ground with its health at 0 and lifted is null.
        if (this.lifted != null) {
            if (this.lifted.GetComponent<InimigoSrc>()) {
                Quaternion rot = this.lifted.transform.rotation;
                GameObject other = this.lifted;
                Animator m_a = other.GetComponent<InimigoSrc>().GetModel().GetComponent<Animator>();
                CharacterController cc = other.GetComponent<CharacterController>();
                // Unparenting keeps the enemy's world pose, so the flight starts from the
                // shoulders.
                other.transform.SetParent(null, true);
                float veloc = 4.5f;
                veloc = 4f;

                other.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[9].pitch = other.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[9].pitch;
                other.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[9].Play();

                //STRIKE
                GameObject strike = GameObject.CreatePrimitive(PrimitiveType.Cube);
                // The hidden trigger cube, 1.1 times the enemy's size, travels with the enemy
                // during the fall. Its name "Strike-<player name>" identifies the thrower.
                strike.transform.position = other.gameObject.transform.position;
                strike.transform.rotation = other.gameObject.transform.rotation;
                strike.GetComponent<Renderer>().enabled = false;
                strike.transform.localScale = other.gameObject.transform.localScale * 1.10f;
                strike.transform.SetParent(other.gameObject.transform, true);
                strike.GetComponent<BoxCollider>().isTrigger = true;
                strike.name = "Strike-" + this.name;

                // Flight: at speed 4, the enemy moves 4.4 units per second along its -right and
                // 3.6 along its -forward until it is within alt of the terrain. alt is 0.15, or
                // 0.5 if the enemy's cair is set.
                float alt = 0.15f;
                InimigoSrc ini = this.lifted.GetComponent<InimigoSrc>();
                while (true) {
                    other.transform.position += other.transform.right * (-1.10f * veloc) * Time.deltaTime;
                    other.transform.position -= other.transform.forward * (0.9f * veloc) * Time.deltaTime;
                    yield return new WaitForSeconds(Time.deltaTime);
                    if (ini.cair) { alt = 0.5f; }
                    if (other.transform.position.y <= Terrain.activeTerrain.SampleHeight(other.transform.position) + alt) {
                        break;
                    }
                }

                // Landing: camera shake and a one-shot kick sound routed to the enemy's mixer
                // group. The temporary audio object is destroyed after 0.6 s.
                this.game.cam.GetComponent<CameraSrc>().Shake(0.45f);
                GameObject gaud = new GameObject();
                gaud.transform.position = this.transform.position;
                AudioSource aud = gaud.AddComponent<AudioSource>();
                aud.outputAudioMixerGroup = other.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[0].outputAudioMixerGroup;
                aud.clip = this.snd_fl_kick;
                aud.Play();
                GameObject.Destroy(gaud, 0.6f);

                // The landing pose is set and the model's 180-degree turn from Lift is undone.
                m_a.SetBool("Ground", true);
                m_a.SetBool("Lift", false);
                other.GetComponent<InimigoSrc>().GetModel().transform.Rotate(new Vector3(0f, -180f, 0f));

                // The enemy is placed 0.07 above the terrain, faced away from the player, turned
                // 90 degrees and pulled back 0.5.
                other.gameObject.transform.position = new Vector3(other.gameObject.transform.position.x, Terrain.activeTerrain.SampleHeight(other.gameObject.transform.position) + 0.07f, other.gameObject.transform.position.z);
                rot = Quaternion.LookRotation(other.transform.position - this.transform.position);
                rot.x = 0f;
                rot.z = 0f;
                other.transform.rotation = rot;
                other.transform.Rotate(new Vector3(0f, 90f, 0f));

                other.gameObject.transform.position += other.transform.forward * -0.5f;

                m_a.SetBool("Lift", false);

                yield return new WaitForSeconds(0.08f);

                Vector3 pstemp = other.transform.position; ;
                // Health is forced to 0 before Bateu counts the throw as this player's hit, so the
                // check below normally starts the enemy's Die.
                other.gameObject.GetComponent<InimigoSrc>().health = 0;
                Bateu(other.gameObject);
                if (other.gameObject.GetComponent<InimigoSrc>().health <= 0) {
                    m_a.SetBool("Ground", false);
                    other.GetComponent<InimigoSrc>().cair = true;
                    this.StartCoroutine(other.GetComponent<InimigoSrc>().Die(this.gameObject));
                } else {
                    m_a.SetBool("Ground", true);
                }
                // The body slides on along -right until it is more than 0.32 from where it landed.
                // Then the strike trigger is removed.
                while (true) {
                    other.transform.position += other.transform.right * (-1.10f * veloc) * Time.deltaTime;
                    yield return new WaitForSeconds(Time.deltaTime);
                    if ((other.transform.position - pstemp).magnitude > 0.32f) {
                        break;
                    }
                }
                GameObject.Destroy(strike);

                GameObject gaud1 = new GameObject();
                gaud1.transform.position = this.transform.position;
                AudioSource aud1 = gaud1.AddComponent<AudioSource>();
                aud1.outputAudioMixerGroup = other.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[0].outputAudioMixerGroup;
                aud1.clip = this.GetComponents<AudioSource>()[2].clip;
                aud1.Play();
                GameObject.Destroy(gaud1, 0.6f);

                this.game.cam.GetComponent<CameraSrc>().Shake(0.45f);

                // After 1.4 s the body is settled 0.0068 into the terrain. Its NavMeshAgent is
                // switched on for 0.25 s and then off again, and its BoxCollider is removed.
                yield return new WaitForSeconds(1.4f);

                other.transform.position = new Vector3(other.transform.position.x, Terrain.activeTerrain.SampleHeight(other.transform.position) - 0.0068f, other.transform.position.z);
                other.GetComponent<InimigoSrc>().GetModel().transform.localPosition = Vector3.zero;
                yield return new WaitForSeconds(0.1f);
                try {
                    other.GetComponent<NavMeshAgent>().enabled = true;
                } catch { }
                yield return new WaitForSeconds(0.25f);
                other.GetComponent<NavMeshAgent>().enabled = false;

                Destroy(other.GetComponent<BoxCollider>());
            }//final inimigo
            // Clearing lifted releases Morrer's wait and allows a new lift.
            this.lifted = null;
        }
        yield return null;
    }

    void UnLock() {
        // Clears only the press latch, so the next press can act once clq_acao is also clear.
        this.clq_lock = false;
    }

    public void Correr(bool vlr) {
        // Run speed is chosen in Mover from this Animator flag.
        this.anim.SetBool("Run", vlr);
    }

    IEnumerator Empurrar(int cts, GameObject ini) {
        // Kick used when a gun or dynamite holder is too close to an enemy. For one second the
        // weapon becomes "Foots" with code 0, so the hit uses foot damage and Bateu spends no
        // weapon uses. Then the saved weapon returns.
        Quaternion rot = Quaternion.LookRotation(ini.gameObject.transform.position - this.transform.position);
        rot.x = 0f;
        rot.z = 0f;
        this.transform.rotation = rot;
        // The weapon is saved only if one is held. It is saved again after the short delay, just
        // before arma is changed.
        if (this.arma > 0) {
            this.bk_arma = this.arma;
            this.bk_ar_nome = this.ar_nome;
        }
        this.anim.SetBool("Fire", false);
        yield return new WaitForSeconds(0.05f);
        // Weapon 0 with Kick and Fire plays the kick animation, whatever the held item.
        this.anim.SetInteger("Weapon", 0);
        this.anim.SetBool("Kick", true);
        this.anim.SetBool("Fire", true);
        this.leftTrail.SetActive(false);
        this.rightTrail.SetActive(false);
        this.footTrail.SetActive(true);
        this.Invoke("TrailOff", 0.15f);
        this.StopCoroutine("Golpe");
        this.bk_arma = this.arma;
        this.bk_ar_nome = this.ar_nome;
        this.arma = 0;
        this.ar_nome = "Foots";
        if (this.tipo == 1) {
            this.StartCoroutine(this.Golpe(0.05f, 0.25f));
        }
        if (this.tipo == 2) {
            this.StartCoroutine(this.Golpe(0.05f, 0.25f));
        }
        if (this.tipo == 3) {
            this.StartCoroutine(this.Golpe(0.05f, 0.25f));
        }
        // After 1 s the saved weapon, its name and the Animator state come back.
        yield return new WaitForSeconds(1);
        this.arma = this.bk_arma;
        this.ar_nome = this.bk_ar_nome;
        this.anim.SetInteger("Weapon", this.bk_arma);
        this.anim.SetBool("Fire", false);
        this.anim.SetBool("Kick", false);
    }

    void TrailOff() {
        // Hides all three strike trails.
        this.rightTrail.SetActive(false);
        this.leftTrail.SetActive(false);
        this.footTrail.SetActive(false);
    }

    void AcaoOff() {
        // Cancels any further scheduled AcaoOff. Guns keep Fire so they stay aiming.
        this.CancelInvoke("AcaoOff");
        if (this.arma < 5) {
            this.anim.SetBool("Fire", false);
        }
    }

    void AnimOff() {
        // Puts the player into crouch with the nearest blocker's collider enabled, and frees both
        // action latches.
        this.anim.SetBool("Fire", false);
        this.anim.SetBool("Crouch", true);
        this.Blockers(true);
        this.CliqueOff();
    }

    void CliqueOff() {
        // Frees both action latches, so the next press can start an action at once.
        this.clq_lock = false;
        this.clq_acao = false;
    }

    public void Pular(bool valor) {
        // Jump is refused while locked, which covers attacks, pickups and death.
        if (this.locked) { return; }
        if (valor) {
            // A held button jumps once. Release clears clq_pular for the next jump.
            if (!this.clq_pular) {
                this.clq_pular = true;
                // A new jump starts only when the Jump pose is not already set, and it releases
                // any hostage first.
                if (!this.anim.GetBool("Jump")) {
                    if (this.hosted != null) {
                        this.anim.SetBool("Hostage", false);
                        this.hosted.GetComponent<Animator>().SetBool("Hostaged", false);
                        this.hosted = null;
                    }
                    this.StartCoroutine(this.St_Jump());
                    if (!this.GetComponents<AudioSource>()[2].isPlaying) {
                        this.GetComponents<AudioSource>()[2].Play();
                    }
                }
                // Each jump press resets the 0.7 s timer that clears Jump and Fire, unless the
                // player is locked by then.
                this.CancelInvoke("PularOff");
                this.Invoke("PularOff", 0.7f);
            }
        } else {
            this.clq_pular = false;
        }
    }

    void PularOff() {
        // Does nothing while locked, so a jump kick's Fire is not cut short here.
        if (this.locked) { return; }
        this.CancelInvoke("PularOff");
        this.anim.SetBool("Fire", false);
        this.anim.SetBool("Jump", false);
    }

    public void Especial(bool valor) {
        // A press with at least one special and no other special running sets game.em_espec and
        // asks EspecialSrc to run it. This method sets em_espec but does not clear it.
        if (this.locked) { return; }
        if (valor && this.especiais > 0 && !this.game.em_espec) {
            this.game.em_espec = true;
            this.locked = true;
            // A special is spent only when Exec_Especial returns true, and the count cannot go
            // below 0.
            if (this.game.especial.GetComponent<EspecialSrc>().Exec_Especial(this.gameObject)) {
                this.especiais -= 1;
                if (this.especiais < 0) { this.especiais = 0; }

            }
            this.locked = false;
        }

        // Player 1 updates both control1 and controlx, because either may be in use. Any other id
        // updates control2. The counters refresh even when valor is false.
        if (this.id == 1) {
            this.game.control1.GetComponent<ControlSrc>().Especial(this.especiais);
            this.game.controlx.GetComponent<ControlSrc>().Especial(this.especiais);
        } else {
            this.game.control2.GetComponent<ControlSrc>().Especial(this.especiais);
        }
    }

    void Blockers(bool vlr) {
        // Finds the nearest ShotBlocker-tagged object and sets its collider to vlr only if it is
        // within 1.0. Example: blockers at 0.8 and 1.5 leave only the 0.8 one changed.
        float dst = 1000f;
        float tmp = 0f;
        GameObject blc = null;
        GameObject[] acps = GameObject.FindGameObjectsWithTag("ShotBlocker");
        foreach (GameObject acp in acps) {
            tmp = (acp.transform.position - this.transform.position).magnitude;
            if (tmp < dst) {
                dst = tmp;
                blc = acp;
            }
        }

        if (blc != null && dst <= 1.0f) {
            blc.GetComponent<Collider>().enabled = vlr;
        }
    }

    void OnTriggerStay(Collider other) {
        // Colliders belonging to this player's own hierarchy are ignored, and nothing is handled
        // while locked.
        if (this.locked) { return; }
        if (other.gameObject.transform.root.gameObject == this.gameObject) { return; }
        //FASE 3
        if (other.gameObject.tag == "AnimSet") {
            // Inside a Crouch zone the player crouches. The nearest blocker's collider is enabled
            // unless the player is firing.
            if (other.gameObject.name == "Crouch") {
                if (!this.anim.GetBool("Fire")) { this.Blockers(true); }
                this.anim.SetBool("Crouch", true);
            }
            // The crank's trigger is disabled first, so it fires only once. Only a crank whose
            // grandparent is named "ForteA" calls ForteA_Src.Execute.
            if (other.gameObject.name == "Crank" && !this.locked) {
                other.GetComponent<Collider>().enabled = false;
                if (other.gameObject.transform.parent.parent.name == "ForteA") {
                    other.gameObject.transform.parent.parent.gameObject.GetComponent<ForteA_Src>().Execute(this.gameObject);
                }
            }
        }
    }

    void OnTriggerExit(Collider other) {
        // Leaving a Crouch zone clears both the crouch pose and the saved crouch, so Anm_Off will
        // not crouch again.
        if (this.locked) { return; }
        if (other.gameObject.transform.root.gameObject == this.gameObject) { return; }
        if (other.gameObject.tag == "AnimSet") {
            if (other.gameObject.name == "Crouch") {
                this.bkp_crouch = false;
                this.anim.SetBool("Crouch", false);
                this.Blockers(false);
            }
            if (other.gameObject.name == "Crank") {
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        // Because this check comes first, no hits, hostages or damage are taken while locked.
        if (this.locked) { return; }
        if (other.gameObject.transform.root.gameObject == this.gameObject) { return; }
        //INIMIGOS
        if (other.gameObject.tag == "Hostage" && this.hosted == null) {
            // Becoming a hostage is deferred 0.2 s to the Hostage coroutine. Only one hostage is
            // held at a time.
            this.hosted = other.gameObject.transform.parent.gameObject;
            this.StartCoroutine(this.Hostage(other.gameObject));
        }
        // A hitbox tagged Golpe is deactivated so one swing damages only once. The damage is
        // looked up from the hitbox's root object.
        if (other.gameObject.tag == "Golpe") {
            other.gameObject.SetActive(false);
            this.Danos(other.gameObject.transform.root.gameObject);
        }
        // A projectile hits only players other than its dono. Its collider and FX are turned off
        // so it cannot hit twice.
        if (other.gameObject.tag == "Tiro" && (other.gameObject.GetComponent<TiroSrc>().dono != this.gameObject)) {
            other.gameObject.GetComponent<Collider>().enabled = false;
            other.gameObject.transform.Find("Shot_001_FX").gameObject.SetActive(false);
            this.Danos(other.gameObject.GetComponent<TiroSrc>().dono);
        }
        // A lethal flying boss hit goes through a temporary object named "VoadorFall", which Danos
        // maps to 100 damage by name. The object is destroyed 0.2 s later.
        if (other.gameObject.tag == "Mestre") {
            if (other.gameObject.GetComponent<VoadorSrc>()) {
                if (other.GetComponent<VoadorSrc>().letal) {
                    other.GetComponents<AudioSource>()[3].Play();
                    GameObject test = new GameObject();
                    test.name = "VoadorFall";
                    this.Danos(test);
                    Destroy(test, 0.2f);
                }
            }
        }
    }

    IEnumerator Hostage(GameObject obj) {
        // After 0.2 s the player snaps to the trigger's XZ, keeps its own height and copies the
        // trigger's rotation. Then both Animators enter the hostage poses.
        yield return new WaitForSeconds(0.2f);
        Vector3 pst = obj.transform.position;
        pst.y = this.transform.position.y;
        this.transform.position = pst;
        this.transform.rotation = obj.transform.rotation;
        this.anim.SetBool("Hostage", true);
        obj.transform.parent.GetComponent<Animator>().SetBool("Hostaged", true);
    }

    void Forca() {
        // Index 3 is the effort sound, played 0.15 s late and never overlapping itself.
        if (!this.GetComponents<AudioSource>()[3].isPlaying) {
            this.GetComponents<AudioSource>()[3].PlayDelayed(0.15f);
        }
    }

    void Tiro() {
        // Fires only if the attack is still in Fire or Back when the delayed call arrives.
        if (this.anim.GetBool("Fire") || this.anim.GetBool("Back")) {
            GameObject tr = null;
            // Spawn offsets depend on weapon, tipo and pose. Example: a tipo 2 pistol facing
            // forward spawns 0.49 up, 0.5 forward and 0.068 to the right. The projectile then
            // takes the player's rotation.
            if (this.arma == 5) {
                if (this.tipo == 1) {
                    this.StartCoroutine(this.Muzzle("Pistol", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.51f, 0f) + this.transform.forward * 0.525f + this.transform.right * 0.05f, this.tr_pistol.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.37f, 0f) + this.transform.forward * 0.5f + this.transform.right * 0.05f, this.tr_pistol.transform.rotation);
                    }
                }
                if (this.tipo == 2) {
                    this.StartCoroutine(this.Muzzle("Pistol", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.537f, 0f) + this.transform.forward * 0.525f + this.transform.right * 0.05f, this.tr_pistol.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.49f, 0f) + this.transform.forward * 0.5f + this.transform.right * 0.068f, this.tr_pistol.transform.rotation);
                    }
                }
                if (this.tipo == 3) {
                    this.StartCoroutine(this.Muzzle("Pistol", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.54f, 0f) + this.transform.forward * 0.5f + this.transform.right * 0.068f, this.tr_pistol.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_pistol, this.transform.position + new Vector3(0f, 0.4f, 0f) + this.transform.forward * 0.5f + this.transform.right * 0.068f, this.tr_pistol.transform.rotation);
                    }
                }
                // Each projectile faces the player's direction, whatever rotation its prefab has.
                tr.transform.rotation = this.transform.rotation;
            }
            if (this.arma == 6) {
                if (this.tipo == 1) {
                    this.StartCoroutine(this.Muzzle("Rifle", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.48f, 0f) + this.transform.forward * 0.6f + this.transform.right * 0.063f, this.tr_rifle.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.46f, 0f) + this.transform.forward * 0.45f + this.transform.right * 0.063f, this.tr_rifle.transform.rotation);
                    }
                }
                if (this.tipo == 2) {
                    this.StartCoroutine(this.Muzzle("Rifle", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.52f, 0f) + this.transform.forward * 0.6f + this.transform.right * 0.063f, this.tr_rifle.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.49f, 0f) + this.transform.forward * 0.45f + this.transform.right * 0.064f, this.tr_rifle.transform.rotation);
                    }
                }
                if (this.tipo == 3) {
                    this.StartCoroutine(this.Muzzle("Rifle", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.54f, 0f) + this.transform.forward * 0.45f + this.transform.right * 0.063f, this.tr_rifle.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_rifle, this.transform.position + new Vector3(0f, 0.48f, 0f) + this.transform.forward * 0.45f + this.transform.right * 0.063f, this.tr_rifle.transform.rotation);
                    }
                }
                tr.transform.rotation = this.transform.rotation;
            }
            if (this.arma == 7) {
                if (this.tipo == 1) {
                    this.StartCoroutine(this.Muzzle("Shotgun", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.52f, 0f) + this.transform.forward * 0.6f + this.transform.right * 0.032f, this.tr_doze.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.50f, 0f) + this.transform.forward * 0.6f + this.transform.right * 0.032f, this.tr_doze.transform.rotation);
                    }
                }
                if (this.tipo == 2) {
                    this.StartCoroutine(this.Muzzle("Shotgun", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.558f, 0f) + this.transform.forward * 0.600f + this.transform.right * 0.035f, this.tr_doze.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.54f, 0f) + this.transform.forward * 0.600f + this.transform.right * 0.035f, this.tr_doze.transform.rotation);
                    }
                }
                if (this.tipo == 3) {
                    this.StartCoroutine(this.Muzzle("Shotgun", 0f, 0.2f));
                    if (this.anim.GetBool("Back")) {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.55f, 0f) + this.transform.forward * 0.600f + this.transform.right * 0.038f, this.tr_doze.transform.rotation);
                    } else {
                        tr = Instantiate(this.tr_doze, this.transform.position + new Vector3(0f, 0.54f, 0f) + this.transform.forward * 0.600f + this.transform.right * 0.038f, this.tr_doze.transform.rotation);
                    }
                }
                tr.transform.rotation = this.transform.rotation;
            }
            // Setting dono is what lets OnTriggerEnter ignore this player's own shots.
            if (tr != null) {
                tr.GetComponent<TiroSrc>().dono = this.gameObject;
            }
            // Firing frees the press latch, so the next press can shoot once clq_acao clears.
            this.clq_lock = false;
        }
    }

    IEnumerator Muzzle(string arma, float inicio, float duracao) {
        // Shows one muzzle flash after inicio. After duracao it hides all three, whichever was
        // shown.
        yield return new WaitForSeconds(inicio);
        if (arma == "Pistol") {
            this.mz_pistol.SetActive(true);
        } else if (arma == "Rifle") {
            this.mz_rifle.SetActive(true);
        } else if (arma == "Shotgun") {
            this.mz_doze.SetActive(true);
        }
        // A name other than "Pistol", "Rifle" or "Shotgun" shows nothing but still hides all three
        // flashes.
        yield return new WaitForSeconds(duracao);
        this.mz_pistol.SetActive(false);
        this.mz_rifle.SetActive(false);
        this.mz_doze.SetActive(false);
    }

    IEnumerator Golpe(float inicio, float duracao) {
        // The hitbox is live from inicio to inicio + duracao. Example: Golpe(0.12, 0.4) is active
        // between 0.12 s and 0.52 s.
        yield return new WaitForSeconds(inicio);
        this.golpe.SetActive(true);
        yield return new WaitForSeconds(duracao);
        this.golpe.SetActive(false);



        // After the hitbox closes, the coroutine waits a further time set by tipo and weapon, for
        // example 0.4 s for arma 3 with any tipo.
        if (this.tipo == 1) {
            //MAO
            if (this.arma == 0) {
                yield return new WaitForSeconds(0.001f);
            }
            //FACA ou GARRAFA
            if (this.arma == 1) {
                yield return new WaitForSeconds(0.2f);
            }
            //Espada
            if (this.arma == 2) {
                yield return new WaitForSeconds(0.001f);
            }
            //GARFO
            if (this.arma == 3) {
                yield return new WaitForSeconds(0.4f);
            }
        }
        if (this.tipo == 2) {
            //MAO
            if (this.arma == 0) {
                yield return new WaitForSeconds(0.05f);
            }
            //FACA ou GARRAFA
            if (this.arma == 1) {
                yield return new WaitForSeconds(0.2f);
            }
            //Espada
            if (this.arma == 2) {
            }
            //GARFO
            if (this.arma == 3) {
                yield return new WaitForSeconds(0.4f);
            }
        }
        if (this.tipo == 3) {
            //MAO
            if (this.arma == 0) {
                yield return new WaitForSeconds(0.06f);
            }
            //FACA ou GARRAFA
            if (this.arma == 1) {
                yield return new WaitForSeconds(0.09f);
            }
            //Espada
            if (this.arma == 2) {
                yield return new WaitForSeconds(0.01f);
            }
            //GARFO
            if (this.arma == 3) {
                yield return new WaitForSeconds(0.4f);
            }
        }
    }

    IEnumerator Dinamite(float inicio, float duracao) {
        // After inicio, the dynamite is thrown from 0.75 up and 0.2 ahead, facing the player's
        // way.
        yield return new WaitForSeconds(inicio);
        GameObject jg = Instantiate(jg_dinamite,
            this.transform.position + new Vector3(0f, 0.75f, 0f) + this.transform.forward * 0.2f,
            this.transform.rotation);
        // dono identifies the thrower for the dynamite's own logic.
        jg.GetComponent<DinamiteSrc>().dono = this.gameObject;
        // A temporary weapon item set to code 0 "Hands" is fed to Arma, which resets arma, name,
        // uses, Animator weapon and latches the same way a pickup does, and is then destroyed.
        GameObject obj = Instantiate(this.armas, transform.position, this.transform.rotation);
        obj.GetComponent<ArmasSrc>().Arma(0, "Hands");
        yield return new WaitForSeconds(0.1f);
        this.arma = 0;
        this.ar_nome = "Hands";
        Arma(obj);
        GameObject.Destroy(obj);
        Armas();
        // The push comes from a point 1 below and 0.5 behind the stick with force 310 and radius
        // 5, sending it up and forward.
        jg.GetComponent<Rigidbody>().AddExplosionForce(310f, jg.transform.position + new Vector3(0f, -1f, 0f) + jg.transform.forward * -0.5f, 5f);
        yield return new WaitForSeconds(duracao);
        // The action latches clear only after duracao, so no new action starts while the throw
        // finishes.
        this.clq_lock = false;
        this.clq_acao = false;
    }

    void UnShake() {
        // Clears the Shake flag on the Animator.
        this.anim.SetBool("Shake", false);
    }

    void PassosOn() {
        // Index 0 is the footstep loop. It starts only if not already playing.
        if (!this.GetComponents<AudioSource>()[0].isPlaying) {
            this.GetComponents<AudioSource>()[0].Play();
        }
    }

    public void PassosOff() {
        // Stops the footstep loop. Morrer and Mover's stop branch call it.
        this.GetComponents<AudioSource>()[0].Stop();
    }

    public void Bateu(GameObject outro) {
        // Called when this player's strike or throw lands on outro. It maps ar_nome to the held
        // model for the drop and the sound, spends weapon uses, updates the enemy HUD bar and
        // shakes the camera.
        GameObject ar = null;
        if (this.ar_nome == "Knife") {
            ar = this.faca;
        }
        if (this.ar_nome == "Bottle") {
            ar = this.garrafa;
        }
        if (this.ar_nome == "Saber") {
            ar = this.espada;
        }
        if (this.ar_nome == "Axe") {
            ar = this.machado;
        }
        if (this.ar_nome == "Wood") {
            ar = this.pau;
        }
        if (this.ar_nome == "Shovel") {
            ar = this.pah;
        }
        if (this.ar_nome == "Fork") {
            ar = this.garfo;
        }
        if (this.ar_nome == "Pick") {
            ar = this.picareta;
        }
        if (this.ar_nome == "Pistol") {
            ar = this.pistol;
        }
        if (this.ar_nome == "Rifle") {
            ar = this.rifle_aim;
        }
        if (this.ar_nome == "Shotgun") {
            ar = this.sgun_aim;
        }

        // A landed hit while jumping plays the kick sound on a temporary object, destroyed after
        // 0.7 s.
        if (this.anim.GetBool("Jump")) {
            GameObject one = new GameObject();
            AudioSource asrc = one.AddComponent<AudioSource>();
            asrc.clip = this.snd_fl_kick;
            asrc.volume = 0.65f;
            asrc.outputAudioMixerGroup = this.GetComponents<AudioSource>()[0].outputAudioMixerGroup;
            asrc.Play();
            GameObject.Destroy(one, 0.7f);
        }

        // Only held weapons (arma above 0) have uses. Bare hands and "Foots" kicks play the punch
        // sound at index 9 instead.
        if (this.arma > 0) {
            // Example: usos 1 on foot becomes 0, so the weapon drops. On a boat or horse the count
            // is not lowered, and usos 6 stays 6.
            if (!this.game.em_boat && !this.game.em_horse) { this.usos = this.usos - 1; }
            // When uses run out and a held model exists, a grey copy is dropped on the ground,
            // lives for 3 s and plays the item's sound.
            if (this.usos <= 0) {
                if (ar != null) {
                    //DROP
                    GameObject drop = Instantiate(ar,
                    this.transform.position + (this.transform.forward * 0.1f),
                    this.armas.transform.Find("Models/" + this.ar_nome).transform.rotation);
                    drop.SetActive(true);
                    if (drop.transform.Find("muzzleFlash")) {
                        drop.transform.Find("muzzleFlash").transform.gameObject.SetActive(false);
                    }
                    // The drop's slot 1 gets game.cinza with the slot 0 texture, so the copy looks
                    // grey. The renderer needs at least two material slots.
                    Material[] ms = drop.GetComponent<Renderer>().materials;
                    ms[1] = this.game.cinza;
                    ms[1].mainTexture = ms[0].mainTexture;
                    drop.GetComponent<Renderer>().materials = ms;
                    // Parenting to the held model's parent, copying its local scale and detaching
                    // again gives the drop the same world size as the held model.
                    drop.transform.parent = ar.transform.parent;
                    drop.transform.localScale = ar.transform.localScale;
                    drop.transform.parent = null;
                    // The drop is set 0.05 above the terrain under the player, at the held model's
                    // X and Z.
                    drop.transform.position = new Vector3(ar.transform.position.x, Terrain.activeTerrain.SampleHeight(this.transform.position) + 0.05f, ar.transform.position.z);
                    Destroy(drop, 3f);
                //SOM SURGIMENTO
                GameObject obj = new GameObject();
                // This sound block is inside the ar != null check, so it uses the held model's own
                // AudioSource clip and mixer group.
                AudioSource asrc = obj.AddComponent<AudioSource>();
                asrc.clip = ar.GetComponent<AudioSource>().clip;
                asrc.volume = 0.4f;
                asrc.outputAudioMixerGroup = ar.GetComponent<AudioSource>().outputAudioMixerGroup;
                asrc.PlayDelayed(0.005f);
                GameObject.Destroy(obj, 0.7f);
                }

                // The enemy health bar updates only for targets tagged Inimigo.
                if (outro.tag == "Inimigo") {
                    this.StartCoroutine(this.game.hud.GetComponent<HudSrc>().InimigosBar(this.gameObject, outro));
                }

                // With uses gone, the player goes back to hands and the action latches clear at
                // once.
                this.arma = 0;
                this.ar_nome = "Hands";
                this.anim.SetInteger("Weapon", 0);
                this.anim.SetBool("Fire", false);
                Armas();
                this.clq_acao = false;
                this.clq_lock = false;
            } else {
                // Uses remain: only the item sound and the HUD bar.
                if (ar != null) {
                    //SOM SURGIMENTO
                    GameObject obj = new GameObject();
                    AudioSource asrc = obj.AddComponent<AudioSource>();
                    asrc.clip = ar.GetComponent<AudioSource>().clip;
                    asrc.volume = 0.4f;
                    asrc.outputAudioMixerGroup = ar.GetComponent<AudioSource>().outputAudioMixerGroup;
                    asrc.PlayDelayed(0.005f);
                    GameObject.Destroy(obj, 0.7f);

                    if (outro.tag == "Inimigo") {
                        this.StartCoroutine(this.game.hud.GetComponent<HudSrc>().InimigosBar(this.gameObject, outro));
                    }
                }
            }
        } else {
            this.GetComponents<AudioSource>()[9].Play();
            if (outro.tag == "Inimigo") {
                this.StartCoroutine(this.game.hud.GetComponent<HudSrc>().InimigosBar(this.gameObject, outro));
            }
        }
        // Every landed hit shakes the camera for 0.3.
        this.game.cam.GetComponent<CameraSrc>().Shake(0.3f);
    }

    public void Matou(GameObject enemy) {
        this.Invoke("FalaMatou", 1f);
        this.Pontos(300);
        // Each player has its own HUD kill-bar update.
        if (this.id == 1) {
            this.game.hud.GetComponent<HudSrc>().InimigosBar1F();
        }
        if (this.id == 2) {
            this.game.hud.GetComponent<HudSrc>().InimigosBar2F();

        }
    }

    /// <summary>
    /// Awards points and at most one continue per call. A continue is earned when points since the
    /// last award, minus this player's points stored for the previous level (P1_ or P2_), exceed
    /// div_conts. With 0 stored and div_conts 3000, reaching 3100 earns one, and the next needs
    /// more than 6100. At the cap, the count is pinned and no sound plays.
    /// </summary>
    public void Pontos(int pt) {
        // Points are added first, so this award counts toward the continue check.
        this.pontos = this.pontos + pt;
        // Example key: id 1, slot "1" and previous level "A" read "P1_1_A_POINTS". A missing key
        // reads as 0.
        if ((this.pontos - this.ls_pontos_ct - PlayerPrefs.GetInt((this.id == 2 ? "P2_" : "P1_") + this.game.slot + "_" + this.game.LevelPrev(this.game.level) + "_POINTS")) > this.game.div_conts) {
            this.ls_pontos_ct = this.pontos;
            this.continues += 1;
            if (this.continues > this.game.stt_continues) {
                this.continues = this.game.stt_continues;
            } else {
                this.GetComponents<AudioSource>()[8].PlayDelayed(0.6f);
            }
        }
    }

    void FalaMatou() {
        // Index 4 is the kill voice line. It is skipped if the player has died or the line is
        // already playing.
        if (this.health > 0 && !this.GetComponents<AudioSource>()[4].isPlaying) {
            this.GetComponents<AudioSource>()[4].Play();
        }
    }

    public void Arma(GameObject item) {
        // Weapon code, name and uses all come from the item's ArmasSrc. The Animator weapon
        // changes with them.
        this.arma = item.GetComponent<ArmasSrc>().arma;
        this.ar_nome = item.GetComponent<ArmasSrc>().nome;
        this.usos = item.GetComponent<ArmasSrc>().usos;

        this.anim.SetInteger("Weapon", this.arma);
        // Freeing both latches lets the first press after a pickup attack at once.
        this.clq_acao = false;
        this.clq_lock = false;
        Armas();

    }

    public void Armas() {
        // Mounted gun models are handled by Anm_Off and Acao instead, so this does nothing on a
        // horse.
        if (this.game.em_horse) { return; }
        // Every on-foot model is hidden first, so at most one is visible afterwards. The left-hand
        // mounted models are not touched here.
        this.faca.SetActive(false);
        this.garrafa.SetActive(false);
        this.espada.SetActive(false);
        this.garfo.SetActive(false);
        this.pah.SetActive(false);
        this.picareta.SetActive(false);
        this.pau.SetActive(false);
        this.machado.SetActive(false);
        this.dinamite.SetActive(false);
        this.pistol.SetActive(false);
        this.rifle.SetActive(false);
        this.rifle_aim.SetActive(false);
        this.sgun.SetActive(false);
        this.sgun_aim.SetActive(false);
        // Codes 1 and 3 are shared by several items and pick the model by ar_nome. An unknown name
        // leaves none visible.
        if (this.arma == 1) {
            if (this.ar_nome == "Knife") {
                this.faca.SetActive(true);
            }
            else if (this.ar_nome == "Bottle") {
                this.garrafa.SetActive(true);
            }
        }
        if (this.arma == 2) {
            this.espada.SetActive(true);
        }
        // The checks for code 3 are independent ifs, but each name matches at most one model.
        if (this.arma == 3) {
            if (this.ar_nome == "Fork") {
                this.garfo.SetActive(true);
            }
            if (this.ar_nome == "Shovel") {
                this.pah.SetActive(true);
            }
            if (this.ar_nome == "Pick") {
                this.picareta.SetActive(true);
            }
            if (this.ar_nome == "Wood") {
                this.pau.SetActive(true);
            }
            if (this.ar_nome == "Axe") {
                this.machado.SetActive(true);
            }
        }
        if (this.arma == 4) {
            this.dinamite.SetActive(true);
        }
        if (this.arma == 5) {
            this.pistol.SetActive(true);
        }
        // Rifle and shotgun show the aiming model while Fire is set and the lowered model
        // otherwise.
        if (this.arma == 6) {
            if (this.anim.GetBool("Fire")) {
                this.rifle_aim.SetActive(true);
                this.rifle.SetActive(false);
            } else {
                this.rifle.SetActive(true);
                this.rifle_aim.SetActive(false);
            }
        }
        if (this.arma == 7) {
            if (this.anim.GetBool("Fire")) {
                this.sgun_aim.SetActive(true);
                this.sgun.SetActive(false);
            } else {
                this.sgun.SetActive(true);
                this.sgun_aim.SetActive(false);
            }
        }
    }

}
