using UnityEngine;

public class networkUpdate : MonoBehaviour {
	
	//times per second that this object will update
	public float networkUpdateSec = 60f;
	
	private float networkCurrUpdate = 0f;
	
	private Transform thisTransform;
	private NetworkView thisNetworkView;
	
	void Awake () {
		thisTransform = transform;
		thisNetworkView = networkView;
	}
	
	// Use this for initialization
	void Start () {
		
		//if we are a client kill our collider, hinge joint, and rigidbody. we don't need these unless we are 
		//the server doing calculations.
		if (Network.isClient) {
			Destroy(gameObject.collider);
			Destroy(gameObject.hingeJoint);
			Destroy(gameObject.rigidbody);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Network.isServer) {
			networkCurrUpdate += Time.deltaTime;
			// Interval is 1/networkUpdateSec seconds, e.g. 60 gives about 0.0167s. At zero the
			// limit becomes infinity and nothing is sent.
			if(networkCurrUpdate >= (1/networkUpdateSec)) {
				// Resetting to zero drops any overshoot, so sends come slightly less often than
				// the target.
				networkCurrUpdate = 0;
				// Only rotation is sent, to every peer except this one.
				thisNetworkView.RPC("UpdateObjectRot", RPCMode.Others, thisTransform.rotation.eulerAngles);
			}
		}
	}
	
	[RPC] void UpdateObjectRot(Vector3 rot) {
		thisTransform.rotation = Quaternion.Euler(rot);
	}
}
