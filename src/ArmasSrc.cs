/*
 * A weapon pickup lying in the scene. On creation it finds its active child model, sets its kind,
 * name and uses from a table keyed on that model's name, and starts a flashing material cycle.
 * After one second it can be picked up. While a player other than dono stands in its trigger, it
 * keeps marking itself as that player's pegar target. With direto set, or when PegarItem is
 * called, the player takes it, and the player's current weapon is dropped as a new copy of
 * PlayerSrc.armas that Arma configures.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ArmasSrc : MonoBehaviour
{
	public bool direto;
	/// <summary>
	/// Weapon kind from Awake's table: 1 to 7 are grouped as listed there, and OnTriggerStay
	/// ignores players while it is 0 or -1.
	/// </summary>
	public int arma;
	public int usos;
	public string nome;
	/// <summary>
	/// Holder of the visible models; PegarItem hides it and does nothing while it is inactive.
	/// </summary>
	public GameObject models;
	public List<GameObject> mds;
	public GameObject model;
	public Material flash;
	/// <summary>
	/// Player standing in the trigger; ChkItem loops while it is non-null.
	/// </summary>
	private GameObject plr;
	/// <summary>
	/// Players the trigger ignores until they leave it.
	/// </summary>
	public List<GameObject> blocks;
	public GameObject dono;
	/// <summary>
	/// False for the first second and again once a pickup starts; it gates both triggers and
	/// PegarItem.
	/// </summary>
	public bool enb;
	
	void Awake ()
	{
		// The table runs in Awake, at Instantiate, so a drop's caller sets the uses it keeps after
		// it. If several models are active, the last active one in the list wins.
		foreach(GameObject md in mds)
		{
			if(md.activeSelf){
				model = md;
			}
		}
		// With no active model, nothing is scheduled, so enb stays false and the item can never be
		// picked up.
		if(model==null){return;}

		// A model name missing from the table leaves arma, nome and usos as they were.
		if(model.name=="Knife"){
			arma=1;
			nome="Knife";
			usos=7;
		}                 
		if(model.name=="Bottle"){
			arma=1;
			nome="Bottle";
			usos=7;
		}
		if(model.name=="Saber"){      
			arma=2;
			nome="Saber";
			usos=7;
		}      
		if(model.name=="Wood"){
			arma=3;
			nome="Wood";
			usos=7;
		}       
		if(model.name=="Axe"){
			arma=3;
			nome="Axe";
			usos=7;
		}       
		if(model.name=="Shovel"){
			arma=3;
			nome="Shovel";
			usos=7;
		}
		if(model.name=="Fork"){
			arma=3;
			nome="Fork";
			usos=7;
		}
		if(model.name=="Pick"){
			arma=3;
			nome="Pick";
			usos=7;
		}
		if(model.name=="Dynamite"){
			arma=4;
			nome="Dynamite";
			usos=1;
		}               
		if(model.name=="Pistol"){
			arma=5;
			nome="Pistol";
			usos=5;
		}
		if(model.name=="Rifle"){
			arma=6;
			nome="Rifle";
			usos=5;
		}		
		if(model.name=="Shotgun"){
			arma=7;
			nome="Shotgun";
			usos=5;
		}	
		// A random first delay of 0.2 to 1.2 s staggers the flashing between items.
		Invoke("FlashOn",UnityEngine.Random.Range(0.2f,1.2f));
		Invoke("Enb",1);
	}

	void Enb()
	{
		enb = true;
	}

	/// <summary>
	/// Turns a dropped copy into weapon ar named nm by hiding every model and showing only the one
	/// whose name equals nm; "Hands" or an empty name leaves every model hidden.
	/// </summary>
	public void Arma(int ar,string nm)
	{

		foreach (GameObject md in mds)
		{
			md.SetActive(false);
		}

		arma = ar;
		nome = nm;


		// Only a freshly instantiated copy still has "(Clone)" in its name; players within 0.3
		// units of the drop point go into blocks, so they cannot take it until they leave the
		// trigger.
		if(this.name.Contains("Clone")){
			Collider[] coliders = Physics.OverlapSphere(this.transform.position,0.3f);
			foreach(Collider coll in coliders){
				if(coll.gameObject.tag=="Player"){
					blocks.Add(coll.gameObject);
				}
			}	
		}
		// The rename is needed because OnTriggerStay ignores any object whose name holds "Clone".
		this.name = "Armas";

		if(nome!=string.Empty && nome!="Hands"){
			foreach(GameObject md in mds)
			{
				if(md.name==nm){
					md.SetActive(true);
				}
			}
			// Awake runs again to set model, uses and flashing for the new active child; a cycle
			// its first run at Instantiate started is cancelled, so only one is left.
			CancelInvoke();
			Awake();
		}
	}

	/// <summary>
	/// Every 0.3 s re-marks this item as plr's pegar target, so it takes the mark back if another
	/// item set it.
	/// </summary>
	IEnumerator ChkItem()
	{
		while (plr!=null)
		{
			PlayerSrc psrc = plr.GetComponent<PlayerSrc>();
			psrc.pegar = this.gameObject;
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(0.1f);
	}

	void OnTriggerStay(Collider other)
	{
		if(this.name.Contains("Clone")){return;}
		if(this.arma==-1 || this.arma==0){return;}
		if(!enb){return;}

		if(other.gameObject.tag=="Player" && other.gameObject!=dono && !blocks.Contains(other.gameObject))
		{
			plr = other.gameObject;
			StartCoroutine("ChkItem");
			if(direto){
				StartCoroutine(PegarItem(plr));
			}
		}
	}

	/// <summary>
	/// Skips everything unless the player's Animator has Fire false (direto clears it first). It
	/// then hides the item, plays Pick, and after 0.15 s drops the player's weapon if psrc.arma
	/// &gt; 0. Finally it gives this item and its uses to PlayerSrc.Arma, plays the sound and
	/// destroys itself after 0.75 s.
	/// </summary>
	public IEnumerator PegarItem(GameObject plr)
	{
		if(model!=null && models.activeSelf && enb){
			enb = false;

			if(direto){
				plr.GetComponent<Animator>().SetBool("Fire",false);
			}
			if(!plr.GetComponent<Animator>().GetBool("Fire")){
				this.GetComponent<Collider>().enabled = false;
				models.SetActive(false);

				if(arma!=-1)
				{
					PlayerSrc psrc = plr.GetComponent<PlayerSrc>();
					float wait = 0.15f;
					
					plr.GetComponent<Animator>().SetBool("Pick",true);
					yield return new WaitForSeconds(wait);

					if(psrc.arma>0){
						GameObject drop = (GameObject) Instantiate(psrc.armas, this.transform.position, this.transform.rotation);
						drop.GetComponent<ArmasSrc>().Arma(psrc.arma, psrc.ar_nome);
						// This is set after Arma because Arma reruns Awake, which resets usos from
						// the table; for example, a Pistol with 2 uses left drops with 2, not 5.
						drop.GetComponent<ArmasSrc>().usos = psrc.usos;
					}
					
					if(direto){
						psrc.pistol_l.SetActive(false);
						psrc.rifle_l.SetActive(false);
						psrc.sgun_l.SetActive(false);
						psrc.Acao(false);

						yield return new WaitForSeconds(0.1f);
						GameObject.Find("Game").GetComponent<GameSrc>().em_horse = false;
						psrc.Arma(this.gameObject);
						GameObject.Find("Game").GetComponent<GameSrc>().em_horse = true;
						
						psrc.GetComponent<PlayerSrc>().pegar = null;
						psrc.usos = usos;
						this.GetComponent<AudioSource>().Play();
						Destroy(this.gameObject,0.75f);
						plr.GetComponent<Animator>().SetBool("Pick",false);
					}else{
						psrc.Arma(this.gameObject);
						psrc.usos = usos;
						this.GetComponent<AudioSource>().Play();
						Destroy(this.gameObject,0.75f);
						plr.GetComponent<Animator>().SetBool("Pick",false);
					}
				}
			}
		}
		yield return new WaitForSeconds(0.15f);
	}

	void OnTriggerExit(Collider other)
	{
		if(arma==-1){return;}
		if(!enb){return;}

		if(this.model!=null){
			if(other.gameObject.tag=="Player" && plr==other.gameObject)
			{
				plr.GetComponent<PlayerSrc>().pegar = null;
				plr = null;
				// ChkItem was started by name, so this stops every loop it has running.
				StopCoroutine("ChkItem");
			}
			else if(other.gameObject.tag=="Player" && other.gameObject.GetComponent<PlayerSrc>().pegar==this.gameObject)
			{
				// A player who stood here before the other one came leaves with it unmarked.
				other.gameObject.GetComponent<PlayerSrc>().pegar = null;
			}

			// Once the owner leaves, the owner can take the item on coming back.
			if(other.gameObject==this.dono){
				this.dono = null;
			}

			if(other.gameObject.tag=="Player" && blocks.Contains(other.gameObject)){
				blocks.Remove(other.gameObject);
			}
		}
	}

	/// <summary>
	/// Puts flash in the model's second material slot for 0.15 s; FlashOff then empties it and
	/// waits 1 s, repeating until cancelled. The renderer needs at least two materials.
	/// </summary>
	void FlashOn()
	{
		Material[] mat = model.GetComponent<Renderer>().materials;
		mat[1] = flash;
		model.GetComponent<Renderer>().materials = mat;
		Invoke("FlashOff",0.15f);
	}

	void FlashOff()
	{
		Material[] mat = model.GetComponent<Renderer>().materials;
		mat[1] = null;
		model.GetComponent<Renderer>().materials = mat;
		Invoke("FlashOn",1f);
	}
}
