/*
 * Blinks its GameObject: hidden at 0.5 s and shown at 1 s after Start, both repeating every
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PiscarSrc : MonoBehaviour
{

	private Text text;
	private Text s_text;
	public GameObject sombra;

	void Start ()
	{
		InvokeRepeating ("PiscaOff", 0.5f, 1f);
		InvokeRepeating ("PiscaOn", 1f, 1f);
	}

	void PiscaOn ()
	{
		gameObject.SetActive (true);

	}
	
	void PiscaOff ()
	{
		gameObject.SetActive (false);
	}
}
