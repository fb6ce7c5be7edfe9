/*
 * Drives looping visual values through HOTween for other code to read through the static instance.
 * waveValue swings between minus and plus waveAmplitude every wavePeriod seconds, and jellyValue
 * yoyos toward jellyScale over one second.
 */
using UnityEngine;
using Holoville.HOTween;

public class EffectsManager : MonoBehaviour {

	public bool waveEffect = false;
	public float waveValue;
	public float waveAmplitude;
	public float wavePeriod;
	
	public bool jellyEffect = false;
	public Vector3 jellyValue;
	public Vector3 jellyScale = new Vector3(-0.1f, 0.2f, 0.0f);
	
	public static EffectsManager instance;
	// Use this for initialization
	void Awake () {
		instance = this;
		// Starts at the low end, so the yoyo tween in Start runs from -waveAmplitude to
		// +waveAmplitude.
		waveValue = -waveAmplitude;
	}
	void Start(){
		if(waveEffect){
			HOTween.To(this, wavePeriod, new TweenParms().Prop("waveValue", waveAmplitude, false).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo));
		}
		if(jellyEffect){
			HOTween.To(this, 1, new TweenParms().Prop("jellyValue", jellyScale, false).Ease(EaseType.EaseOutCubic).Loops(-1, LoopType.Yoyo));
		}
	}
}
