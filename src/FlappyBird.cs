/*
 * Drives one bird's state, physics forces, tilt, skin, sounds and collisions. Update compares
 * Constants.gameState with its own copy and zeroes both sub-state counters whenever the state
 * changes, so each state's setup block runs once per entry; FixedUpdate uses its own counter for
 * rigidbody setup. Jump only marks BIRD_JUMP_START, and FixedUpdate then applies the force, moves
 * to BIRD_JUMP, and moves to BIRD_JUMP_FINISH once velocity points straight down. The local bird
 * (MY_BIRD) reads keys, moves the camera and reports jumps and deaths in multiplayer, while a
 * remote bird replays y positions queued by delay_Jump.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlappyBird : MonoBehaviour {
	public float BIRD_START_POS_X;
	public float BIRD_PLAY_POS_X = -3.0f;
	
	/// <summary>
	/// When false, the bird ignores input, coins and collisions and instead replays queued jumps.
	/// </summary>
	public bool MY_BIRD = true;
	private const float BIRD_ROTATION_UP_SPEED = 5f;
	private const float BIRD_ROTATION_SPEED = 2.5f;
	private const float BIRD_UP_POS_Y = 7.5f;
	private const float BIRD_MOVE_UPDATE_TIME = 0.02f;
	private const float BIRD_UPVECTOR_MAX_ROTATION = 84.0f;
	private const string BIRD_ANIMATION_FLAGNAME = "isDie";

	public GameObject birdBody;

	public enum BirdSound { JUMP = 0, DEAD, LEVEL, COIN, NONE = 100, }

	/// <summary>
	/// Once BIRD_DIE is set, BirdDead and BirdWinResult return early and Update stops handling
	/// jumps, so death is final until Init resets the bird to idle.
	/// </summary>
	public eBirdState currentBirdState = eBirdState.BIRD_IDLE;
	private eGameState currentGameState = eGameState.NONE;
	private int currentBirdSkin = 0;
	private float gameTime = 0.0f;
	private float resultTime = 0.0f;
	private float currentRotateValue = 0.0f;
	/// <summary>
	/// The down and jump forces are overwritten by the level table on each entry to GAME_PAUSE.
	/// </summary>
	private float birdDownForce = 40.0f;
	private float birdJumpForce = 780.0f;
	/// <summary>
	/// Holds the y position of the last jump; the red skin only tilts while at or above it.
	/// </summary>
	private float jumpPositionY = 0.0f;
	private float dieDownSpeed = 25.0f;

	private Transform myTransform;
	private Rigidbody myRigidbody;
	private GameManager myGameMgr;
	private Animator birdAnimator;
	private Quaternion birdBaseRotate = Quaternion.identity;
	/// <summary>
	/// First-in, first-out queue of y positions; Update consumes at most one entry per 0.05 s.
	/// </summary>
	private List<float> mJumpList = new List<float>();
		
	private AudioSource jumpSound;
	private AudioSource deadSound;
	private AudioSource coinSound;

	void Awake() {
		myTransform = transform;
		myRigidbody = myTransform.GetComponent<Rigidbody>();
		// Camera.main must carry a GameManager; without it, Update and FixedUpdate do nothing.
		myGameMgr = Camera.main.GetComponent<GameManager>();
		birdAnimator = birdBody.GetComponent<Animator>();
		birdBaseRotate = birdBody.transform.localRotation;
		AudioSource[] audioSource = myTransform.GetComponentsInChildren<AudioSource>();
		
		foreach (AudioSource source in audioSource) {
			// The fields stay null if no child clip has a matching name, and OnPlaySound
			// null-checks only the coin sound.
			if( source.clip.name == "Jump_1" ) {
				jumpSound = source;
			}
			if( source.clip.name == "Dead_1" ) {
				deadSound = source;
			}
			if( source.clip.name == "Coin" ) {
				coinSound = source;
			}
		}
	}

	void Start () {
		Init();
	}

	/// <summary>
	/// Init runs from Start and again once on each entry to GAME_READY. It resets state, timers and
	/// the jump queue, puts the bird at the start x with gravity off, and restores its facing.
	/// </summary>
	void Init() {
		myRigidbody.useGravity = false;
		myTransform.localPosition = new Vector3(BIRD_START_POS_X, 10.4f, 0f);
		ChangeSkin(eBirdSkin.BIRD_RED);
		currentBirdState = eBirdState.BIRD_IDLE;
		Constants.birdMgrSubState = 0;
		currentRotateValue = 0.0f;
		jumpPositionY = 0.0f;
		currentGameState = eGameState.NONE;
		SUB_STATE_VALUE = 0;
		SUB_STATE_FIXEDUPDATE_VALUE = 0;
		gameTime = 0.0f;
		resultTime = 0.0f;
		mJumpList.Clear ();
		jumpTime = 0.0f;
		RotateForward();
	}

	public void setLocalPosition(float y) {
		myTransform.localPosition = new Vector3(BIRD_PLAY_POS_X, y, 0f );
	}

	/// <summary>
	/// Queues a remote jump position for Update to play back.
	/// </summary>
	public void delay_Jump (float y) {
		mJumpList.Add (y);
	}
		
	/// <summary>
	/// Jump applies no force here; the force comes in the next FixedUpdate. The red and blue skins
	/// reset their rotation, and the red skin then tilts -20 degrees on z.
	/// </summary>
	public void Jump() {
		currentBirdState = eBirdState.BIRD_JUMP_START;
		OnPlaySound(BirdSound.JUMP);
		jumpPositionY = transform.localPosition.y;
		if (currentBirdSkin == eBirdSkin.BIRD_RED || currentBirdSkin == eBirdSkin.BIRD_BLUE) {
			RotateForward ();
		}
		if (currentBirdSkin == eBirdSkin.BIRD_RED) {
			myTransform.Rotate (new Vector3 (0f, 0f, -20f));
		}
	}
	
	public void JumpFinish() {
		currentBirdState = eBirdState.BIRD_JUMP_FINISH;
	}

	/// <summary>
	/// Runs every frame in BIRD_JUMP_FINISH. The red skin adds 2.5 degrees per frame while clamping
	/// its running total at 84. After 33 frames the bird has turned 82.5 degrees, and on frame 34
	/// the total reaches 85, is clamped, and no rotation is applied, so its tilt stops at 82.5.
	/// </summary>
	public void JumpFinish_Update() {
		if (currentBirdSkin == eBirdSkin.BIRD_ORANGE) {
			myTransform.Rotate(new Vector3(0f, 5f, 0f));
		} else if (currentBirdSkin == eBirdSkin.BIRD_PURPLE) {
			myTransform.Rotate(new Vector3(0f, 0f, 5f));
		} else if (currentBirdSkin == eBirdSkin.BIRD_RED) {
			if (jumpPositionY <= transform.localPosition.y) {
				currentRotateValue += BIRD_ROTATION_SPEED;
				if (currentRotateValue >= BIRD_UPVECTOR_MAX_ROTATION) {
					currentRotateValue = BIRD_UPVECTOR_MAX_ROTATION;
				}
				else {
					myTransform.Rotate(new Vector3(0f, 0f, BIRD_ROTATION_SPEED));
				}
			}
		}
	}
	
	/// <summary>
	/// The guard lets repeated wall or ground hits kill the bird only once. Turning gravity on and
	/// the trigger off lets the body fall and land on the ground physically.
	/// </summary>
	public void BirdDead() {
		if (currentBirdState == eBirdState.BIRD_DIE)
			return;
		currentBirdState = eBirdState.BIRD_DIE;
		OnPlaySound(BirdSound.DEAD);
		myRigidbody.useGravity = true;
		myTransform.collider.isTrigger = false;
		if( MY_BIRD ) {
			Camera.main.GetComponent<CameraShake>().shake = 0.3f;
			Camera.main.GetComponent<CameraShake>().isShake = true;
			if( Constants.gameType == eGameType.GAME_MULTIPLAY ) {
				// PLAYER_POSITION carries score, whether this is a jump, game time and y. Here the
				// jump flag is false, so the message reports a stop rather than a jump; the game
				// time marks it as new even when the bird never jumped.
				RoomConnector.Instance.SendMessageToAll((int)ePacketType.PLAYER_POSITION, myGameMgr.GetScore (), false, gameTime, myTransform.localPosition.y);
			}
		}
		myRigidbody.AddForce(Vector3.down * 900.0f);
		myRigidbody.AddForce(Vector3.left * 250.0f);
	}

	/// <summary>
	/// Ends the bird like BirdDead, but without the sound, the camera shake or the push down and
	/// left.
	/// </summary>
	public void BirdWinResult() {
		if (currentBirdState == eBirdState.BIRD_DIE)
			return;
		currentBirdState = eBirdState.BIRD_DIE;
		myRigidbody.useGravity = true;
		myTransform.collider.isTrigger = false;
		if( MY_BIRD ) {
			if( Constants.gameType == eGameType.GAME_MULTIPLAY ) {
				RoomConnector.Instance.SendMessageToAll((int)ePacketType.PLAYER_POSITION, myGameMgr.GetScore (), false, gameTime, myTransform.localPosition.y);
			}
		}
	}

	/// <summary>
	/// One-shot counters for Update and FixedUpdate; the value 0 means the current state's setup
	/// has not run yet.
	/// </summary>
	private int SUB_STATE_VALUE;
	private int SUB_STATE_FIXEDUPDATE_VALUE;
	private float jumpTime = 0;
	public float updateTime = 0;
	private float atherTime = 0;
	
	void Update() {
		if( myGameMgr != null ) {
			// Zeroing both counters here also re-arms FixedUpdate's setup, because FixedUpdate
			// never resets its own counter.
			if (currentGameState != Constants.gameState) {
				SUB_STATE_VALUE = 0;
				SUB_STATE_FIXEDUPDATE_VALUE = 0;
				currentGameState = Constants.gameState;
			}
			switch (currentGameState) {
			case eGameState.GAME_READY:
				if (SUB_STATE_VALUE == 0) {
					Init();
					birdAnimator.SetBool(BIRD_ANIMATION_FLAGNAME, false);
					SUB_STATE_VALUE ++;
				}
				break;
			case eGameState.GAME_PAUSE:
				if (SUB_STATE_VALUE == 0) {
					if( !MY_BIRD ) {
						myTransform.collider.isTrigger = true;
					}
					currentBirdState = eBirdState.BIRD_IDLE;
					// Every level gets 42 and 735 except GAME_INFERNO, which falls faster and
					// jumps harder.
					if( Constants.gameLevel == eGameLevel.GAME_EASY ) {
						birdDownForce = 42f;
						birdJumpForce = 735f;
					} else if( Constants.gameLevel == eGameLevel.GAME_NORMAL ) {
						birdDownForce = 42f;
						birdJumpForce = 735f;
					} else if( Constants.gameLevel == eGameLevel.GAME_HELL ) {
						birdDownForce = 42f;
						birdJumpForce = 735f;
					} else if( Constants.gameLevel == eGameLevel.GAME_INFERNO ) {
						birdDownForce = 55f;
						birdJumpForce = 844f;
					} else if( Constants.gameLevel == eGameLevel.GAME_MUTIPLAY ) {
						birdDownForce = 42f;
						birdJumpForce = 735f;
					} else {
						birdDownForce = 42f;
						birdJumpForce = 735f;
					}
					if( Constants.gameType == eGameType.GAME_MULTIPLAY ) {
						if( MY_BIRD ) {
							ChangeSkin(Constants.multiBirdSkin);
						} else {
							ChangeSkin(Constants.multiOtherBirdSkin);
						}
					} else {
						ChangeSkin_Random(); 
					}
					birdAnimator.SetBool(BIRD_ANIMATION_FLAGNAME, false);
					myTransform.localPosition = new Vector3(BIRD_PLAY_POS_X, 10.4f, 0f);
					RotateForward();
					gameTime = 0.0f;
					updateTime = 0;
					SUB_STATE_VALUE ++;
				}
				break;

			case eGameState.GAME_PLAY:
			case eGameState.GAME_RESULT:
				// PLAY and RESULT share this case. gameTime is set to zero on the first PLAY frame
				// and advances only during PLAY.
				if( Constants.gameState == eGameState.GAME_PLAY) {
					if (SUB_STATE_VALUE == 0) {
						gameTime = 0.0f;
						SUB_STATE_VALUE ++;
					}
					else {
						gameTime += Time.deltaTime;
					}
				}else if( Constants.gameState == eGameState.GAME_RESULT) {
					// The death animation flag is set once, and only when the bird is already dead
					// in RESULT.
					if (currentBirdState == eBirdState.BIRD_DIE) {
						if (SUB_STATE_VALUE == 0) {
							birdAnimator.SetBool(BIRD_ANIMATION_FLAGNAME, true);
							SUB_STATE_VALUE ++;
						}
					}
				}
	
				if (currentBirdState != eBirdState.BIRD_DIE) {
					if (currentBirdState == eBirdState.BIRD_JUMP_FINISH) {
						JumpFinish_Update();
					}
					if( MY_BIRD ) {
						if(Input.anyKeyDown ) {
							Jump();
							if( Constants.gameType == eGameType.GAME_MULTIPLAY ) {
								RoomConnector.Instance.SendMessageToAll((int)ePacketType.PLAYER_POSITION, myGameMgr.GetScore (), true, gameTime, myTransform.localPosition.y);
							}
						}
						// The camera follows the local bird down below y 7.5 and up at or above
						// it.
						if( transform.localPosition.y < BIRD_UP_POS_Y) {
							myGameMgr.CameraDownAction();
						}
						else {
							myGameMgr.CameraUpAction();
						}
					} else {
						// Time builds up while entries wait. Each 0.05 s, the bird jumps to the
						// next queued y at the play x and then jumps, so two entries that arrive
						// together play out 0.05 s apart.
						if( mJumpList.Count > 0 ) {
							jumpTime += Time.deltaTime;
							if (jumpTime >= 0.05f) {
								jumpTime = 0;
								setLocalPosition(mJumpList[0]);
								mJumpList.RemoveAt (0);
								Jump ();
							}
						}
					}
				}
				break;
			}
		}
	}

	void FixedUpdate() {
		if( myGameMgr != null ) {
		switch (Constants.gameState) {
		case eGameState.GAME_READY:
				if (SUB_STATE_FIXEDUPDATE_VALUE == 0) {
					myRigidbody.useGravity = false;
					myRigidbody.velocity = Vector3.zero;
					SUB_STATE_FIXEDUPDATE_VALUE ++;
				}
			break;
		case eGameState.GAME_PAUSE:
				if (SUB_STATE_FIXEDUPDATE_VALUE == 0) {
					myRigidbody.useGravity = false;
					myRigidbody.velocity = Vector3.zero;
					SUB_STATE_FIXEDUPDATE_VALUE ++;
				}
			break;
		case eGameState.GAME_PLAY:
		case eGameState.GAME_RESULT:
			// Zeroing velocity first gives every jump the same lift, however fast the bird was
			// falling.
			if (currentBirdState == eBirdState.BIRD_JUMP_START) {
				myRigidbody.velocity = Vector3.zero;
				myRigidbody.AddForce(Vector3.up * birdJumpForce);
				currentBirdState = eBirdState.BIRD_JUMP;
			}
			if( currentBirdState == eBirdState.BIRD_JUMP ) {
				// Unity's vector equality is approximate. This holds only when motion is straight
				// down with no sideways part, which happens after the bird passes its peak.
				if(myRigidbody.velocity.normalized == Vector3.down) {
					JumpFinish();
				}
			} 
			if( MY_BIRD ) {
				myRigidbody.AddForce(Vector3.down * birdDownForce);
			} else {
				// A remote bird gets no extra downward force until 0.5 s of gameTime have passed.
				if( gameTime >= 0.5f ) {
					myRigidbody.AddForce(Vector3.down * birdDownForce);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Every branch sets mass to 1. Any value that is not blue, orange or purple gets the Bird_1
	/// texture, but the raw value is still stored and checked elsewhere.
	/// </summary>
	public void ChangeSkin(int skin)
	{	
		currentBirdSkin = skin;
		if (currentBirdSkin == eBirdSkin.BIRD_BLUE)
		{
			birdBody.renderer.material.mainTexture = Resources.Load("Sprite/Bird_2") as Texture;
			myRigidbody.mass = 1;
		}
		else if (currentBirdSkin== eBirdSkin.BIRD_ORANGE)
		{
			birdBody.renderer.material.mainTexture = Resources.Load("Sprite/Bird_3") as Texture;
			myRigidbody.mass = 1;
		}
		else if (currentBirdSkin == eBirdSkin.BIRD_PURPLE)
		{
			birdBody.renderer.material.mainTexture = Resources.Load("Sprite/Bird_4") as Texture;
			myRigidbody.mass = 1;
		}
		else
		{ 
			birdBody.renderer.material.mainTexture = Resources.Load("Sprite/Bird_1") as Texture;
			myRigidbody.mass = 1;
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes its upper bound, so this picks 0 to 3 when
	/// isLockBird is positive and 0 to 2 otherwise. If the pick matches the current skin, the
	/// texture is not reloaded.
	/// </summary>
	public void ChangeSkin_Random() {
		int skinID = 0;
		if( Constants.isLockBird > 0) {
			skinID = Random.Range (0, 4);
		} else {
			skinID = Random.Range (0, 3);
		}
		if (currentBirdSkin == skinID) {
			return;
		}
		ChangeSkin (skinID);
	}

	/// <summary>
	/// Turns the bird 180 degrees about y and restores the body's initial local pose. It also
	/// clears the tilt total used by JumpFinish_Update.
	/// </summary>
	private void RotateForward() {
		currentRotateValue = 0.0f;
		myTransform.rotation = Quaternion.identity;
		myTransform.rotation = Quaternion.AngleAxis(180f, Vector3.up);
		birdBody.transform.localRotation = birdBaseRotate;
		birdBody.transform.localPosition = Vector3.zero;
	}
	
    /// <summary>
    /// Only the local bird collects coins, and each coin is hidden once it is taken.
    /// </summary>
    void OnTriggerEnter(Collider other) {
		if( !MY_BIRD )
			return;
		if(other.transform.tag == "Coin") {
			if(myGameMgr != null) {
				OnPlaySound(BirdSound.COIN);
				myGameMgr.AddCoin();
				other.gameObject.SetActive(false);
			}
		}
    }
	
	/// <summary>
	/// In multiplayer the result goes out as a message; in single play the game switches straight
	/// to GAME_RESULT.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		if( !MY_BIRD )
			return;
		if(collision.transform.tag == "Wall" || collision.transform.tag == "Ground") {
			if(myGameMgr != null) {
				if( currentBirdState != eBirdState.BIRD_DIE ) {
					BirdDead();
					if( Constants.gameType == eGameType.GAME_MULTIPLAY ) {
						myGameMgr.CameraInitPosition();
						myGameMgr.SendResultMsg();
					} else {
						myGameMgr.SetGameState(eGameState.GAME_RESULT);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Nothing plays unless isSound is nonzero. The jump sound restarts on every call, while the
	/// dead and coin sounds are not restarted while they are still playing.
	/// </summary>
	private void OnPlaySound(BirdSound id) {
		if( Constants.isSound != 0 ) {
			switch (id) {
			case BirdSound.JUMP:
				jumpSound.Play();
				break;
			case BirdSound.DEAD:
				if( !deadSound.isPlaying ) {
					deadSound.Play();
				}
				break;
			case BirdSound.COIN:
				if( coinSound != null ) {
					if( !coinSound.isPlaying ) {
						coinSound.Play();
					}
				}
				break;
			}
		}
	}
	
}
