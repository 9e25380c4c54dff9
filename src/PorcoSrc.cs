using UnityEngine;

public class PorcoSrc : MonoBehaviour
{
	public GameObject		ponto;

	Animation				anim;
	UnityEngine.AI.NavMeshAgent		nav;
	bool					ok = false;
	bool					vst = false;

	public Renderer			render;

	void Awake()
	{
		anim = GetComponent<Animation>();
		nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
	}

	public void Activate()
	{
		Invoke("Som", 2);

		anim["Pig_001_Run"].speed = 1;
		anim.CrossFade("Pig_001_Run");

		// Faces away from ponto, since the vector runs from ponto to the pig.
		Quaternion q = Quaternion.LookRotation(transform.position - ponto.transform.position);
		q.x = 0;
		q.z = 0;
		transform.rotation = q;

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
			// On arrival it snaps to ponto's pose and turns the agent off, so this block runs only
			// once. remainingDistance is read only once the path is there; before, it can read 0.
			if (nav.enabled && !nav.pathPending && nav.remainingDistance <= nav.stoppingDistance)
			{
				anim.CrossFade("Pig_001_Idle");
				transform.rotation = ponto.transform.rotation;
				transform.position = ponto.transform.position;
				nav.enabled = false;
			}

			// Destroyed on the frame it goes from visible to hidden, so it must be seen at least
			// once before it can go.
			if (vst && !render.isVisible)
			{
				Destroy(transform.parent.gameObject, 0.1f);
			}
			vst = render.isVisible;
		}
	}
}
