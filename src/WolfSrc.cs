/*
 * Drives a wolf enemy through string states run by the IA coroutine, while CheckAttack switches it
 * to "attack" whenever it comes within 0.5 units of target and FootSteps plays step sounds as it
 * runs. Two seconds after Start, EnableAI moves state from "none" to "intro"; intro trots forward
 * and passes to "hover", which chooses a player and runs to a spot beside them, and "attack"
 * closes in and strikes with one of two animations. A hit sets died, which ends all three loops,
 * and Die flees to the spawn point and removes the wolf. Six AudioSources are needed, read by
 * index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

public class WolfSrc : MonoBehaviour
{
    Animator				anim;
	UnityEngine.AI.NavMeshAgent		nav;
    /// <summary>
    /// Once true it stays true; coroutine loops exit on it and SetDestination, ChangeState and the
    /// strikes refuse to act.
    /// </summary>
    bool				died = false;
    /// <summary>
    /// Blocks ChangeState and skips the hover sound and both strikes, without halting a state in
    /// progress.
    /// </summary>
    public bool freeze = false;

	GameObject				target;
	Vector3					orig;
    /// <summary>
    /// Guards the attack case: set at its start and cleared at its end, and while set the case is
    /// skipped.
    /// </summary>
    bool					attacks = false;

	[System.NonSerialized]
    public string state = string.Empty;
	/// <summary>
	/// Updated only through ChangeState, so direct assignments such as IA's return to "hover" leave
	/// it behind; after the first attack it keeps "attack" and repeat requests skip the IA restart.
	/// </summary>
	string ls_state = string.Empty;

    void Start()
    {
		orig = transform.position;

        anim = GetComponent<Animator>();
		nav = GetComponent<UnityEngine.AI.NavMeshAgent>();

        ClearAnims();

        state = "none";
        ls_state = "none";
        
        StartCoroutine("CheckAttack");
        StartCoroutine("IA");
        // FootSteps is never stopped by name; it ends on its own once died is set.
        StartCoroutine(FootSteps());

		// State is "none" for these two seconds; IA has no case for it and just waits a frame each
		// loop.
		Invoke("EnableAI", 2);
    }

	public void EnableAI()
	{
		state = "intro";
	}

    private void ClearAnims()
    {
        anim.SetBool("Run", false);
        anim.SetBool("Eat", false);
        anim.SetBool("Hit", false);
        anim.SetBool("Attack1", false);
        anim.SetBool("Attack2", false);
    }

	/// <summary>
	/// Index roles: 0 intro, 1 hover, 2 and 4 death, 3 strike, 5 footsteps.
	/// </summary>
	public void ClearAudios()
	{
		GetComponents<AudioSource>()[0].Stop();
		GetComponents<AudioSource>()[1].Stop();
		GetComponents<AudioSource>()[2].Stop();
		GetComponents<AudioSource>()[3].Stop();
		GetComponents<AudioSource>()[4].Stop();
		GetComponents<AudioSource>()[5].Stop();
	}

	/// <summary>
	/// Waits 0.2 s before the first check and 0.35 s after any step has played, since ftime is
	/// never set back; a step plays only while the agent moves with Run set.
	/// </summary>
	IEnumerator FootSteps()
	{
		float ftime = 0.2f;

		while (!died)
		{
			if (nav.velocity.magnitude > 0 && anim.GetBool("Run"))
			{
				GetComponents<AudioSource>()[5].Play();
				ftime = 0.35f;
			}

			yield return new WaitForSeconds(ftime);
		}
	}

    private void AnimBool(string animation, bool value)
    {
        anim.SetBool(animation, value);
    }

    private void AnimFloat(string animation, float value)
    {
        anim.SetFloat(animation, value);
    }

    /// <summary>
    /// Chooses target among "Player"-tagged objects and faces it. A lone player counts only with
    /// health above zero, otherwise target ends null; of several, a null last picks index 0 or 1 at
    /// random (1 for draws 501 to 999 of 0 to 999) regardless of health, while a given last yields
    /// the final living other player found. No players means an early return that leaves target
    /// unchanged.
    /// </summary>
    void Targets(GameObject last)
    {
        GameObject get = null;

        if (!died)
        {
            GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
            if (players.Length == 0) return;

            if (players.Length == 1)
            {
                if (players[0].GetComponent<PlayerSrc>().health > 0)
                {
                    get = players[0];
					target = get;
					Look();
                }
            }
            else
            {
                if (last == null)
                {
                    int i = 0;
                    if (Random.Range(0, 1000) > 500)
                    {
                        i = 1;
                    }
                    last = players[i];
                    get = players[i];
					target = get;
					Look();
                }
                else
                {
                    foreach (GameObject go in players)
                    {
                        if (go != last && go.GetComponent<PlayerSrc>().health > 0)
                        {
                            get = go;
							target = get;
							Look();
                        }
                    }
                }
            }            
        }

        target = get;
    }

    /// <summary>
    /// Commits only to a complete path, turning toward position and returning true; partial or
    /// invalid paths and a dead wolf give false, which hover uses to retry.
    /// </summary>
    bool SetDestination(Vector3 position)
    {
        bool res = false;

		if (!died) {
			UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath ();
			nav.CalculatePath (position, path);


			if (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete) {
				Quaternion q = Quaternion.LookRotation (position - transform.position);
				q.x = 0;
				q.z = 0;
				transform.rotation = q;

				nav.SetDestination (position);
				res = true;
			}
		}

        return res; 
    }

    void Look()
    {
		Quaternion q = Quaternion.LookRotation(target.transform.position - transform.position);
		q.x = 0;
		q.z = 0;
		transform.rotation = q;
    }

    /// <summary>
    /// Switching to a state not equal to ls_state stops and restarts IA, abandoning whatever case
    /// was midway; repeating it just writes state. Requests while dead or frozen, and empty ones,
    /// are dropped.
    /// </summary>
    void ChangeState(string nstate)
    {
        if (!died && !freeze)
        {
            if (nstate != string.Empty)
            {
                if (ls_state != nstate)
                {
                    StopCoroutine("IA");
                    state = nstate;
                    StartCoroutine("IA");
                }
                else
                {
                    state = nstate;
                }

                ls_state = state;
            }
        }
    }

    /// <summary>
    /// Runs about once a frame. Reaching 0.5 units of target stops the agent on the spot and clears
    /// flags, unless already attacking, then requests "attack".
    /// </summary>
    IEnumerator CheckAttack()
    {
        while (!died)
        {
            if (target != null)
            {
                if ((transform.position - target.transform.position).magnitude <= 0.5f)
                {
                    if (state != "attack")
                    {
                        nav.SetDestination(transform.position);
                        ClearAnims();
                    }

                    ChangeState("attack");
                }
            }
            
           yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    IEnumerator IA()
    {
        while (!died)
        {
            switch (state)
            {

                // Plays sound 0, waits a second, runs 1.5 units forward re-aiming each frame until
                // velocity reaches zero, then rests a second and switches to hover.
                case "intro":
                    {
                        Vector3 pos = transform.position + transform.forward * 1.5f;
						GetComponents<AudioSource>()[0].Play();
						yield return new WaitForSeconds(1);

                        SetDestination(pos);

                        AnimBool("Run", true);
                        yield return new WaitForSeconds(0.15f);

                        while (nav.velocity.magnitude > 0)
                        {
                            Quaternion q = Quaternion.LookRotation(nav.destination - transform.position);
							// Slerp clamps its factor at 1, so 10 turns straight to the look
							// rotation.
							q = Quaternion.Slerp(transform.rotation, q, 10f);
							q.x = 0;
							q.z = 0;
							transform.rotation = q;
							yield return new WaitForSeconds(Time.deltaTime);
                        }

                        ClearAnims();

                        yield return new WaitForSeconds(1);

                        state = "hover";
                        break;
                    }
                case "attack":
                    {
                        if (!died && !attacks)
                        {
                            attacks = true;
                            // No live target: re-target, wait a second and leave state at "attack"
                            // so the next loop retries.
                            if (target == null || !target.activeSelf)
                            {
                                Targets(null);
                                yield return new WaitForSeconds(1);
                            }
                            else
                            {
                                Vector3 pos = target.transform.position;
                                SetDestination(pos);

                                ClearAnims();
                                AnimBool("Run", true);
                                yield return new WaitForSeconds(0.05f);

                                // Keeps facing the target while the agent still moves faster than
                                // 0.1, then rests half a second.
                                while ((nav.velocity.magnitude > 0.1f) && !died)
                                {
                                    Look();
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }

                                ClearAnims();
                                yield return new WaitForSeconds(0.5f);

                                // The strike needs the target within 0.5 units and neither attack
                                // flag set; Random.Range(0, 1000) below 500 (500 of 1000 draws)
                                // picks Attack1, otherwise Attack2, both with the same Danos call
                                // and sound 3 delayed 0.2 s.
                                if ((target.transform.position - transform.position).magnitude < 0.5f && !anim.GetBool("Attack1") && !anim.GetBool("Attack2"))
                                {
                                    int i = Random.Range(0, 1000);

                                    if (i < 500)
                                    {
                                        if (!died && !freeze)
                                        {
                                            AnimBool("Attack1", true);
											GetComponents<AudioSource>()[3].PlayDelayed(0.2f);
                                            target.GetComponent<PlayerSrc>().Danos(gameObject);
                                        }
                                    }
                                    else
                                    {
                                        if (!died && !freeze)
                                        {
                                            AnimBool("Attack2", true);
											GetComponents<AudioSource>()[3].PlayDelayed(0.2f);
											target.GetComponent<PlayerSrc>().Danos(gameObject);
                                        }
                                    }
                                }


                                yield return new WaitForSeconds(0.9f);

                                if (!died) ClearAnims();
                                yield return new WaitForSeconds(1);

                                // One strike cycle lasts 0.05 + 0.5 + 0.9 + 1 = 2.45 s after the
                                // chase.
                                state = "hover";
                            }
                            attacks = false;
                        }

                        break;
                    }
				
                case "hover":
                    {
						if (!GetComponents<AudioSource>()[1].isPlaying && !freeze)
						{
							GetComponents<AudioSource>()[1].PlayDelayed(0.1f);
						}

                        ClearAnims();
                        // The target is re-picked on every hover pass, so with two players the
                        // chase may switch between them.
                        Targets(null);
                        if (target != null)
                        {
                            if (!died)
                            {
                                bool res = false;
                                while (!res && !died)
                                {
                                    // Each offset is -1 or 0 because integer Random.Range excludes
                                    // the top, placing the spot on the target, one unit behind,
                                    // one to its left, or both.
                                    Vector3 pos = target.transform.position + target.transform.forward * Random.Range(-1, 1) + target.transform.right * Random.Range(-1, 1);
                                    res = SetDestination(pos);

                                    if (!res)
                                    {
                                        yield return new WaitForSeconds(1);
                                    }
                                }


                                // Skips the run if CheckAttack changed the state during the path
                                // retries.
                                if (state == "hover")
                                {
                                    AnimBool("Run", true);
                                    yield return new WaitForSeconds(0.15f);

                                    while (nav.velocity.magnitude > 0 && !died)
                                    {
										Quaternion q = Quaternion.LookRotation (nav.destination - transform.position);
										q.x = 0;
										q.z = 0;
										transform.rotation = q;
										yield return new WaitForSeconds(Time.deltaTime);

                                        // Checked after each frame's wait, so an attack request
                                        // ends the chase on the next frame.
                                        if (state != "hover")
                                        {
                                            break;
                                        }
                                    }

                                    if (state == "hover")
                                    {
                                        ClearAnims();
                                        AnimBool("Run", false);
                                        Look();
                                    }
                                }
                            }
 
                            // Random.Range(1, 2) on integers is always 1, giving a one-second
                            // pause.
                            yield return new WaitForSeconds(Random.Range(1, 2));
                        }


                        break;
                    }
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Only the first call acts, because it sets state to "runaway" at once. It stops IA and
    /// CheckAttack, silences every source, plays the death sounds, sets the Hit flag for 0.1 s,
    /// flees to orig and destroys the wolf half a second after the agent stops.
    /// </summary>
    IEnumerator Die()
    {
        if (state!="runaway")
        {
            state = "runaway";

            StopCoroutine("IA");
            StopCoroutine("CheckAttack");

            ClearAnims();
			ClearAudios();
			GetComponents<AudioSource>()[2].Play();
			if (!GetComponents<AudioSource>()[4].isPlaying) {
				GetComponents<AudioSource>()[4].PlayDelayed(0.3f);
			}
            anim.SetBool("Hit", true);
            yield return new WaitForSeconds(0.1f);
            ClearAnims();
            nav.SetDestination(orig);

			anim.SetBool ("Run", true);
			yield return new WaitForSeconds(0.15f);

			while (nav.velocity.magnitude > 0) {
				Quaternion q = Quaternion.LookRotation (nav.destination - transform.position);
				q = Quaternion.Slerp (transform.rotation, q, 10f);
				q.x = 0;
				q.z = 0;
				transform.rotation = q;
				yield return new WaitForSeconds (Time.deltaTime);
			}


            Destroy(gameObject, 0.5f);
        }
    }

    /// <summary>
    /// A "Tiro" counts only when its TiroSrc.dono is not this wolf; its "Shot_001_FX" child is
    /// hidden and its collider disabled so it stops triggering. A "Golpe" contact counts too, and
    /// the died test makes any later contact ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Tiro" && !died && other.gameObject.GetComponent<TiroSrc>().dono != gameObject)
        {
            other.gameObject.transform.Find("Shot_001_FX").gameObject.SetActive(false);
			other.gameObject.GetComponent<Collider> ().enabled = false;
            died = true;
            Hit();
        }

        if (other.gameObject.tag == "Golpe"&& !died)
        {
            died = true;
            Hit();
        }
    }

    public void Hit()
    {
        died = true;
        StartCoroutine(Die());
    }

    public GameObject GetModel()
    {
        return gameObject;
    }
}
