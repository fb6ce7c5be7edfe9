/*
 * Publishes an average frame rate in the static fps, recomputed every updateInterval seconds from
 * per-frame timeScale/deltaTime samples.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

	private float accum = 0.0f;
	private float frames= 0.0f;
	public static float fps;
	private float timeleft;

	public float updateInterval = 0.5f;
	// Use this for initialization
	void Start () {
		timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.deltaTime <= 0.0f) return;
		timeleft -= Time.deltaTime;
		// Thirty frames at 1/60 s with timeScale 1 add up to 1800. Dividing by 30 frames gives fps
		// = 60.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if (timeleft <= 0.0f)
		{
		    fps = accum / frames;
		    timeleft = updateInterval;
		    accum = 0.0f;
		    frames = 0.0f;
		}
	}
}
