/*
 * Makes a chicken wander near where it spawned. The IA coroutine keeps picking a point within dist
 * of the start on x and z, and Update walks toward it at one unit per second with the run
 * animation until within 0.15 units, then idles. Barulho plays one of two clips at random, only
 * while its renderer is visible, and reschedules itself 3 to 8 seconds later.
 */
using UnityEngine;
using System.Collections;

public class GalinhaSrc : MonoBehaviour
{
	Vector3			orig;
	Vector3			pts;

	public float	dist;

	Animation		anim;
	Renderer		render;

	enum TAcoes
	{
		CISCAR,
		FUGIR
	};

	TAcoes			acoes;

	void Start()
	{
		anim = GetComponent<Animation>() ;
		render = transform.Find("chicken").transform.gameObject.GetComponent<Renderer>();

		orig = transform.position;
		pts = orig;

		Invoke("Barulho", 2);

		acoes = TAcoes.CISCAR;

		StartCoroutine(IA());
	}

	void Update()
	{
		if ((transform.position - pts).magnitude > 0.15f)
		{
			Quaternion q = Quaternion.LookRotation(pts - transform.position);
			q.x = 0;
			q.z = 0;
			transform.rotation = q;

			transform.position += transform.forward * 1 * Time.deltaTime;

			anim.CrossFade("Chicken_run");
		}
		else
		{
			anim.CrossFade("Chicken_idle");
		}
	}

	void Barulho()
	{
		int i = 0;
		if (Random.Range(0, 1000) > 500)
		{
			i = 1;
		}

		if (render.isVisible) GetComponents<AudioSource>()[i].Play();
		Invoke("Barulho", Random.Range(3, 9));
	}

	IEnumerator IA()
	{
		while (gameObject.activeSelf)
		{
			pts = new Vector3(orig.x+Random.Range(-dist, dist), orig.y, orig.z + Random.Range(-dist, dist));

			yield return new WaitForSeconds(0.2f);
			// Integer Random.Range excludes its maximum, so together with the 0.2 s wait a new
			// point comes every 1.2 to 5.2 seconds.
			yield return new WaitForSeconds(Random.Range(1, 6));
		}
	}
}
