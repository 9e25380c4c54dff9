using UnityEngine;

/// <summary>
/// Follow of the main camera: each LateUpdate, unless locked or speed is 0, it eases toward
/// target (CbCam) + offset, or goes there at once while inset is set. direcX and direcZ let an
/// axis advance one way only (LEFT, RIGHT, UP, DOWN), hold it (CLAMP) or follow both ways (FREE).
/// CameraSrc enables it once CbCam is placed.
/// </summary>
public class FollowTarget : MonoBehaviour {

	public Transform target;
	public Vector3 offset;
	public float speed = 4;
	public TDirecX direcX;
	public TDirecZ direcZ;
	public bool inset;
	public bool locked;

	// Shake: seconds left, and the jitter added last frame, taken off before the camera moves.
	float tremor;
	Vector3 desvio;

	void LateUpdate() {
		transform.position = transform.position - desvio;
		desvio = Vector3.zero;

		if (target != null && !locked && speed != 0) {
			Vector3 alvo = target.position + offset;
			if (inset) {
				transform.position = alvo;
			} else {
				Vector3 atual = transform.position;
				Vector3 pos = Vector3.Lerp(atual, alvo, speed * Time.deltaTime);
				// RIGHT: x never decreases; LEFT: never increases; CLAMP: held where it is.
				if ((direcX == TDirecX.RIGHT && pos.x < atual.x) || (direcX == TDirecX.LEFT && pos.x > atual.x) || direcX == TDirecX.CLAMP) {
					pos.x = atual.x;
				}
				// UP: z never decreases; DOWN: never increases; CLAMP: held where it is.
				if ((direcZ == TDirecZ.UP && pos.z < atual.z) || (direcZ == TDirecZ.DOWN && pos.z > atual.z) || direcZ == TDirecZ.CLAMP) {
					pos.z = atual.z;
				}
				transform.position = pos;
			}
		}

		if (tremor > 0) {
			tremor -= Time.deltaTime;
			desvio = new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), 0);
			transform.position = transform.position + desvio;
		}
	}

	// Jitters the camera for duracao seconds; the jitter is taken off again, so it ends where the
	// follow puts it.
	public void Shake(float duracao) {
		tremor = duracao;
	}

	// Ends the special's close-up: removes the temporary camera EspecialSrc built.
	public void Desfocar() {
		if (FollowTargetExSrc.atual != null) {
			Destroy(FollowTargetExSrc.atual.gameObject);
			FollowTargetExSrc.atual = null;
		}
	}
}
