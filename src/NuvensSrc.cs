/*
 * Spawns a cloud every Veloc seconds, starting after one second, from one of three templates
 * picked with equal odds, and turns on its renderer.
 */
using UnityEngine;

public class NuvensSrc : MonoBehaviour {
	public GameObject nuvens1;
	public GameObject nuvens2;
	public GameObject nuvens3;
	public float Veloc;
	private void Start() {
		InvokeRepeating("Nuvens", 1.0f, Veloc);
	}
	private void Nuvens() {
		// Random.Range with ints excludes 3000, so 0–999, 1000–1999 and 2000–2999 each cover a
		// third of the results.
		int rand = Random.Range(0, 3000);
		if(rand < 1000) {
			GameObject newNuvem = Instantiate(nuvens1, this.transform.position, Quaternion.identity, this.transform) as GameObject;
			// Detaches the cloud so that it moves independently of the spawner.
			newNuvem.transform.parent = null;
			newNuvem.GetComponent<Renderer>().enabled = true;
		} else if(rand >= 1000 && rand < 2000) {
			GameObject newNuvem = Instantiate(nuvens2, this.transform.position, Quaternion.identity, this.transform) as GameObject;
			newNuvem.transform.parent = null;
			newNuvem.GetComponent<Renderer>().enabled = true;
		} else if (rand >= 2000 && rand <= 3000) {
			GameObject newNuvem = Instantiate(nuvens3, this.transform.position, Quaternion.identity, this.transform) as GameObject;
			newNuvem.transform.parent = null;
			newNuvem.GetComponent<Renderer>().enabled = true;
		}
	}
}
