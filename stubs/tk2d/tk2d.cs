// Stand-in for the 2D Toolkit: sprites, text meshes, clipped sprites and the sprite animator, no rendering.
using UnityEngine;

public class tk2dSpriteCollectionData {}

public class tk2dBaseSprite : MonoBehaviour {
	public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite {}

public class tk2dClippedSprite : tk2dBaseSprite {
	Vector2 clip = Vector2.one;
	// A clip edge, so each coordinate stays within 0..1.
	public Vector2 clipTopRight { get { return clip; } set { clip = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); } }
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
}

public class tk2dSpriteAnimationClip {
	public string name;
	public float fps = 15;
	public int frames = 1;
	public bool loop = true;
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	public tk2dSpriteAnimationClip CurrentClip { get; private set; }
	public float ClipFps;
	bool playing;
	float frame;

	public void Play(string name) {
		CurrentClip = System.Array.Find(clips, c => c.name == name);
		playing = CurrentClip != null;
		if (playing) ClipFps = CurrentClip.fps;
		frame = 0;
	}
	public void Stop() { playing = false; }
	public bool IsPlaying(string name) { return playing && CurrentClip.name == name; }

	/// <summary>
	/// Only a frame counter moves here: no sprite frame is shown and no completion event fires,
	/// unlike the toolkit's animator.
	/// </summary>
	void Update() {
		if (!playing) return;
		frame += ClipFps * Time.deltaTime;
		if (frame >= CurrentClip.frames) {
			if (CurrentClip.loop) frame %= CurrentClip.frames;
			else playing = false;
		}
	}
}
