/*
 * Drives a thrown dynamite stick: it spins until its trigger touches something, while a coroutine
 * started in Start waits 1.5 seconds and then, unless the game reports completion, spawns an
 * explosion, damages players and living enemies within 0.8 units, and destroys itself. Temporary
 * retagging keeps an object with several colliders from being hit twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class DinamiteSrc : MonoBehaviour
{
	public GameObject explosao;
	public GameObject dinamite;
	public GameObject dono;

	private bool rodar;

	private void Start()
	{
		// The stick spins from the throw until it touches something.
		rodar = true;
		StartCoroutine(Explodir());
	}

	private void Update()
	{
		if (rodar) transform.Rotate(new Vector3(100f * Time.deltaTime, 0, 0));
	}

	System.Collections.IEnumerator Explodir()
	{
		yield return new WaitForSeconds(1.5f);

		bool ok = true;
		// When the level is already complete nothing explodes; only the stick's sound is stopped,
		// and this object is left in the scene.
		if (GameObject.Find("Game").GetComponent<GameSrc>().complete) ok = false;

		if (ok)
		{
			GameObject exp = (GameObject)Instantiate(explosao, transform.position + new Vector3(0, 0.3f, 0), transform.rotation);
			Destroy(exp, 2);
			// The stick stays visible for one second after the explosion spawns, and the explosion
			// is removed one second after the stick hides.
			yield return new WaitForSeconds(1);

			dinamite.SetActive(false);
			exp.transform.Find("light").gameObject.GetComponent<Light>().enabled = true;
			GetComponent<AudioSource>().Play();

			GameObject.Find("Game").GetComponent<GameSrc>().cam.GetComponent<CameraSrc>().Shake(0.3f);

			List<GameObject> objs = new List<GameObject>();

			Collider[] cols = Physics.OverlapSphere(transform.position, 0.8f);
			foreach (Collider a in cols)
			{
				if (a.gameObject.tag == "Player")
				{
					// Retagging before damage makes any further collider of the same object in
					// this sweep fail the tag check, so each object is damaged once.
					a.gameObject.tag = "Untagged";
					objs.Add(a.gameObject);
					a.gameObject.GetComponent<PlayerSrc>().Danos(gameObject);
				}

				// Dead enemies are skipped so they take no further damage and no bar update. The bar,
				// which reads the tag, is shown before the retag.
				if (a.gameObject.tag == "Inimigo" && a.gameObject.GetComponent<InimigoSrc>().state != InimigoSrc.TState.DIE)
				{
					objs.Add(a.gameObject);
					a.gameObject.GetComponent<InimigoSrc>().Danos(gameObject, string.Empty);

					// Queued once per enemy hit, so three enemies caught in one blast cause three
					// calls a second later.
					Invoke("CT_Ordas", 1);

					StartCoroutine(GameObject.Find("Game").GetComponent<GameSrc>().hud.GetComponent<HudSrc>().InimigosBar(dono, a.gameObject));
					a.gameObject.tag = "Untagged";
				}
			}
			// Tags are restored from the object name, so only names containing Player or Inimigo
			// get their tag back.
			foreach (GameObject g in objs)
			{
				if (g.name.Contains("Player")) g.tag = "Player";
				if (g.name.Contains("Inimigo")) g.tag = "Inimigo";
			}

			yield return new WaitForSeconds(2);

			Destroy(gameObject);
		}
		else dinamite.GetComponent<AudioSource>().Stop();
	}

	private void CT_Ordas()
	{
		GameObject.Find("Game").GetComponent<GameSrc>().Ordas();
	}

	private void OnTriggerEnter(Collider other)
	{
		rodar = false;
	}
}
