/*
 * Runs a timed detonator sequence for the player passed to Execute. The player is locked, turned
 * to face detonador and shown cranking. The fuse then burns and moves for 4 s. The blast shows and
 * sounds, damages players and enemies within 4 units, and swaps paredeA for paredeB. Update moves
 * the fuse only while mv_pavio is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ForteA_Src : MonoBehaviour
{
    public GameObject detonador;
    public GameObject pavio;
    public GameObject faiscas;
    public GameObject explosoes;
    public GameObject luzes;
    public GameObject paredeA;
    public GameObject paredeB;
    public GameObject dono;

    public GameObject sndpavio;
    public GameObject sndcrank;
    public List<GameObject> audios;

    public GameObject mark;
    public GameObject mark2;

    private GameObject m_player;
    private bool mv_pavio;

    // Use this for initialization
    void Start()
    {

        mark.SetActive(false);
        explosoes.SetActive(false);
        faiscas.SetActive(false);

    }

    public void Execute(GameObject plr)
    {
        m_player = plr;
        StartCoroutine(Explodir());
    }

    // Update is called once per frame
    void Update()
    {

        if (mv_pavio)
        {
            // The fuse slides along its own up axis at 0.2 units per second.
            pavio.transform.position += pavio.transform.up * 0.2f * Time.deltaTime;
        }

    }

    IEnumerator Explodir()
    {

        mark2.SetActive(false);

        PlayerSrc plr = m_player.GetComponent<PlayerSrc>();
        Animator anim = m_player.GetComponent<Animator>();

        plr.locked = true;
        anim.SetBool("Forward", false);
        anim.SetBool("Fire", false);

        // The x and z quaternion components are zeroed next, so the player turns only about the
        // vertical axis instead of tilting toward the detonator.
        Quaternion rot = Quaternion.LookRotation(detonador.transform.position - m_player.transform.position);

        rot.x = 0;
        rot.z = 0;

        m_player.transform.rotation = rot;

        sndcrank.GetComponent<AudioSource>().PlayDelayed(0.4f);
        anim.SetBool("Crank", true);

        // Timeline from Execute in scaled seconds: detonator at 0.28, crank ends at 0.6, unlock at
        // 0.8, blast at 4.8, lights at 5.2 and damage at 5.4; with timeScale 1.1 the damage lands
        // about 4.9 real seconds in.
        yield return new WaitForSeconds(0.28f);

        detonador.GetComponent<Animator>().SetBool("On", true);

        yield return new WaitForSeconds(0.32f);

        anim.SetBool("Crank", false);

        yield return new WaitForSeconds(0.2f);

        plr.locked = false;

        faiscas.SetActive(true);
        mark.SetActive(true);
        mv_pavio = true;

        sndpavio.GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(4f);

        explosoes.SetActive(true);
        Destroy(explosoes, 1.35f);

        yield return new WaitForSeconds(0.4f);

        luzes.SetActive(true);
        mv_pavio = false;

        pavio.SetActive(false);

        sndpavio.GetComponent<AudioSource>().Stop();

        foreach (GameObject snd in audios)
        {
            snd.GetComponent<AudioSource>().PlayDelayed(Random.Range(0.001f, 0.3f));
        }

        GameObject.Find("Game").GetComponent<GameSrc>().cam.GetComponent<CameraSrc>().Shake(0.8f);

        yield return new WaitForSeconds(0.2f);

        // Owner and tag are set just before the overlap, so the object handed to each Danos call
        // already carries them.
        dono = m_player;
        tag = "Explosive";
        Collider[] cols = Physics.OverlapSphere(transform.position, 4);

        foreach (Collider col in cols)
        {
            // A crouching player is spared, and enemies already DIZZY are skipped.
            if (col.gameObject.tag == "Player" && !col.GetComponent<Animator>().GetBool("Crouch"))
            {
                col.GetComponent<PlayerSrc>().Danos(this.gameObject);
            }
            if (col.gameObject.tag == "Inimigo" && col.gameObject.GetComponent<InimigoSrc>().state != InimigoSrc.TState.DIZZY)
            {
                col.gameObject.GetComponent<InimigoSrc>().Danos(this.gameObject, string.Empty);
            }
        }

        paredeA.SetActive(false);
        paredeB.SetActive(true);
        GetComponent<AudioSource>().Play();

        // This plays the fourth AudioSource on the Game object.
        GameObject.Find("Game").GetComponent<GameSrc>().GetComponents<AudioSource>()[3].PlayDelayed(0.35f);

        yield return null;

    }

}
