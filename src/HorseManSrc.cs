/*
 * Moves a rider forward each frame with a CharacterController; once morto is set it mutes, hides
 * three leg objects and drifts on slower, kept on terrain height.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HorseManSrc : MonoBehaviour
{
	public bool morto;
	public GameObject pernas_p1,pernas_p2,pernas_p3;
	public float veloc = 2;
	private CharacterController cc;
	
	void Start ()
	{
		cc = GetComponent<CharacterController> ();
	}

	void Update ()
	{
		if (!morto) {
			cc.Move (transform.forward * veloc * Time.deltaTime);
		} else {
			GetComponent<AudioSource> ().mute = true;
			transform.position += transform.forward * (veloc - 0.5f) * Time.deltaTime;
			pernas_p1.SetActive (false);
			pernas_p2.SetActive (false);
			pernas_p3.SetActive (false);
		}
	}
	
	void LateUpdate ()
	{
		Vector3 p = transform.position;
		// Snaps height to the active terrain every frame.
		p.y = Terrain.activeTerrain.SampleHeight (transform.position);
		transform.position = p;
	}
}
