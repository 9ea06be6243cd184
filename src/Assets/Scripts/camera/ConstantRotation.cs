/*
 * Rotates this object every frame by RotationSpeed degrees per second, in local space.
 */
using UnityEngine;

public class ConstantRotation : MonoBehaviour {
	public Vector3 RotationSpeed;
	private Transform _transform;
	
	void Start (){
		_transform = transform;
	}
	void Update (){
		_transform.Rotate(Time.smoothDeltaTime * RotationSpeed);
	}
}
