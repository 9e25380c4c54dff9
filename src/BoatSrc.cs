/*
 * Moves a boat forward and carries player1 with it while exec is true. It also eases the water
 * texture's Y tiling toward a random value rerolled every 0.3 s. Speed rises from 0.2 to 0.8 three
 * seconds after Start. After Execute(false), the boat stops and the water texture scrolls instead.
 */
using UnityEngine;
using System;

public class BoatSrc : MonoBehaviour {
	public GameObject agua;
	private GameSrc game;
	private Renderer rnd;
	private bool exec;
	private float ag_x = 10;
	private float ag_y = 10;
	private float veloc = 0.2f;

	void Start ()
	{
		exec = true;
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		rnd = agua.GetComponent<Renderer>();
		InvokeRepeating("ScAgua",1,0.3f);
		Invoke("Acelera",3);
	}

	void ScAgua()
	{
		ag_y = UnityEngine.Random.Range(9.9f,10.1f);
	}

	void Acelera()
	{
		veloc = 0.8f;
	}

	void Update ()
	{
		if(exec){
			// A Lerp factor of deltaTime moves about that fraction of the gap each frame.
			float sc_y = Mathf.Lerp(rnd.material.mainTextureScale.y,ag_y,(1*Time.deltaTime));
			rnd.material.mainTextureScale = new Vector2(ag_x,sc_y);

			Vector3 colocar = new Vector3(0.6f,0,0);
			
			// The player keeps its own height but takes the boat's x and z, shifted 0.6 on x.
			this.transform.position += this.transform.forward*veloc*Time.deltaTime;
			game.player1.GetComponent<PlayerSrc>().boat = this.gameObject;
			Vector3 pos = game.player1.transform.position;
			pos.x = this.transform.position.x; pos.z = this.transform.position.z;
			game.player1.transform.position = pos+colocar;
		}else{
			Vector2 offset = rnd.material.mainTextureOffset;
			offset.y += 0.22f * Time.deltaTime;
			offset.x += 0.25f * Time.deltaTime;
			rnd.material.mainTextureOffset = offset;
		}
	}

	public void Execute(bool vlr)
	{
		exec = vlr;
	}
}
