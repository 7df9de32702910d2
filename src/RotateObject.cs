/*
 * Spins the object about z by decreasing its angle at rotateSpeed degrees per second.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour 
{
	private Vector3 angle;

	[SerializeField]
	private float rotateSpeed = 100;

	private void Start()
	{
		angle = transform.eulerAngles;
	}

	void Update () 
	{
		angle.z -= Time.deltaTime * rotateSpeed;
		transform.eulerAngles = angle;
	}
}
