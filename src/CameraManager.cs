/*
 * Keeps this object's camera reachable through a static instance.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	public Camera mainCamera;

	public static CameraManager instance;

	void Awake () {
		instance = this;
		mainCamera = camera;
	}
}
