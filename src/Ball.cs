/*
 * Runs the networked match ball. Only the server simulates physics: clients destroy their own
 * rigidbody and collider in Start and follow the state the server sends through the UpdateBall
 * RPC. The server sends that state on a fixed period, and at once after each collision or reset.
 * It also checks whether the ball is grounded, scores goals and sends out kick and goal sounds.
 * Every peer places the blur trail objects behind the ball from the shared rigidbodyVelocity.
 */
using UnityEngine;
using System.Collections;


public class Ball : MonoBehaviour {

	public bool isGrounded;
	
	/// <summary>
	/// Trail objects. Index i sits at position minus velocity*i*blurBallsMultiplier. For example,
	/// with velocity (3,0,0) and multiplier 0.05, index 2 sits 0.3 units behind on x, and index 0
	/// sits on the ball.
	/// </summary>
	public Transform[] blurBalls;
	public float blurBallsMultiplier;
	
	bool isCharged;
	/// <summary>
	/// Sends per second, not seconds: the period is 1/networkUpdateSec, so the default 60 gives
	/// about 0.0167 s between state messages.
	/// </summary>
	public float networkUpdateSec = 60;
	float networkCurrUpdate = 0;
	
	/// <summary>
	/// A goal is only credited while this is non-null. After each credited goal it is copied into
	/// dummyLastPlayerHit and then cleared.
	/// </summary>
	public Player lastPlayerHit;
	public Player dummyLastPlayerHit;
	
	public Vector3 rigidbodyVelocity = Vector3.zero;

	/// <summary>
	/// Consecutive goals by the same scorer, starting at 1 for a fresh scorer.
	/// </summary>
	public int goalSpree = 1;
	
	public float rigidBodyAngularVelocity;
	
	RaycastHit hit;
	public static Ball instance;
	
	public Rigidbody thisRigidbody;
	public Transform  thisTransform;
	public NetworkView thisNetworkView;
	AudioSource thisAudio;
	int i;
	
	
	// Use this for initialization
	public void Awake (){
		// Static singleton: the most recently awakened Ball wins. Components are cached here so
		// Update does not look them up each frame.
		instance = this;
		thisRigidbody = rigidbody;
		thisTransform = transform;
		
		thisNetworkView = networkView;
		thisAudio = audio;
	}
	
	public void Start(){
		
		if(Network.isClient){
            
            Destroy(gameObject.rigidbody);
            Destroy(gameObject.collider);
		}

		// The multiplier is the menu clip's x plus 0.5. With x = 0.5 the mass is unchanged, and
		// with x = 1 it is scaled by 1.5. Bounciness below works the same way.
		thisRigidbody.mass *= MenuController.instance.ballWeightCliped.clipTopRight.x + 0.5f;
		collider.material.bounciness *= MenuController.instance.bouncinessCliped.clipTopRight.x + 0.5f;
		
		GA.API.Design.NewEvent("GameInfo:Special:Bounciness:" + collider.material.bounciness);
		GA.API.Design.NewEvent("GameInfo:Special:BallWeight:" + thisRigidbody.mass);
		
		// Lets GameManager clear the scorer and spree tracking through its ResetStatsPointer
		// delegate.
		GameManager.instance.ResetStatsPointer += ResetStats;
	}
	
	// Update is called once per frame
	void Update () {

		if(Network.isServer){
			// Clients never write this field here. On clients it comes only from UpdateBall,
			// because their rigidbody is destroyed.
			rigidbodyVelocity = thisRigidbody.velocity;
			
			Physics.Raycast(thisTransform.position, Vector3.down, out hit);
			// When the ray hits nothing, isGrounded keeps its previous value. Only a "Floor" hit
			// closer than 0.3 sets it true.
			if(hit.collider){
				if(hit.distance < 0.3f && hit.collider.tag == "Floor"){
					isGrounded = true;
				}else{
					isGrounded = false;
				}
			}
		}
		
		for(i = 0; i < blurBalls.Length; i++){
			blurBalls[i].position = thisTransform.position - rigidbodyVelocity * i * blurBallsMultiplier;
		}
		
		if(Network.isServer){//Send ball state to clients
			networkCurrUpdate += Time.deltaTime;
			if(networkCurrUpdate >= 1.0f/networkUpdateSec){//Period check
				// The timer is reset rather than reduced by one period, so any leftover time is
				// dropped. OnCollisionEnter also resets it after an immediate sync.
				networkCurrUpdate = 0;
				thisNetworkView.RPC("UpdateBall", RPCMode.Others, thisTransform.position, thisRigidbody.velocity, false, thisTransform.eulerAngles.z, thisRigidbody.angularVelocity.magnitude);
			}
		}
	}
	
