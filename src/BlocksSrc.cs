/*
 * Manages a set of block colliders: children report through EnterCollider and ExitCollider, and
 * objs holds the players currently counted against a block. LateUpdate writes that count to
 * CameraSrc.blocks, which locks camera follow while it is above zero. The set trails the camera
 * only while objs is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BlocksSrc : MonoBehaviour {
	public GameObject cam;
	private GameSrc game;
	public Vector3 offset;
	private bool locked;
	private CameraSrc camsrc;
	private FollowTarget ftg;
	public List<GameObject> objs;

	void Start ()
	{
		game = GameObject.Find("Game").GetComponent<GameSrc>();
		camsrc = game.cam.GetComponent<CameraSrc>();
		ftg = game.cam.GetComponent<FollowTarget>();
	}

	public void Remover(GameObject obj)
	{
		if(objs.Count>0){
			objs.Remove(obj);
		}	
	}

	public void Lock(bool vlr)
	{
		locked = vlr;
	}

	void LateUpdate ()
	{
		if(objs.Count==0){
			// Eases toward the camera position plus offset at rate 5 per second.
			this.transform.position = Vector3.Lerp(this.transform.position, (cam.transform.position+offset), 5 * Time.deltaTime);  
		}
		cam.GetComponent<CameraSrc>().blocks = objs.Count;
	}

	public void EnterCollider(string colname, Collider other)
	{
		if(!game.em_espec && !locked &&  other.gameObject.tag == "Player" && !objs.Contains(other.gameObject))
		{
			bool livreX = false;
			bool livreZ = false;
			// A block counts when, on either axis, follow is free or the block's name lacks that
			// axis direction; for example, with direcX free every block counts, while with direcZ
			// UP "block_up" fails the Z test.
			if(ftg.direcX.ToString().ToLower()=="free"){livreX = true;}
			else{
				if(!colname.Contains(ftg.direcX.ToString().ToLower())){livreX = true;}
			}
			if(ftg.direcZ.ToString().ToLower()=="free"){livreZ = true;}
			else{
				if(!colname.Contains(ftg.direcZ.ToString().ToLower())){livreZ = true;}
			}

			if(livreX || livreZ)
			{
				// On level B the up and down blocks never count.
				if(game.level == "B"){
					if(colname!="block_down" && colname!="block_up"){
						objs.Add(other.gameObject);					
					}
				}else{					
					objs.Add(other.gameObject);
				}
			}
		}
	}

	public void ExitCollider(string colname, Collider other)
	{
		if(!game.em_espec && !locked && other.gameObject.tag=="Player")
		{
			if(objs.Contains(other.gameObject)){
				objs.Remove(other.gameObject);
			}
		}
	}
}
