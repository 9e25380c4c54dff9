using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wanted poster: grows from zero scale when enabled, shrinks back from 2 s, and deactivates itself
/// at 3 s.
/// </summary>
public class CartazSrc : MonoBehaviour 
{
	public Image foto;
	public Sprite sprite;
	public Text nome, recompensa;
	private Vector3 ps;
	private Vector3 orig;
	public int expand = 0;

    void Start () {
        
    }

	void Awake ()
	{
		orig = transform.localScale;
	}

	void OnEnable () 
	{
		// The grow target is the scale from the scene, taken in Awake: Expand2 overwrites ps, and
		// a cycle leaves the poster shrunk, so neither is read again.
		ps = orig;
		transform.localScale = new Vector3 (0,0,0);
		expand = 1;
		Invoke ("Expand2", 2);
		Invoke ("Expand3", 3);
	}

	void Expand2()
	{
		ps = Vector3.zero;
		expand = 2;
	}
	void Expand3()
	{
		expand = 3;
		gameObject.SetActive (false);
	}

	void Update()
	{
		if(expand == 1)
		{
			float x = Mathf.Lerp(transform.localScale.x, ps.x, 4*Time.deltaTime);
			// Clamped so the lerp never ends above the saved scale.
			if(x > ps.x)
				x = ps.x;
			float y = Mathf.Lerp(transform.localScale.y, ps.y, 4*Time.deltaTime);
			if(y > ps.y)
				y = ps.y;
			float z = Mathf.Lerp(transform.localScale.z, ps.z, 4*Time.deltaTime);
			if(z > ps.z)
				z = ps.z;
			Vector3 v3 = new Vector3(x,y,z);
			transform.localScale = v3;
		}
		if(expand == 2)
		{
			float x = Mathf.Lerp(transform.localScale.x, ps.x, 6*Time.deltaTime);
			float y = Mathf.Lerp(transform.localScale.y, ps.y, 6*Time.deltaTime);
			float z = Mathf.Lerp(transform.localScale.z, ps.z, 6*Time.deltaTime);
			Vector3 v3 = new Vector3(x,y,z);
			transform.localScale = v3;
		}
	}


}
