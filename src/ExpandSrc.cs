/*
 * Each enable grows the object from zero scale back to the scale it had when enabled, closing a
 * share of the remaining gap every frame until every axis matches.
 */
using UnityEngine;

public class ExpandSrc : MonoBehaviour
{
	private Vector3 ps;
	private bool expand = false;

	void Start ()
	{
	}

	void OnEnable ()
	{
		ps = transform.localScale;
		transform.localScale = (new Vector3 (0f, 0f, 0f));

		expand = true;
	}
		

	void Update ()
	{
		if (expand) {
			// The step fraction is 5 × deltaTime; at 50 fps that is 0.1, so a target of 1 runs 0,
			// 0.1, 0.19 and so on.
			float x = Mathf.Lerp (transform.localScale.x, ps.x, 5f * Time.deltaTime);
			if (x > ps.x) {
				x = ps.x;
			}
			float y = Mathf.Lerp (transform.localScale.y, ps.y, 5f * Time.deltaTime);
			if (y > ps.y) {
				y = ps.y;
			}
			float z = Mathf.Lerp (transform.localScale.z, ps.z, 5f * Time.deltaTime);
			if (z > ps.z) {
				z = ps.z;
			}

			Vector3 vdc = new Vector3 (x, y, z);

			transform.localScale = vdc;

			if (x == ps.x && y == ps.y && z == ps.z) {
				expand = false;
			}
		}
	}
		

}
