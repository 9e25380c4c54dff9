/*
 * Moves a bat in a straight line after a delay and reports contact to the player's
 * PlayerSrc.Danos. Start picks a speed from 1.8 to 3.1 and a random animation phase, then
 * schedules Enable after wait seconds; until Enable runs, freeze keeps it still. FixedUpdate then
 * moves it along direction and destroys it a second after it gets more than 5 units from its
 * start.
 */
using UnityEngine;

public class BatSrc : MonoBehaviour
{
	public float			wait;
	public Vector3			direction;

	private Vector3			orig;
	private Animation		anim;
	public bool				freeze = true;

	private float			spd = 2.5f;
	public string			state = "none";

	private void Start()
	{
		spd = Random.Range(1.8f, 3.1f);
		anim = GetComponent<Animation>();

		anim["Bat_flying"].time = Random.Range(0f, 20f);
		anim.Play();

		orig = transform.position;
		
		Invoke("Enable", wait);
	}

	private void Enable()
	{
		freeze = false;
		GetComponent<AudioSource>().Play();
		state = "flying";
	}

	private void FixedUpdate()
	{
		if (!freeze)
		{
			if (!anim.isPlaying) anim.Play();

			transform.position += direction*spd*Time.deltaTime;

			if ((transform.position - orig).magnitude > 5)
			{
				Destroy(gameObject, 1);
			}
		}
		else
		{
			anim.Stop();
		}
	}

	private void OnTriggerEnter(Collider other)																											//AO COLISIDOR ENCOSTAR EM OUTRO
	{

		//COLLISION HIT PARSE
		if (other.gameObject.tag == "Player")																											//SE ENCOSTAR NO PLAYER
		{
			// Turning its own collider off first stops this bat from reporting the player a second
			// time.
			GetComponent<Collider>().enabled = false;
			other.gameObject.GetComponent<PlayerSrc>().Danos(gameObject);
		}
	}
}
