/*
 * Lightning: every 6 to 15 seconds the Light flashes for 0.15 s and the AudioSource starts 0.3 s
 * later.
 */
using UnityEngine;

public class RainSrc : MonoBehaviour {
	private Light light;

	void Start () {
		light=GetComponent<Light>();
		Invoke("Bolt",Random.Range(6f,15f));
	}
	
	void LightOn()
	{
		light.enabled=true;
	}
	
	void LightOff()
	{
		light.enabled=false;
	}

	void Bolt(){
		LightOn();
		Invoke ("LightOff", 0.15f);
		GetComponent<AudioSource>().PlayDelayed(0.3f);
		Invoke("Bolt",Random.Range(6f,15f));
	}
}
