using UnityEngine;

public class OvelhaSrc : MonoBehaviour
{
	public GameObject		ponto;

	Animation				anim;
	UnityEngine.AI.NavMeshAgent		nav;
	bool					ok = false;

	void Awake()
	{
		anim = GetComponent<Animation>();
		nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
	}

	/// <summary>
	/// ponto must be set before this is called; Awake must also have run so nav is assigned.
	/// </summary>
	public void Activate()
	{
		Invoke("Som", 2);

		anim["sheep_walk"].speed = 1.5f;
		anim.CrossFade("sheep_walk");
		nav.SetDestination(ponto.transform.position);

		ok = true;
	}

	void Som()
	{
		GetComponent<AudioSource>().Play();
		Invoke("Som", Random.Range(2, 4));
	}

	void LateUpdate()
	{
		if (ok)
		{
			// remainingDistance can read 0 before a path is computed, which would count as
			// arrival, so it is read only once the path is there.
			if (!nav.pathPending && nav.remainingDistance <= nav.stoppingDistance)
			{
				// Destroys the parent, so this object must sit under a container object.
				Destroy(transform.parent.gameObject);
			}
		}
	}
}
