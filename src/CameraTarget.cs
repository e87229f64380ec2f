/*
 * Aims this object at m_TargetOffset every LateUpdate, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : MonoBehaviour {

	public Transform m_TargetOffset;

	void LateUpdate () {
		transform.LookAt(m_TargetOffset);
	}                                 
}
