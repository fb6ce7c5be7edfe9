/*
 * Holds camera-related references and settings; its Awake and Start contain no code.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	
	public Player player;
	float aspectXortographicSize;
	public GameObject ballGizmo;
	public float velAdaptation;
	
	// Use this for initialization
	void Awake () {
		
	}
	
	void Start(){

	}
}
