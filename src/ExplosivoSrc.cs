/*
 * Runs an explosive's blast when a Tiro-tagged collider enters it. It records that shot's dono as
 * owner, then a coroutine spawns a short-lived explosion, hides the barrel, plays sound and
 * schedules its own destruction. After 0.2 seconds it damages Player and active Inimigo objects
 * within radius 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosivoSrc : MonoBehaviour {
	public GameObject explosao;
	public GameObject barril;
	[System.NonSerialized]
	public GameObject dono;

    void Start() {
        this.name = "Explosive";
    }
    IEnumerator Sequencia() {
    	Destroy(Instantiate(explosao, this.transform.position, this.transform.rotation), 0.7f);
    	barril.SetActive(false);
    	this.GetComponent<AudioSource>().Play();
    	Destroy(this.gameObject, 3);
		// Damage comes 0.2 seconds after the blast; the Destroy above waits 3 seconds, so the
		// coroutine finishes first.
		yield return new WaitForSeconds(0.2f);
        var objs = new List<GameObject>();
        var cols = Physics.OverlapSphere(this.transform.position, 1);
        foreach(Collider col in cols) {
        	if(col.gameObject.tag == "Player") {
        		// Untagging means a player with several colliders in the sphere is damaged only
        		// once.
        		col.gameObject.tag = "Untagged";
        		objs.Add(col.gameObject);
        		col.gameObject.GetComponent<PlayerSrc>().Danos(this.gameObject);
        	}
        	if(col.gameObject.tag == "Inimigo" && col.gameObject.GetComponent<InimigoSrc>().state != InimigoSrc.TState.NONE) {
        		objs.Add(col.gameObject);
                col.gameObject.GetComponent<InimigoSrc>().Danos(this.gameObject, string.Empty);
                col.GetComponent<InimigoSrc>().audioset.GetComponents<AudioSource>()[1].PlayDelayed(0.2f);
                StartCoroutine(GameObject.Find("Game").GetComponent<GameSrc>().hud.GetComponent<HudSrc>().InimigosBar(dono, col.gameObject));
        	}
        }
		// Tags are restored by name, so a player whose name lacks Player stays Untagged.
		foreach(GameObject obj in objs) {
            if(obj.name.Contains("Player")) {
                obj.tag = "Player";
            }
            if(obj.name.Contains("Inimigo")) {
                obj.tag = "Inimigo";
            }
        }
		yield return new WaitForSeconds(0.1f);
    }
    void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "Tiro") {
            // Turning off the collider keeps later shots from restarting the sequence.
            this.GetComponent<Collider>().enabled = false;
            dono = other.gameObject.GetComponent<TiroSrc>().dono;
            StartCoroutine(Sequencia());
        }
    }
}
