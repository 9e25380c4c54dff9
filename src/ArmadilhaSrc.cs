/*
 * Springs once on a Player-tagged collider: turns off its own collider, sets the Armar animator
 * flag, damages the player, plays audio and destroys itself 2.5 seconds later.
 */
using UnityEngine;

public class ArmadilhaSrc : MonoBehaviour {
	public GameObject trap;
    // Start is called before the first frame update
    void Start() {
        this.name = "Trap";
    }
    void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "Player") {
            this.GetComponent<Collider>().enabled = false;
            trap.GetComponent<Animator>().SetBool("Armar", true);
            other.gameObject.GetComponent<PlayerSrc>().Danos(this.gameObject);
            Destroy(this.gameObject, 2.5f);
            this.GetComponent<AudioSource>().Play();
        }
    }
}
