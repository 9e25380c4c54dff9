/*
 * Drives camera follow: each LateUpdate it chooses whether FollowTarget is locked and places the
 * cb_cam target. Unless the game is on a boat or horse, follow locks when free is set and blacks
 * is inactive, when a player is inside this trigger, or when BlocksSrc reports blocks. The target
 * is a player not named in morto, or else the centre of the players present. HabMoves, HabLocks
 * and HabSpawns each make the next point in their list live by adding a kinematic Rigidbody to it
 * and stripping the others.
 */
using UnityEngine;
using System;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class CameraSrc : MonoBehaviour {
	
	public GameObject rb1, rb2;
	public GameObject cb_cam;
	public Vector3 offset;
	public GameObject cb_z;
	public GameObject backwd, downwd, upwd;
	private GameObject bl_p1,bl_p2;
	private GameSrc game;
	
	public bool free;
	public bool clamp1;
	public bool clamp2;
	public int blocks;
	public GameObject blockf;
	public List<GameObject> moves;
	public List<GameObject> locks;
	public List<GameObject> spawns;
	public int camcp;
	
	private FollowTarget ftg;
	public string cammove="CamMove0";
	public string camlock=string.Empty;
	public string camspawn=string.Empty;
	public string morto;
	private int plrs = 2;
	private bool exec = true;
	private int mvs = 1;
	private int lcs = 1;
	private int sps = 1;

	void Awake()
	{
		ftg = this.GetComponent<FollowTarget>();
		// Follow stays off until LateUpdate first places cb_cam, then it is enabled with inset
		// set.
		ftg.enabled = false;
	}
	
	void Start () 
	{		
		GetComponent<Camera>().opaqueSortMode = OpaqueSortMode.FrontToBack;
		
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		
		cammove="CamMove0";
		
		bl_p1 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		bl_p1.transform.localScale = new Vector3(0.1f,1,0.1f);
		bl_p1.GetComponent<Renderer>().enabled = false;
		bl_p1.name = "bl_p1";
		
		bl_p2 = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		bl_p2.transform.localScale = new Vector3(0.1f,1,0.1f);
		bl_p2.GetComponent<Renderer>().enabled = false;
		bl_p2.name = "bl_p2";

	}

	public void HabMoves()
	{
		// Unity sends trigger events only when one side has a Rigidbody, so a kinematic one makes
		// a point live without physics moving it. mvs starts at 1: the first call opens index 1,
		// the second opens 2 and strips 1.
		for(int x=0;x <= (moves.Count-1);x++)
		{
			GameObject par = moves[x];
			if(par!=null){
				if(x==mvs){
					if(!(bool)(par.GetComponent<Rigidbody>()))
					{
						Rigidbody rgd = par.AddComponent<Rigidbody>();
						rgd.isKinematic = true;
						// x equals mvs, which is at least 1, so x-1 is in range; the previous
						// point's Espec child places Especial.
						if(moves[x-1]!=null){
							PositEspecial(moves[x-1]);
						}
					}
				}else{
					if((bool)(par.GetComponent<Rigidbody>()))
					{
						Destroy(par.GetComponent<Rigidbody>());
					}
				}
			}
		}
		mvs++;
	}

	public void HabLocks()
	{
		for(int x=0;x <= (locks.Count-1);x++)
		{
			GameObject par = locks[x];
			if(par!=null){
				if(x==lcs){
					if(!(bool)(par.GetComponent<Rigidbody>()))
					{
						Rigidbody rgd = par.AddComponent<Rigidbody>();
						rgd.isKinematic = true;
						// Opening lock x aborts lock x-2 if it is still waiting.
						if((x-2)>=0 && locks[x-2]!=null){
							locks[x-2].GetComponent<CamLockSrc>().Abort();
						}
					}
				}else{
					if((bool)(par.GetComponent<Rigidbody>()))
					{
						Destroy(par.GetComponent<Rigidbody>());
					}
				}
			}
		}
		lcs++;
	}

	public void HabSpawns()
	{
		for(int x=0;x <= (spawns.Count-1);x++)
		{
			GameObject par = spawns[x];
			if(par!=null){
				if(x==sps){
					if(!(bool)(par.GetComponent<Rigidbody>()))
					{
						Rigidbody rgd = par.AddComponent<Rigidbody>();
						rgd.isKinematic = true;
					}
				}else{
					if((bool)(par.GetComponent<Rigidbody>()))
					{
						Destroy(par.GetComponent<Rigidbody>());
					}
				}
			}
		}
		sps++;
	}

	private void PositEspecial(GameObject ponto)
	{
		if((bool)(GameObject.Find("Especial")))
		{
			GameObject esp = GameObject.Find("Especial");
			esp.transform.position = ponto.transform.Find("Espec").transform.position;
		}
	}

	private void OnePlayer()
	{
		plrs = 1;
	}

	public void Shake(float duracao=0.3f)
	{
		this.GetComponent<FollowTarget>().Shake(duracao);
	}

	void LateUpdate()
	{
		if(!game.em_boat && !game.em_horse)
		{
			if(free){
				ftg.locked = game.blacks.activeSelf?false:true;
				return;
			}
			
			if(clamp1 || clamp2){
				ftg.locked = true;
				return;
			}
			
			if(blocks>0){
				ftg.locked = true; return;
			}
		}

		ftg.locked = false;
		
		if(!game.em_espec)
		{
			Vector3 zbxZ = Vector3.zero;
			// With Z following up or down, the target is pulled back 0.23 on z.
			if(ftg.direcZ == TDirecZ.UP || ftg.direcZ == TDirecZ.DOWN){
				zbxZ = new Vector3(0,0,-0.23f);
			}
			// When morto is non-empty, the target follows a player whose "p1#" or "p2#" token is
			// absent; if neither token is present, player2 wins because it is set last. For
			// example, morto "p1#" gives camcp 2.
			if(morto.Trim()!=string.Empty){
				if(!(morto.Contains("p1#"))){
					camcp = 1;
					if(game.player1.transform.position != Vector3.zero){
						cb_cam.transform.position = game.player1.transform.position + offset +zbxZ;
					}
					if(!ftg.enabled){
						ftg.enabled = true;
						ftg.inset = true;
					}
				}
				if(!(morto.Contains("p2#"))){
					camcp = 2;
					if(game.player2.transform.position != Vector3.zero){
						cb_cam.transform.position = game.player2.transform.position + offset +zbxZ;
					}
					if(!ftg.enabled){
						ftg.enabled = true;
						ftg.inset = true;
					}
				}
			}else{			
				Bounds bounds = new Bounds();
				string players = string.Empty;
				// A position of exactly zero counts as an absent player.
				if(game.player1.transform.position != Vector3.zero){
					bounds.Encapsulate(game.player1.transform.position);
					players+="#P1";
				}
				if(game.player2.transform.position != Vector3.zero){
					bounds.Encapsulate(game.player2.transform.position);
					players+="#P2";
				}
				
				// SetMinMax replaces the Encapsulate result, which would include the origin
				// because new Bounds starts there. For example, players at (2,0,4) and (6,0,8)
				// give a centre of (4,0,6).
				if(players=="#P1#P2"){
					bounds.SetMinMax(game.player1.transform.position, game.player2.transform.position);
				}else if(players=="#P1"){
					bounds.SetMinMax(game.player1.transform.position, game.player1.transform.position);
				}else if(players=="#P2"){
					bounds.SetMinMax(game.player2.transform.position, game.player2.transform.position);
				}
				cb_cam.transform.position = bounds.center;
				if(!ftg.enabled){
					ftg.enabled = true;
					ftg.inset = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Each player id of 1 or 2 sets its own clamp flag while inside; exit clears it.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "Player" && !game.em_espec)
		{
			PlayerSrc plrsrc = other.GetComponent<PlayerSrc>();
			if(plrsrc.id == 1){clamp1 = true;}
			if(plrsrc.id == 2){clamp2 = true;}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Player" && !game.em_espec)
		{
			PlayerSrc plrsrc = other.gameObject.GetComponent<PlayerSrc>();

			if(plrsrc.id == 1){clamp1 = false;}
			if(plrsrc.id == 2){clamp2 = false;}		
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
	}

	public int GetCamCp()
	{
		return camcp;
	}
}
