using UnityEngine;

/// <summary>
/// Follow of the special's temporary camera: eases toward target + offset at speed and looks at
/// the target. FollowTarget.Desfocar removes that camera.
/// </summary>
public class FollowTargetExSrc : MonoBehaviour {
	public Vector3 offset;
	public Transform target;
	public float speed;

	// The camera carrying this component, kept so FollowTarget.Desfocar can find it: EspecialSrc
	// builds it unnamed and keeps no reference to it.
	public static FollowTargetExSrc atual;

	void Awake() {
		atual = this;
	}

	void LateUpdate() {
		if (target != null) {
			transform.position = Vector3.Lerp(transform.position, target.position + offset, speed * Time.deltaTime);
			transform.LookAt(target);
		}
	}
}
