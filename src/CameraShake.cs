/*
 * Shakes a transform around the local position captured in OnEnable while shake is above zero,
 * lowering shake by decreaseFactor per second; at zero it restores the position and disables
 * itself.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	public Transform camTransform;

	// 카메라 얼마나 흔들리는지...
	public float shake;

	// 카메라 원래 위치 값..
	private Vector3 originalPos;

	public float shakeAmount  = 0.7f;

	public float decreaseFactor=1.0f;
	
	void Awake()
	{
		if (camTransform == null) {	camTransform = (Transform)GetComponent(typeof(Transform)); }
	}
	void OnEnable(){ originalPos = camTransform.localPosition;	}
	void Update() 
	{
		// With shake 0.5 and decreaseFactor 1, the shake lasts about half a second.
		if (shake > 0)	{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			shake -= Time.deltaTime * decreaseFactor;
		} else {
			shake = 0f;
			camTransform.localPosition = originalPos;
			
			// 흔들림 컴포넌트 종료..
			enabled = false;
		}
	}
}
