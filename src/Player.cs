/*
 * Each physics step sets the rigidbody's x–z velocity from the horizontal and vertical axes times
 * speed. It then clamps the position to boundary with y forced to 0, and rolls the body about z by
 * x velocity times -tilt.
 */
using UnityEngine;

[System.Serializable]
public class Boundary
{
	public float xMin, xMax, zMin, zMax;
}

public class Player : MonoBehaviour
{
	public float speed;
	public float tilt;
	public Boundary boundary;

	[SerializeField]
	private Rigidbody rig;

	void FixedUpdate()
	{
		float moveHorizontal = Input.GetAxis("Horizontal");
		float moveVertical = Input.GetAxis("Vertical");

		Vector3 movement = new Vector3 (moveHorizontal, 0.0f, moveVertical);
		rig.velocity = movement * speed;

		rig.position = new Vector3 
		(
			Mathf.Clamp (rig.position.x, boundary.xMin, boundary.xMax), 
			0.0f, 
			Mathf.Clamp (rig.position.z, boundary.zMin, boundary.zMax)
		);

		rig.rotation = Quaternion.Euler(0.0f, 0.0f, rig.velocity.x * -tilt);
	}
}
