using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip click;
	public AudioClip cheers;
	public AudioClip awwwww;
	public AudioClip baliza;
	//ambient crowd, silent (volume 0) until a match plays
	public AudioSource somAmbiente;

	public static SoundManager instance;

	void Awake () {
		instance = this;
	}

	public void PlaySomAmbiente(){
		somAmbiente.volume = 1;
		somAmbiente.Play();
	}
}
