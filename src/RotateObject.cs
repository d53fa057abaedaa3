/*
 * Spins its object 3 degrees about Z each frame, so the speed follows the frame rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {

	void Update ()
	{
		transform.Rotate(new Vector3(0, 0, 3));
	}
}
