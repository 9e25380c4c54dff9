/*
 * Runs a buffalo along a fixed direction after a delay and reports contact to the player's
 * PlayerSrc.Danos. Start picks a speed from 2.5 to 3.2 and a random point in the run loop, then
 * schedules Enable after wait seconds. Enable unfreezes it and plays the first AudioSource, then
 * the second a second later through Moo. Update moves it each frame and destroys it a second after
 * it passes 9 units from its start.
 */
using UnityEngine;

public class BuffaloSrc : MonoBehaviour
{
	public float			wait;
	public Vector3			direction;

	private Vector3			orig;
	private Animation		anim;
	public bool				freeze = true;

	private float			spd = 3;
	public string			state = "none";

	private void Start()
	{
		spd = Random.Range(2.5f, 3.2f);
		anim = GetComponent<Animation>();

		anim["wolf_run"].time = Random.Range(0f, 20f);
		anim["wolf_run"].speed = 1.1f;
		anim.Play();

		orig = transform.position;

		Invoke("Enable", wait);
	}

	private void Enable()
	{
		freeze = false;
		GetComponents<AudioSource>()[0].Play();
		state = "running";

		Invoke("Moo", 1);
	}

	private void Update()
	{
		if (!freeze)
		{
			if (!anim.isPlaying) anim.Play();

			transform.position += direction*spd*Time.deltaTime;

			if ((transform.position - orig).magnitude > 9)
			{
				Destroy(gameObject, 1);
			}
		}
		else
		{
			anim.Stop();
		}
	}

	private void Moo()
	{
		GetComponents<AudioSource>()[1].Play();
	}
	private void OnTriggerEnter(Collider other)																											//AO COLISIDOR ENCOSTAR EM OUTRO
	{
		if (other.gameObject.tag == "Player")																											//SE ENCOSTAR NO PLAYER
		{
			GetComponent<Collider>().enabled = false;
			other.gameObject.GetComponent<PlayerSrc>().Danos(gameObject);
		}
	}
}
