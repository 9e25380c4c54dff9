/*
 * Forwards trigger enter and exit to the BlocksSrc on its parent, passing this object's name so
 * the parent knows which block was touched.
 */
using UnityEngine;

public class BlockSrc : MonoBehaviour {

	private BlocksSrc blocks;


	void Start ()
	{
		blocks = this.transform.parent.GetComponent<BlocksSrc>();
	}

	void OnTriggerEnter(Collider other)

	{
		blocks.EnterCollider(this.name, other);
	}

	void OnTriggerExit(Collider other)
	{
		blocks.ExitCollider(this.name, other);
	}
}