	//Set values received from server
	[RPC]
	public void UpdateBall(Vector3 pos, Vector3 rv, bool immediate, float rotation, float angularVelocity){
		rigidbodyVelocity = rv;
		rigidBodyAngularVelocity = angularVelocity;
		thisTransform.position = pos;
		// Only the z rotation is applied, and the angular velocity is stored as a magnitude. The
		// ball is treated as spinning in the 2D plane.
		thisTransform.eulerAngles = Vector3.forward * rotation;
	}
	
	//Spawn ball in bottommost position and deactivate rigidbody
	public void ResetBallPosition(bool startGame){
		// The isKinematic check makes repeated calls ignored while a reset is already pending. For
		// example, a goal trigger and an out-of-bounds trigger in the same window start only one
		// reset.
		if(Network.isServer && !thisRigidbody.isKinematic){
			thisRigidbody.angularVelocity = Vector2.zero;
			thisRigidbody.velocity = Vector2.zero;
			thisRigidbody.isKinematic = true; //to stop goal collider triggers
			// The ball is parked far off to the side while kinematic, so it cannot touch any
			// trigger until it respawns.
			thisTransform.position = Vector3.right * 100000;
			StopCoroutine("_ResetBallPosition");
			StartCoroutine("_ResetBallPosition", startGame);
		}
	}
	
	/// <summary>
	/// At game start the ball waits one frame and respawns without a push. After a goal or
	/// out-of-bounds it waits a random 0.25 to 1 s and then gets a random impulse, each axis in
	/// [-1, 1].
	/// </summary>
	IEnumerator _ResetBallPosition(bool startGame){
		if(startGame){
			yield return null;
		}else{
			yield return new WaitForSeconds(Random.Range(0.25f, 1f));
		}
    
		thisTransform.position = Vector3.zero + Vector3.up * Random.Range(-0.75f, 0.75f);
		thisRigidbody.isKinematic = false;
		if(!startGame){
			thisRigidbody.AddForce(Vector3.right * Random.Range(-1f, 1f) + Vector3.up * Random.Range(-1f, 1f), ForceMode.Impulse);
		}
		
		// Sent with immediate set to true so clients snap to the respawn point without waiting for
		// the next periodic update.
		thisNetworkView.RPC("UpdateBall", RPCMode.Others, thisTransform.position, thisRigidbody.velocity, true , thisTransform.eulerAngles.z, thisRigidbody.angularVelocity.magnitude);
	}
	
	
	
	[RPC]
	public void PlayKickSound(bool b){
		if(b){
			thisAudio.maxDistance = 50;
			thisAudio.Play();
		}else{
			// A non-player hit scales the hearing range with speed: at speed 10 the range is 10*4
			// + 5 = 45. A player hit always uses 50.
			thisAudio.maxDistance = rigidbodyVelocity.magnitude*4 + 5;
			thisAudio.Play();
		}
			
	}
	
	[RPC]
	public void PlayGoalSound(int i){
		// The argument is compared with the local player's layer. -1 with layer 9, or 1 with layer
		// 10, plays cheers; any other pair plays the disappointed clip. Each peer reacts from its
		// own team's side.
		if(i == -1 && GameManager.instance.thisPlayer.thisGameObject.layer == 9 || i == 1 && GameManager.instance.thisPlayer.thisGameObject.layer == 10){
			AudioSource.PlayClipAtPoint(SoundManager.instance.cheers, CameraManager.instance.mainCamera.transform.position, 0.6f);
		}else{
			AudioSource.PlayClipAtPoint(SoundManager.instance.awwwww, CameraManager.instance.mainCamera.transform.position, 0.7f);
		}
	}

