/*
 * A shot that stays still for 0.15 s after Start, then, while dono is set, flies forward and is
 * destroyed once more than 15 units from its start. Hitting a ShotBlocker hides it, plays its
 * second sound and spawns the effect.
 */
using UnityEngine;

public class TiroSrc : MonoBehaviour {
	public GameObject dono;
	public string ar_nome;
	private Vector3 orig;
	private float speed;
	public GameObject effect;
	[System.NonSerialized]
	public GameObject render;
	private bool trava=true;

	// Use this for initialization
	void Start () {
		render = transform.Find("Shot_001_FX").transform.gameObject;
		orig = transform.position;
		Invoke ("Destravar",0.15f);
	}

	private void Destravar(){
		Travar (false);
	}
	public void Travar(bool vlr){
		trava = vlr;
	}
	// Update is called once per frame
	void Update () {
		if(trava){
			return;
		}
		if(dono!=null){
			// Lerp clamps t at 1, so speed is 3 at 120 fps or lower; at 240 fps t is 0.5 and speed
			// is 1.5.
			speed = Mathf.Lerp(0, 3, 120f * Time.deltaTime);
			transform.position += transform.forward * speed * Time.deltaTime;
			if((transform.position-orig).magnitude>15){
				Destroy(gameObject,0.1f);
			}
		}

	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag=="ShotBlocker"){
			GetComponent<Collider>().enabled=false;
			render.SetActive(false);
			GetComponents<AudioSource>()[1].Play();
			Vector3 yv=transform.position;
			// The effect takes the blocker's x and z but keeps the shot's height.
			yv.x=other.gameObject.transform.position.x;
			yv.z=other.gameObject.transform.position.z;

		
			Destroy(Instantiate(effect,yv,transform.rotation),0.15f);


		}

	}
}
