/*
 * Base for touch buttons that shrink while pressed. Start must run before the handlers, since it
 * sets thisTransform and the two scales they use.
 */
using UnityEngine;

public class GameButton : MonoBehaviour {
	private Vector3 normalSize;
	private Vector3 pressSize;

	private Transform thisTransform;
	
	public virtual void Start () 
	{
		// A gravity-free Rigidbody with a trigger collider lets the button register touches
		// without falling or colliding.
		Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
		collider.isTrigger = true;
		rigid.useGravity = false;
		
		normalSize = transform.localScale;
		// A scale of (1,1,1) becomes (0.9,0.9,0.9) while pressed.
		pressSize = normalSize * 0.9f;
		thisTransform = transform;
	}
	
	public virtual void OnPress () 
	{
		thisTransform.localScale = pressSize;
		
		AudioSource.PlayClipAtPoint(SoundManager.instance.click, Camera.main.transform.position);
	}

	public virtual void OnStay () 
	{
		
	}

	public virtual void OnMoveOut() 
	{
		thisTransform.localScale = normalSize;
	}
	
	public virtual void OnMoveIn () 
	{
		thisTransform.localScale = pressSize;
	}
	
	public virtual void OnRelease () 
	{
		thisTransform.localScale = normalSize;
	}

	public virtual void OnClick () 
	{
		thisTransform.localScale = normalSize;
	}
}
