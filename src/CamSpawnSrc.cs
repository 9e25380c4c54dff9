/*
 * Keeps the objects in inimigos hidden until the camera reaches this trigger, then brings them in
 * by waves. Awake hides each entry's object and extra1 and extra2, except an InimigoSrc with
 * fixrnd, which stays visible and is tagged "_W". When "CbCam" stays in the trigger, the collider
 * turns off and the camera's HabSpawns runs. Unless disabled is set, Spawns then starts one
 * SpawnMe per entry plus ExtraFunc. SpawnMe shows its object at once, but enables its AI only
 * after game.ordas reaches the entry's orda and a further tempo seconds pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CamSpawnSrc : MonoBehaviour 
{
	public List<SpawnSrc> inimigos;
	GameSrc game;
	public GameObject extra1, extra2;
    public bool disabled;

    void Awake () 
	{
		foreach (SpawnSrc inm in inimigos)
		{
			if (inm.inimigo.GetComponent<InimigoSrc>())
            {
                if (!inm.inimigo.GetComponent<InimigoSrc > ().fixrnd)
                {
                    inm.inimigo.SetActive(false);
                }
                else
                {
                    // SpawnMe swaps the "_W" suffix for "_O" when the object is spawned.
                    inm.inimigo.name = inm.inimigo.name + "_W";
                    inm.inimigo.SetActive(true);
                }

            }
			else
				inm.inimigo.SetActive (false);
		}

        if (extra1 != null)
            extra1.SetActive(false);
        if (extra2 != null)
            extra2.SetActive(false);
    }

    void Start()
    {
        game = GameObject.Find("Game").GetComponent<GameSrc>();
        // Start runs after every Awake, so for level "E" at CamSpawn3 the extras that Awake hid
        // are shown again at once.
        if (game.level == "E" && name == "CamSpawn3")
        {
            extra1.SetActive(true);
            extra2.SetActive(true);
        }
    }

    public void Spawns()
	{
		foreach (SpawnSrc spw in inimigos)
		{
			StartCoroutine(SpawnMe(spw.inimigo, spw.tempo, spw.orda));
		}

		StartCoroutine (ExtraFunc ());
    }

	IEnumerator ExtraFunc()
	{
		// The effects are picked by game.level and this object's name; for example, level "B" with
		// CamSpawn7 starts ExtraSpawn7_B. The whole body runs on the first step, and the final
		// yield only ends the coroutine a frame later.
		if(game.level == "A")
		{
			if(name == "CamSpawn6")
			{
				game.cam.GetComponent<CameraSrc>().Shake(9);
			}
			if(name == "CamSpawn7")
			{
				StartCoroutine(ExtraSpawn7_A ());
			}
			if(name == "CamSpawn13")
			{
				extra1.SetActive(true);
			}
		}
		if(game.level == "B")
		{
			if(name == "CamSpawn6")
			{
				StartCoroutine(ExtraSpawn6_B ());
			}
			if(name == "CamSpawn7")
			{
				StartCoroutine(ExtraSpawn7_B ());
			}
		}
		if(game.level == "E")
		{
			if(name == "CamSpawn3")
			{
				extra1.transform.Find("Ovelha").GetComponent<OvelhaSrc>().Activate();
			}

			if(name == "CamSpawn3")
			{
				extra2.transform.Find("Ovelha").GetComponent<OvelhaSrc>().Activate();
			}
		}
        if (game.level == "F")
        {
            if (name == "CamSpawn6_5")
            {
                StartCoroutine(ExtraSpawn65_E());
            }
        }
        if (game.level == "H")
        {
            if (name == "CamSpawn5")
            {
                StartCoroutine(ExtraSpawn5_F());
            }
        }

        // Any extras that exist are shown for every level, after the level-specific steps.
        if (extra1 != null)
			extra1.SetActive(true);
		if (extra2 != null)
			extra2.SetActive(true);

        yield return null;
	}

	/// <summary>
	/// Shifts the camera offset by 1.15 on x for one second, then sets it back to zero; the last
	/// short wait only delays the coroutine's end.
	/// </summary>
	IEnumerator ExtraSpawn7_A()
	{
		game.cam.GetComponent<CameraSrc> ().offset = new Vector3 (1.15f, 0, 0);
		yield return new WaitForSeconds (1);
		game.cam.GetComponent<CameraSrc> ().offset = Vector3.zero;
		yield return new WaitForSeconds (0.001f);
	}
	IEnumerator ExtraSpawn6_B()
	{
		game.cam.GetComponent<CameraSrc> ().offset = new Vector3 (1.15f, 0, 0);
		yield return new WaitForSeconds (1);
		game.cam.GetComponent<CameraSrc> ().offset = Vector3.zero;
		yield return new WaitForSeconds (0.001f);
	}
	IEnumerator ExtraSpawn7_B()
	{
		game.cam.GetComponent<CameraSrc> ().offset = new Vector3 (1.15f, 0, 0);
		yield return new WaitForSeconds (1);
		game.cam.GetComponent<CameraSrc> ().offset = Vector3.zero;
		yield return new WaitForSeconds (0.001f);
	}
	/// <summary>
	/// Started for level "F" at CamSpawn6_5.
	/// </summary>
	IEnumerator ExtraSpawn65_E()
	{
		game.cam.GetComponent<CameraSrc>().offset = new Vector3(1.15f, 0, 0);
		yield return new WaitForSeconds(1);
		game.cam.GetComponent<CameraSrc>().offset = Vector3.zero;
		yield return new WaitForSeconds(0.001f);
	}
    /// <summary>
    /// Started for level "H" at CamSpawn5.
    /// </summary>
    IEnumerator ExtraSpawn5_F()
    {
        game.cam.GetComponent<CameraSrc>().offset = new Vector3(1.15f, 0, 0);
        yield return new WaitForSeconds(1);
        game.cam.GetComponent<CameraSrc>().offset = Vector3.zero;
        yield return new WaitForSeconds(0.001f);
    }


    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "CbCam")
        {
			GetComponent<Collider>().enabled = false;
			game.cam.GetComponent<CameraSrc> ().HabSpawns ();

            // With disabled set, the collider is still switched off and HabSpawns is still called;
            // only the spawning is skipped.
            if (!disabled)
                Spawns();
        }
    }

    IEnumerator SpawnMe(GameObject inimigo, float tempo, int orda)
	{
		if(inimigo != null)
		{
			inimigo.SetActive (true);
			if (inimigo.name.Contains("_W"))
			{
				inimigo.name = inimigo.name.Replace("_W", "_O");
			}

			if (inimigo.GetComponent<InimigoSrc>())
			{
				inimigo.GetComponent<InimigoSrc> ().spawn = gameObject;
				inimigo.GetComponent<InimigoSrc> ().orda = orda;
			}
		}

		// WaitUntil checks every frame, so with orda 2 the enemy idles until game.ordas becomes 2,
		// and an orda that game.ordas never equals keeps it waiting.
		yield return new WaitUntil(() =>orda == game.ordas);

		yield return new WaitForSeconds (tempo);

		// The check is repeated because the enemy may be destroyed during the waits, and Unity's
		// == treats a destroyed object as null.
		if (inimigo != null)
		{
			// Each script is tested separately, so an object carrying several of them gets
			// EnableAI on each one.
			if (inimigo.GetComponent<InimigoSrc>())
				inimigo.GetComponent<InimigoSrc> ().EnableAI (null);
			if (inimigo.GetComponent<CavaleiroSrc>())
				inimigo.GetComponent<CavaleiroSrc> ().EnableAI (null);
			if (inimigo.GetComponent<VoadorSrc>())
				inimigo.GetComponent<VoadorSrc> ().EnableAI (null);
			if (inimigo.GetComponent<ProtegidoSrc>())
				inimigo.GetComponent<ProtegidoSrc> ().EnableAI (null);
			if (inimigo.GetComponent<MachadoSrc>())
				inimigo.GetComponent<MachadoSrc> ().EnableAI (null);
			if (inimigo.GetComponent<FaquistaSrc>())
				inimigo.GetComponent<FaquistaSrc> ().EnableAI (null);
			if (inimigo.GetComponent<DomadorSrc>())
				inimigo.GetComponent<DomadorSrc> ().EnableAI (null);
			if (inimigo.GetComponent<GiradorSrc>())
				inimigo.GetComponent<GiradorSrc> ().EnableAI (null);
			if (inimigo.GetComponent<SumidorSrc>())
				inimigo.GetComponent<SumidorSrc> ().EnableAI (null);
        }
        yield return new WaitForSeconds (0.1f);
	}
}
