using UnityEngine;

/// <summary>
/// Jolts the camera at random around where it stood for shake seconds once isShake is set, then puts it
/// back and clears isShake.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public float shake = 0f;
	public bool isShake = false;
	public float shakeAmount = 0.3f;

	private bool isShaking = false;
	private Vector3 originalPos;

	void Update()
	{
		if ( isShake == false )
		{
			return;
		}
		if ( isShaking == false )
		{
			isShaking = true;
			originalPos = transform.localPosition;
		}
		if ( shake > 0f )
		{
			transform.localPosition = originalPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeAmount;
			shake -= Time.deltaTime;
		}
		else
		{
			transform.localPosition = originalPos;
			isShaking = false;
			isShake = false;
		}
	}
}
