/*
 * Spins this object about its local z axis at 28 degrees per second.
 */
using UnityEngine;

public class CataventoSrc : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
		transform.Rotate (new Vector3 (0, 0, 28 * Time.deltaTime));
	}
}
