/*
 * Runs one networked player avatar. The server simulates its physics, carries out input sent from
 * clients, picks its animations and facing, resolves ball contacts and sends its position to the
 * other peers by RPC. Clients destroy their rigidbody and collider and only apply the position,
 * side and animation they receive. Each frame Update raycasts down for the ground normal that Move
 * uses, and the collision callbacks keep isGrounded and hasDoubledJump current for Jump and
 * OnCollisionEnter. Each ball contact runs one of five kick routines, chosen by grounded state,
 * contact height and facing, and each of these pushes the ball through KickBall and may count
 * playerStats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Player : MonoBehaviour {
	/// <summary>
	/// Pairs a position with a velocity; UpdatePlayer stores each received update in the ppv
	/// instance.
	/// </summary>
	public struct PositionPlusVelocity
	{
		public Vector3 pos;
		public Vector3 velocity;
	}

	/// <summary>
	/// Seconds since the last periodic UpdatePlayer send; it is reset after each send and on each
	/// collision-driven send.
	/// </summary>
	private float networkCurrUpdate;
	/// <summary>
	/// Sends per second: at 60 the server sends once networkCurrUpdate reaches 1/60, about 0.0167
	/// s.
	/// </summary>
	public float networkUpdateSec = 60;
	
	public string currSide{get;
	set;}
	
	public float moveSpeed = 13;
	public float airSpeed = 6;
	public float jumpSpeed = 5;
	
	public float groundKick = 0.4f;
	public float airKick = 0.85f;
	
	public float runAnimVel = 15;
	/// <summary>
	/// Set once an air jump is used; floor contact below the player or any ball touch clears it.
	/// </summary>
	private bool hasDoubledJump;
	private bool isGrounded;
	
	public tk2dSprite sprite;
	private Transform spriteTransform;
	public tk2dSpriteAnimator spriteAnimator;
	public Collider headCollider;
	
	private Vector3 lastVelocity;
	public tk2dTextMesh playerNameText;
	
	public float maxCantRotateTime = 1;
	/// <summary>
	/// Time since a kick last turned the sprite; Update turns by velocity only after this passes
	/// maxCantRotateTime.
	/// </summary>
	private float currCantRotateTime;
	
	public bool isBot;
	
	private Rigidbody thisRigidbody;
	private Transform thisTransform;
	
	public NetworkView thisNetworkView;
	public GameObject thisGameObject;
	public NetworkPlayer thisPlayer{get;
	set;}

	PositionPlusVelocity ppv = new PositionPlusVelocity();
	private Vector3 dummyVector3 = Vector3.zero;
	private int rnd;
	private float random;

	public Statistics playerStats = new Statistics();
	private int airSpree;

	/// <summary>
	/// Latest downward raycast from Update; Move uses its normal as the ground slope.
	/// </summary>
	RaycastHit hit;

	void Awake()
	{
		thisRigidbody = rigidbody;
		thisTransform = transform;
		thisNetworkView = networkView;
		thisGameObject = gameObject;
		
		spriteTransform = sprite.transform;
	}

	void Start()
	{
		// Clients run no physics for this player; the server's UpdatePlayer sends set their
		// position.
		if(Network.isClient)
		{
			Destroy(gameObject.rigidbody);
			Destroy(gameObject.collider);
		}
		
		// Layer 9 starts facing right and any other layer starts left; SetPlayer later turns layer
		// 10 left through SetSide.
		if(gameObject.layer == 9)
			currSide = "right";
		else
			currSide = "left";
		
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "idle");
		
		// GameManager uses these events to make every player instance report, reset or recolor at
		// once.
		GameManager.instance.SendStatsPointer += SendStats;
		GameManager.instance.ResetStatsPointer += ResetStats;
		GameManager.instance.InitSetupPointer += SetPlayerColor;
	}

	void Update()
	{
		// Refreshes hit each frame, up to 16384 units below, so Move in FixedUpdate sees the
		// latest ground normal.
		Physics.Raycast(thisTransform.position, Vector3.down, out hit, 16384);
		
		if(!isBot && Input.GetButtonDown("Jump"))
			PressedJump();

		if(Network.isServer)
		{
			currCantRotateTime += Time.deltaTime;
			
			// Idle and run clips start only when no kick or jump clip is playing, under either its
			// plain or Avatar name, so those clips finish.
			if(!spriteAnimator.IsPlaying("chuto")
			&& !spriteAnimator.IsPlaying("saltar")
			&& !spriteAnimator.IsPlaying("picar")
			&& !spriteAnimator.IsPlaying("chutoAvatar")
			&& !spriteAnimator.IsPlaying("saltarAvatar")
			&& !spriteAnimator.IsPlaying("picarAvatar")
			)
			{
				if(Mathf.Abs(rigidbody.velocity.x) < 0.25f)
				{
					if(thisRigidbody.velocity.y < 0.01f && isGrounded && !spriteAnimator.IsPlaying("idle") && !spriteAnimator.IsPlaying("idleAvatar"))
						thisNetworkView.RPC("PlayAnimation", RPCMode.All, "idle");
				}
				else
				{
					if(isGrounded && !spriteAnimator.IsPlaying("correr") && !spriteAnimator.IsPlaying("correrAvatar"))
						thisNetworkView.RPC("PlayAnimation", RPCMode.All, "correr");
				}
			}
			
			// Run speed follows horizontal speed: at velocity.x 2 this gives max(10, 14) = 14 fps,
			// while other clips keep their own fps.
			if(spriteAnimator.IsPlaying("correr") || spriteAnimator.IsPlaying("correrAvatar"))
				runAnimVel = Mathf.Max(10, Mathf.Abs(rigidbody.velocity.x*7));
			else
				runAnimVel = spriteAnimator.CurrentClip.fps;
			
			spriteAnimator.ClipFps = runAnimVel;
			
			lastVelocity = thisRigidbody.velocity;
			
			// The 0.01 dead zone stops flicking at rest, and the lockout lets a kick's own SetSide
			// hold for maxCantRotateTime.
			if(thisRigidbody.velocity.x < -0.01f && currCantRotateTime > maxCantRotateTime)
				thisNetworkView.RPC("SetSide", RPCMode.All, -1);
			else if(thisRigidbody.velocity.x > 0.01f && currCantRotateTime > maxCantRotateTime)
				thisNetworkView.RPC("SetSide", RPCMode.All, 1);
			
			networkCurrUpdate += Time.deltaTime;
			if(networkCurrUpdate >= 1f/networkUpdateSec)
			{
				networkCurrUpdate = 0f;
				thisNetworkView.RPC("UpdatePlayer", RPCMode.Others, thisTransform.position, thisRigidbody.velocity, false);
			}
		}
		else
		{
			// Clients apply runAnimVel too, but only the server branch changes it.
			spriteAnimator.ClipFps = runAnimVel;
		}
	}
	
	void FixedUpdate()
	{
		if(isBot)
		{
			// A bot runs only on the server, and only when it is mapped to the server's own
			// NetworkPlayer.
			if(Network.player == thisPlayer && Network.isServer)
			{
				// Move chance: with score1 - score2 = 2 on layer 9, random = 2, then 7 - 4 = 3,
				// and Range(0,3) gives 0 to 2, so the bot moves two times in three. Layer 10 flips
				// the sign, so the side that is behind moves more often.
				random = (GameManager.instance.score1 - GameManager.instance.score2);
	
				if(thisGameObject.layer == 10)
					random *=-1;
					
				random = Mathf.Clamp((7 - (random*2)), 2, 100);
				
				rnd = UnityEngine.Random.Range(0, (int)random);
				
				if(rnd>0)
					Move(Mathf.RoundToInt((Ball.instance.thisTransform.position-thisTransform.position).normalized.x));
	
				// Jump chance: layer 9 negates here, so layer 9 leading by 2 gets 15 + 2 = 17 and
				// a one-in-17 chance. If the clamp gives 0, Range(0,0) returns 0 and the bot jumps
				// whenever the ball test passes.
				random = ( GameManager.instance.score1  - GameManager.instance.score2);

				if(thisGameObject.layer == 9)
					random *=-1;


				random =  Mathf.Clamp(( 15 - random), 0, 50);

				rnd = UnityEngine.Random.Range(0, (int)random);
	
	
				// Jumps only when the ball is above, not falling fast, and the bot is not already
				// rising.
				if((Ball.instance.thisTransform.position.y > thisTransform.position.y) && (Ball.instance.thisRigidbody.velocity.y > -1) && (thisRigidbody.velocity.y < 1) && rnd==0)
					Jump(Network.player);
			}
		}		
		else
		{
			// Input is read only on the instance this peer owns; PressedMove passes it on to the
			// server when needed.
			if(Input.GetButton("Horizontal") && Network.player == thisPlayer)
				PressedMove(Input.GetAxisRaw("Horizontal"));
		}
		
	}
	
	[RPC]
	public void UpdateTimmer(float f, int maxtime)
	{
		GameManager.instance.currTime = f;
		GameManager.instance.maxTime = maxtime;
		if(SoundManager.instance.somAmbiente.volume == 0)
		{
			SoundManager.instance.PlaySomAmbiente();
		}
	}
	
	[RPC]
	public void UpdatePlayer(Vector3 pos, Vector3 rv, bool immediate)
	{
		if(immediate)
		{
			thisTransform.position = pos;
		}
		
		ppv.pos = pos;
		ppv.velocity = rv;

		thisTransform.position = pos;
	}
	
	[RPC]
	public void SetPlayer(NetworkPlayer player, int layer, bool _isBot, float _size)
	{		
		// Runs on every peer and sets size, bot flag, layer and owner before anything reads them.
		GameManager.instance.playerSize = _size;
		isBot = _isBot;
		thisGameObject.layer = layer;
		thisPlayer = player;
		
		// Only the owning peer sets the name, buffered so later joiners also get it. A human owner
		// also becomes GameManager's local player, which PlayAnimation and SetPlayerColor check.
		if(Network.player == player)
		{
			if(isBot)
				thisNetworkView.RPC("SetName", RPCMode.AllBuffered, "BotPlayer");
			else
			{
				thisNetworkView.RPC("SetName", RPCMode.AllBuffered, GameManager.instance.playerName);
				
				GameManager.instance.thisPlayer = this;
			}
		}
		
		// Scale is (0.4, 0.4, 1) times size, so size 2 gives (0.8, 0.8, 2).
		dummyVector3.Set(0.4f,0.4f,1);
		
		thisTransform.localScale = dummyVector3*_size;
		SetPlayerColor();

		if(layer==10)
			thisNetworkView.RPC("SetSide", RPCMode.All, -1);
		
		if(!GameManager.instance.toggleNames)
		{
			playerNameText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Gives the full team color to the local player's own instance and to opponents, and 40%
	/// brightness to teammates; while GameManager has no local player, every other instance is
	/// dimmed.
	/// </summary>
	void SetPlayerColor()
	{
		Color teamColor;
		
		if(thisGameObject.layer == 9)
			teamColor = GameManager.instance.player1Color;
		else
			teamColor = GameManager.instance.player2Color;

		if(this == GameManager.instance.thisPlayer || (GameManager.instance.thisPlayer != null && thisGameObject.layer != GameManager.instance.thisPlayer.thisGameObject.layer))
			sprite.color = teamColor;
		else
			sprite.color = teamColor*new Color(0.4f, 0.4f, 0.4f, 1f);
		
		playerNameText.color = sprite.color;
	}
	
	[RPC]
	public void SetName(string name)
	{
		playerNameText.text = name;
		
		if(!NetworkManager.instance.playersList.Contains(thisGameObject))
			NetworkManager.instance.playersList.Add(thisGameObject);
		
		LobbyController.instance.UpdateList();

		for(int i = 0; i < playerStats.allStatistics.Length; i++)
		{
			playerStats.allStatistics[i].name = playerNameText.text;
			
			if(gameObject.layer == 9)
				playerStats.allStatistics[i].teamColor = GameManager.instance.ColorToHex(GameManager.instance.player1Color) + "FF";
			else
				playerStats.allStatistics[i].teamColor = GameManager.instance.ColorToHex(GameManager.instance.player2Color) + "FF";
		}
	}

	public void SendStats()
	{
        // Gives this player's totals to StatsMenu, which keeps the highest total per category.
        StatsMenu.instance.CompareStatistics(playerStats);
    }

    public void ResetStats()
	{
		for(int i = 0; i < playerStats.allStatistics.Length; i++)
			playerStats.allStatistics[i].total = 0;
		airSpree = 0;
	}
	
	public void ShowHideName(bool b)
	{
		playerNameText.gameObject.SetActive(b);
	}
	
	[RPC]
	public void SetSide(int side)
	{
		if(side > 0)
			currSide = "right";
		else
			currSide = "left";
	
		// Clamp01 maps 1 to 180 degrees and -1 to 0, so facing right means spriteTransform.right.x
		// is -1, which the kick checks compare against.
		spriteTransform.rotation = Quaternion.Euler(0f, Mathf.Clamp01(side)*180f, 0f);
	}

	public void PressedMove(float side)
	{
		if(Network.isServer)
		{
			Move(Mathf.RoundToInt(side));
		}
		else
		{
			thisNetworkView.RPC("Move", RPCMode.Server, Mathf.RoundToInt(side));
		}
	}

	[RPC]
	public void Move(int side)
	{
		if(isGrounded)
		{
			// On the ground the force follows the slope: the normal is turned 90 degrees about z
			// and multiplied by -side, so a flat normal (0,1,0) gives (side,0,0) times moveSpeed.
			thisRigidbody.AddForce((Quaternion.AngleAxis(90f, Vector3.forward)*hit.normal)*(-side)*moveSpeed);
		}
		else
		{
			thisRigidbody.AddForce(Vector3.right*side*airSpeed);
		}
	}
	

	public void PressedJump()
	{
		if(Network.isServer)
			Jump(Network.player);
		else
			thisNetworkView.RPC("Jump", RPCMode.Server, Network.player);
	}
	
	[RPC]
	public void Jump(NetworkPlayer player)
	{
		if(thisPlayer == player)
		{
			if(!hasDoubledJump)
			{
				if(isGrounded)
				{
					thisRigidbody.AddForce(Vector3.up*jumpSpeed, ForceMode.Impulse);
				}
				else
				{
					dummyVector3.Set(rigidbody.velocity.x*0.5f, rigidbody.velocity.y*0.25f, 0);
					
					thisRigidbody.velocity = dummyVector3;
					thisRigidbody.AddForce(Vector3.up*jumpSpeed*0.9f, ForceMode.Impulse);
				}
				
				thisNetworkView.RPC("PlayAnimation", RPCMode.All, "saltar");
			}
			
			if(!isGrounded)
				hasDoubledJump = true;
		}
	}
	
	[RPC]
	public void PlayAnimation(string animation)
	{
		// Stop makes the clip restart; the local player's own instance plays the Avatar-named
		// clip.
		spriteAnimator.Stop();
		if(GameManager.instance.thisPlayer == this)
			spriteAnimator.Play(animation+"Avatar");
		else
			spriteAnimator.Play(animation);
	}
	
	void OnCollisionEnter(Collision c)
	{
		if(Network.isServer)
		{
			if(c.gameObject.tag == "Ball")
			{
				// Any ball touch restores the air jump.
				hasDoubledJump = false;

				if(isGrounded) //chute no chao;
				{
					// A point 0.17 above the pivot splits foot contact from head contact;
					// OnDrawGizmos marks that point.
					if(c.gameObject.transform.position.y < transform.position.y + 0.17f)
					{
						// A ball on the side toward the target goal gets ChutoChao; any other ball
						// gets ToqueCalcanhar.
						if(Mathf.Sign(GetDestinationVector().x) == Mathf.Sign((c.transform.position-thisTransform.position).x))
							ChutoChao();
						else
							ToqueCalcanhar(c.collider);
					}
					else
					{
						Cabecada();
					}
				}
				else //chute no ar;
				{
					// When facing the target goal, a low contact kicks and a high one heads; when
					// facing away, a high contact calls PontapeBicicleta.
					if(spriteTransform.right.x == -Mathf.Sign(GetDestinationVector().x))
					{
						if(c.gameObject.transform.position.y < thisTransform.position.y + 0.17f)
							ChutoAr(c.collider);
						else
							Cabecada();
					}
					else
					{
						if(c.gameObject.transform.position.y < thisTransform.position.y + 0.17f)
							ChutoAr(c.collider);
						else
							PontapeBicicleta(c.collider);
					}
				}
			}
			
			// Every collision resets the send timer and sends an immediate position update.
			networkCurrUpdate = 0;
			thisNetworkView.RPC("UpdatePlayer", RPCMode.Others, thisTransform.position, thisRigidbody.velocity, true);
		}
	}
	
	void ChutoChao()
	{
		thisRigidbody.AddForce(Vector3.up*jumpSpeed*0.75f, ForceMode.Impulse);
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "chuto");
		
		// Example: destination (10,-1,0) plus (0,4,0), times groundKick 0.4, gives an impulse of
		// (4,1.2,0), after the ball's velocity is halved.
		KickBall((GetDestinationVector()+Vector3.up*4)*groundKick, 0.5f);
		
		// The forward push is smaller when already facing the goal and larger when turning toward
		// it.
		if(Mathf.Sign(GetDestinationVector().x) == -spriteTransform.right.x)
			thisRigidbody.AddForce(Vector3.right*0.5f*Mathf.Sign(GetDestinationVector().x), ForceMode.Impulse);
		else
			thisRigidbody.AddForce(Vector3.right*0.75f*Mathf.Sign(GetDestinationVector().x), ForceMode.Impulse);
		
		thisNetworkView.RPC("SetSide", RPCMode.All, (int) Mathf.Sign(GetDestinationVector().x));
		
		currCantRotateTime = 0;

		ChangeStats(ref playerStats.totalKicks, playerStats.totalKicks.total+1);
	}

	void ChutoAr(Collider c)
	{
		thisRigidbody.velocity *= 0.25f;
		thisRigidbody.AddForce(Vector3.up*jumpSpeed*0.5f, ForceMode.Impulse);
		// Ball contact is turned off briefly so the same touch doesn't trigger again.
		DeactivateCollision(c);
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "chuto");
		
		KickBall((GetDestinationVector()+Vector3.up)*airKick, 0.1f);
		
		thisRigidbody.AddForce(Vector3.right*0.5f*-spriteTransform.right.x, ForceMode.Impulse);
		
		thisNetworkView.RPC("SetSide", RPCMode.All, (int) Mathf.Sign(GetDestinationVector().x));
		
		currCantRotateTime = 0;

		ChangeStats(ref playerStats.totalKicks, playerStats.totalKicks.total+1);
		
		setAirSpree();
	}
	
	void ToqueCalcanhar(Collider c)
	{
		DeactivateCollision(c);
		
		thisRigidbody.velocity *= 0.5f;
		thisRigidbody.AddForce(Vector3.right*0.5f*-spriteTransform.right.x, ForceMode.Impulse);
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "picar");

		// Straight-up lob with the ball's velocity cleared; it counts no stats.
		KickBall(Vector3.up*6f*groundKick, 0);
	}

	void PontapeBicicleta(Collider c)
	{
		thisRigidbody.velocity *= 0.25f;
		thisRigidbody.AddForce(Vector3.up*jumpSpeed*0.5f, ForceMode.Impulse);
		DeactivateCollision(c.collider);
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "pontapeBicicleta");
		
		// Range(1,8) gives 1 to 7, so random is 0.1 to 0.7; the kick becomes 1.1 to 1.7 times as
		// strong, with that much lift.
		random = UnityEngine.Random.Range(1, 8)*0.1f;
		KickBall(GetDestinationVector()*airKick*(1+random) + Vector3.up*random, 0);
		
		ChangeStats(ref playerStats.totalKicks, playerStats.totalKicks.total+1);
		
		ChangeStats(ref playerStats.bikeKick, playerStats.bikeKick.total+1);
		
		setAirSpree();
	}

	void Cabecada()
	{
		thisRigidbody.velocity *= 0.25f;
		thisRigidbody.AddForce(Vector3.up*jumpSpeed*0.75f, ForceMode.Impulse);
		// Passing 1 keeps the ball's velocity and adds a quarter-strength push.
		KickBall((GetDestinationVector()+Vector3.up)*groundKick*0.25f, 1);
		thisNetworkView.RPC("PlayAnimation", RPCMode.All, "saltar");
		

		ChangeStats(ref playerStats.header, playerStats.header.total+1);
		
		setAirSpree();
	}

	void KickBall(Vector3 force, float currVelocity)
	{
		Ball.instance.thisRigidbody.velocity *= currVelocity;
		Ball.instance.thisRigidbody.AddForce(force, ForceMode.Impulse);
		Ball.instance.thisRigidbody.AddTorque(Vector3.forward*-Mathf.Sign(force.x)*500, ForceMode.Impulse);
		Ball.instance.lastPlayerHit = this;
	}

	void setAirSpree()
	{
		airSpree++; 
		
		if(airSpree> playerStats.airSpree.total )
		{
			ChangeStats(ref playerStats.airSpree, airSpree);
		}
	}
	
	void ChangeStats(ref StatisticsFields stat, int _total)
	{
		if (GameManager.instance.isReady)
        {
			stat.total = _total;
        }
	}

	Vector3 GetDestinationVector()
	{
		// Layer 9 aims at baliza2 and any other layer at baliza1.
		if(thisGameObject.layer == 9)
			return GameManager.instance.baliza2.position - thisTransform.position;
		else
			return GameManager.instance.baliza1.position - thisTransform.position;
	}
	
	void DeactivateCollision(Collider c2)
	{
		StartCoroutine(_DeactivateCollision(c2));
	}
	
	IEnumerator _DeactivateCollision(Collider c2)
	{
		
		// The body and head colliders ignore the ball for 0.15 s, then collide with it again.
		Physics.IgnoreCollision(collider, c2, true);
		Physics.IgnoreCollision(headCollider, c2, true);
		
		yield return new WaitForSeconds(0.15f);
		
		Physics.IgnoreCollision(collider, c2, false);
		Physics.IgnoreCollision(headCollider, c2, false);
	}
	
	void OnCollisionStay(Collision c)
	{
		if(Network.isServer)
		{
			if(c.collider.tag == "Floor")
			{
				// Floor counts only when it lies below the player; it then also restores the air
				// jump and resets the spree.
				if(c.transform.position.y < thisTransform.position.y)
				{
					hasDoubledJump = false;
					isGrounded = true;
					airSpree = 0;
				}
			}
		}
	}
	
	void OnCollisionExit(Collision c)
	{
		if(Network.isServer)
		{
		
			// Leaving any non-ball collider clears isGrounded; OnCollisionStay sets it again on
			// the next physics step if floor contact remains.
			if(c.collider.tag != "Ball")
				isGrounded = false;
		}
	}
	
	void OnTriggerStay(Collider c)
	{
		if(Network.isServer)
		{
			if(c.collider.tag == "GetOut")
			{
				// Stops the player and throws it out of the GetOut zone with some lift: toward +x
				// for baliza1's zone, toward -x otherwise.
				thisRigidbody.velocity = Vector3.zero;
				
				if(c.transform.parent == GameManager.instance.baliza1)
					thisRigidbody.AddForce(Vector3.right*3 + Vector3.up*1.5f, ForceMode.Impulse);
				else
					thisRigidbody.AddForce(-Vector3.right*3 + Vector3.up*1.5f, ForceMode.Impulse);
			}
		}
	}
	
	void OnPlayerDisconnected(NetworkPlayer player)
	{
		if(Network.isServer)
		{
			if(player == thisPlayer)
			{
				// Removes buffered RPCs such as SetName before destroying the player on all peers.
				Network.RemoveRPCs(thisNetworkView.viewID);
				Network.Destroy(gameObject);
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position + Vector3.up*0.17f, 0.01f);
	}
}
