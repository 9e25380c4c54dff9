/*
 * A pickup: Start takes the active model variant and its score, and FlashOn/FlashOff flash that
 * model's second material. While a player stays inside the trigger, ChkItem keeps marking this
 * object in the player's PlayerSrc.pegar. PegarItem then hides the models, plays Pick, awards the
 * points and destroys the pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PontosSrc : MonoBehaviour {
	public int pontos;
	public GameObject models;
	public List<GameObject> mds;
	public GameObject model;
	public Material flash;
	GameObject plr;

	void Start () {
		// If several entries are active the last one wins; if none is, model stays null and Start
		// returns before scoring or flashing.
		foreach(GameObject i in mds){
			if(i.activeSelf){
				model=i;
			}
		}
		if(model==null){
			return;
		}

		if(model.name=="Coin"){
			pontos=100;
		}
		if(model.name=="Bag"){
			pontos=200;
		}
		Invoke("FlashOn",Random.Range(0.2f,1.2f));

	}
	IEnumerator ChkItem(){
		// The mark is rewritten every 0.3 s for as long as plr is set; OnTriggerExit clears plr
		// and stops this loop.
		while(plr!=null){
			PlayerSrc psrc = plr.GetComponent<PlayerSrc>();
			psrc.pegar=gameObject;
			yield return new WaitForSeconds(0.3f);
		}
		yield return new WaitForSeconds(0.1f);
	}

	public IEnumerator PegarItem(GameObject plr){
		// Hiding models before the 0.15 s wait makes a second call during that wait fail this
		// test.
		if(model!=null && models.activeSelf && plr.GetComponent<Animator>().GetBool("Fire")==false){
			GetComponent<Collider>().enabled=false;
			models.SetActive(false);
			plr.GetComponent<Animator>().SetBool("Pick",true);
			yield return new WaitForSeconds(0.15f);

			if(model.name=="Coin"){
				plr.gameObject.GetComponent<PlayerSrc> ().Pontos (pontos);
				GetComponent<AudioSource>().clip=model.GetComponent<AudioSource>().clip;
				GetComponent<AudioSource>().Play();
				// The 0.85 s delay lets the clip play on this object's AudioSource.
				Destroy(gameObject,0.85f);
			}
			if(model.name=="Bag"){
				plr.gameObject.GetComponent<PlayerSrc> ().Pontos (pontos);
				GetComponent<AudioSource>().clip=model.GetComponent<AudioSource>().clip;
				GetComponent<AudioSource>().Play();
				Destroy(gameObject,0.85f);
			}
			plr.GetComponent<Animator>().SetBool("Pick",false);

		}


		yield return new WaitForSeconds(0.1f);
	}
	void OnTriggerEnter(Collider other){
		// Start only assigns 100 or 200, so -1 comes from the serialized value or other code and
		// turns off trigger handling.
		if(pontos==-1){
			return;
		}
		if(model!=null && other.gameObject.tag=="Player"){
			plr=other.gameObject;
			StartCoroutine("ChkItem");
		}
	}
	void OnTriggerExit(Collider other){
		if(pontos==-1){
			return;
		}
		if(other.gameObject.tag=="Player" && plr==other.gameObject){
			plr.GetComponent<PlayerSrc>().pegar=null;
			plr=null;
			StopCoroutine("ChkItem");
		}else if(other.gameObject.tag=="Player" && other.gameObject.GetComponent<PlayerSrc>().pegar==gameObject){
			// A player who stood here before the other one came leaves with it unmarked.
			other.gameObject.GetComponent<PlayerSrc>().pegar=null;
		}
	}

	void FlashOn(){
		Material[] mtl = model.GetComponent<Renderer>().materials;
		// Slot 1 needs the renderer to have at least two materials; FlashOff clears it 0.1 s later
		// and FlashOn repeats 1 s after that.
		mtl[1]=flash;
		model.GetComponent<Renderer>().materials=mtl;
		Invoke("FlashOff",0.1f);
	}

	void FlashOff(){
		Material[] mtl = model.GetComponent<Renderer>().materials;
		mtl[1]=null;
		model.GetComponent<Renderer>().materials=mtl;
		Invoke("FlashOn",1f);
	}
}
