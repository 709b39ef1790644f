/*
 * Makes the object look as if rolling: each LateUpdate it turns about the cross product of its
 * movement and its direction from the origin, 360 degrees per scaled circumference travelled.
 */
using UnityEngine;

public class Football : MonoBehaviour {
	Vector3 lastPos;
	public float radius = 1f;
	// Use this for initialization
	void Start () {
		lastPos = transform.position;
	}
	
	void LateUpdate () {
		Vector3 deltaPos = transform.position - lastPos;
		Vector3 axis = transform.position.normalized;
		transform.rotation = Quaternion.AngleAxis(-deltaPos.magnitude/(radius*transform.lossyScale.z*2f*Mathf.PI)*360f,Vector3.Cross (deltaPos,axis))*transform.rotation;
		lastPos = transform.position;
	}

	void OnDrawGizmosSelected(){
		Gizmos.DrawWireSphere (transform.position, radius*transform.lossyScale.z);
	}
}