    public void OnCollisionEnter ( Collision c)
    {
		if(Network.isServer){
			// Layers 9 and 10 are the two player layers, the same ones PlayGoalSound and
			// PlayerGoals check.
			if(c.gameObject.layer == 9 || c.gameObject.layer == 10){
				thisNetworkView.RPC("PlayKickSound", RPCMode.All, true);
			}else{
				thisNetworkView.RPC("PlayKickSound", RPCMode.All, false);
			}
			networkCurrUpdate = 0;
			thisNetworkView.RPC("UpdateBall", RPCMode.Others, thisTransform.position, thisRigidbody.velocity, true, thisTransform.eulerAngles.z, thisRigidbody.angularVelocity.magnitude);
		}
    }
	
	void OnTriggerEnter(Collider c){
		if(Network.isServer && c.tag == "Gol"){
			
			AudioSource.PlayClipAtPoint(SoundManager.instance.baliza, thisTransform.position, 0.5f);

            ResetBallPosition(false);
			// The ball is always reset, but a goal only counts while the game is ready, time has
			// not passed maxTime, and either maxGols is 0 (no limit) or both scores are still
			// below it.
			if(GameManager.instance.isReady && GameManager.instance.currTime <= GameManager.instance.maxTime){
				if(GameManager.instance.maxGols == 0 || (GameManager.instance.maxGols != 0 && GameManager.instance.score1 < GameManager.instance.maxGols && GameManager.instance.score2 < GameManager.instance.maxGols)){
					if(lastPlayerHit != null){//Goal
						
						// A goal in baliza1 sends score +1 and goalSide -1, so PlayerGoals lists
						// it in the TeamB queue. Any other goal trigger sends -1 and goalSide 1,
						// which goes to TeamA.
						if(c.transform == GameManager.instance.baliza1){
							GameManager.instance.thisNetworkView.RPC("UpdateScore", RPCMode.All, 1);
							thisNetworkView.RPC("PlayGoalSound", RPCMode.All, 1);
							PlayerGoals.instance.thisNetworkView.RPC("AddPlayerGoal", RPCMode.All, lastPlayerHit.playerNameText.text, lastPlayerHit.thisGameObject.layer, -1);
							
						}else{
							PlayerGoals.instance.thisNetworkView.RPC("AddPlayerGoal", RPCMode.All, lastPlayerHit.playerNameText.text, lastPlayerHit.thisGameObject.layer, 1);
							GameManager.instance.thisNetworkView.RPC("UpdateScore", RPCMode.All, -1);
							
							thisNetworkView.RPC("PlayGoalSound", RPCMode.All, -1);
						}
						
						// If the same player scores three goals in a row, the spree goes 1, 2, 3,
						// and their best-spree stat is raised to 3.
						if(lastPlayerHit == dummyLastPlayerHit){
							goalSpree++;			
						}else{
							goalSpree = 1;
						}
						lastPlayerHit.playerStats.goals.total++;
						if(goalSpree > lastPlayerHit.playerStats.goalSpree.total){
							lastPlayerHit.playerStats.goalSpree.total = goalSpree;
						}
										
						
						dummyLastPlayerHit = lastPlayerHit;
						lastPlayerHit = null;		
					}
				}
			}//Goal
		}
		
		if(Network.isServer && c.tag == "OutOfBounds"){
			ResetBallPosition(false);
		}
	}
	
	/// <summary>
	/// Called through GameManager's ResetStatsPointer, which Start subscribes to.
	/// </summary>
	public void ResetStats(){
		lastPlayerHit = null;
		dummyLastPlayerHit = null;
		goalSpree = 1;
	}
}
