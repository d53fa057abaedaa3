/*
 * Drives one obstacle pair. Start places the top and bottom children once: a vertical offset,
 * random per level in single play or taken in order from the shared map list in multiplayer, plus
 * a gap chosen by level; it may also show a coin at the gap's midpoint. Update scrolls the pair
 * left in fixed 1/60 s steps, optionally sliding it up or down, and destroys it off screen or when
 * the state goes to ready or pause. LateUpdate scores once when the pair passes x -3. In single
 * play it also asks GameManager for the next pipe once, so each pipe spawns its successor.
 */
using UnityEngine;

/// <summary>
/// Pipe 파일
/// </summary>
public class Pipe : MonoBehaviour 
{
	private const float PIPE_START_POS_X = 9.0f;
	private const float PIPE_END_POS_X = -8.0f;
	private const float PIPE_MOVE_TIME = 1f / 60f;
	private const float PIPE_SCORE_CUBE_GAP = 9.5f;
	private const float PIPE_BT_START_POS_Y = -4.0f;
	private const float PIPE_BT_END_POS_Y = 4.0f;
	private const float ADD_SCORE_POS_X = -3.0f;
	
	/// <summary>
	/// Vertical travel per sweep before a moving pipe stops or turns round.
	/// </summary>
	private const float PIPE_MAX_MOVE_VALUE = 4.0f;
	
	private float addPipePosX = 1.15f;
	private float pipeGap = 19.4f;
	private float pipeMovePosX = 0.1f;
	private float pipeMovePosY = 0.15f;
	
	/// <summary>
	/// Sweeps finished so far; the two-move level stops after two.
	/// </summary>
	private int movingCount;
	/// <summary>
	/// Vertical distance covered in the current sweep.
	/// </summary>
	private float currentMoveValue;
	private bool isScore;
	private bool isCreate;
	private bool isUpMoving;
	private bool isCoin;
	
	private float currentTime;
	private GameManager myGameMgr;
	private Transform myTransform;
	private Transform topTransform;
	private Transform bottomTransform;
	
	public GameObject coin;
	public string fbxName_1 = "Pipe_1";
	public string fbxName_2 = "Pipe_2";
	public string texturePath_1 = "Sprite/pipe_1";
	public string texturePath_2 = "Sprite/pipe_2";
	public string texturePath_3 = "Sprite/pipe_3";
	public string soundName = "Level_1";
	
	/// <summary>
	/// Copied from Constants in Awake and set to NONE once the vertical movement is done, which
	/// stops further sliding.
	/// </summary>
	private ePipeLevel isMoving = ePipeLevel.NONE;
	
	void Awake()
	{
		myGameMgr = Camera.main.GetComponent<GameManager>();
		myTransform = transform;
		
		// find Pipe transform
		Transform[] children = transform.GetComponentsInChildren<Transform>();
		// Children are found by name; if a name is missing, that reference stays null.
		foreach (Transform child in children) {
			if (child.name == fbxName_1) {
				topTransform = child;
			} else if (child.name == fbxName_2) {
				bottomTransform = child;
			}
		}
		
		isMoving = Constants.isPipeMoving;
		movingCount = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
		float calcPos = PIPE_BT_START_POS_Y;
		int movePos = 0;
		
		if(Constants.gameType == eGameType.GAME_SINGLE) {
			if(Constants.gameLevel == eGameLevel.GAME_EASY) {
				pipeGap = 21.0f;
				pipeMovePosX = 0.1f;
				pipeMovePosY = 0.1f;
				addPipePosX = 1.15f;
				// Random.Range with ints excludes the upper bound, so the offset is 0 to 7 and the
				// top sits at y -4 to 3.
				movePos = Random.Range(0, 8);
				
				// 코인 적용
				if(myGameMgr != null && myGameMgr.createPipeCount%10 == 1) {
					// A coin appears when createPipeCount modulo 10 is 1, that is on pipe counts
					// 1, 11, 21 and so on.
					isCoin = true;
				}
			} else if(Constants.gameLevel == eGameLevel.GAME_NORMAL) {
				pipeGap = 19.5f;
				pipeMovePosX = 0.1f;
				pipeMovePosY = 0.11f;
				addPipePosX = 1.15f;
				movePos = Random.Range(0, 8);
				
				// 코인 적용
				if(myGameMgr != null && myGameMgr.createPipeCount%8 == 1) {
					isCoin = true;
				}
			} else if(Constants.gameLevel == eGameLevel.GAME_HELL) {
				pipeGap = 18.75f;
				pipeMovePosX = 0.1f;
				pipeMovePosY = 0.11f;
				addPipePosX = 1.15f;
				movePos = Random.Range(0, 7);
				
				// 코인 적용
				if(myGameMgr != null && myGameMgr.createPipeCount%6 == 1) {
					isCoin = true;
				}
			} else if(Constants.gameLevel == eGameLevel.GAME_INFERNO) {
				pipeGap = 18.8f;
				pipeMovePosX = 0.13f;
				pipeMovePosY = 0.15f;
				addPipePosX = 1.15f;
				// Inferno draws offsets 1 to 6, narrowing the range at both ends.
				movePos = Random.Range(1, 7);
				
				// 코인 적용
				if(myGameMgr != null && myGameMgr.createPipeCount%4 == 1) {
					isCoin = true;
				}
			} else {
				pipeGap = 19.5f;
				pipeMovePosX = 0.1f;
				pipeMovePosY = 0.1f;
				addPipePosX = 1.15f;
				movePos = Random.Range(0, 8);
				
				// 코인 적용
				if(myGameMgr != null && myGameMgr.createPipeCount%8 == 1) {
					isCoin = true;
				}
			}
		} else {
			pipeGap = 20.0f;
			pipeMovePosX = 0.1f;
			pipeMovePosY = 0.11f;
			addPipePosX = 1.15f;
			
			// Offsets are read from the shared list in order, wrapping to the start at the end;
			// the list must hold at least one entry.
			if(Constants.currentMapFocus >= Constants.mapList.Count) Constants.currentMapFocus = 0;
			movePos = Constants.mapList[Constants.currentMapFocus++];
		}
		
		if(isMoving == ePipeLevel.PIPE_LEVEL_MOVE || isMoving == ePipeLevel.PIPE_LEVEL_TWO_MOVE) {
			// Pipes in the lower offsets (0 to 4) slide up and the rest slide down, so the first
			// sweep heads toward the middle.
			if(movePos <= 4) isUpMoving = true;
		}
		
		// Example: offset 3 puts the top at -4 + 3 = -1.
		calcPos += movePos;
		
		isScore = false;
		topTransform.localPosition = new Vector3(0.0f, calcPos, 0.0f);
		
		// 등락폭 조정 난이도 별로 결정
		if(Constants.gameLevel == eGameLevel.GAME_EASY || Constants.gameLevel == eGameLevel.GAME_NORMAL) {
			// 처음 나오는 파이프 조정
			if(myGameMgr.createPipeCount == 0) {
				// The first five pipes in easy and normal get an extra gap that shrinks by 0.5 per
				// pipe, from 3.0 down to 1.0. Example in normal: count 0 with the top at -1 puts
				// the bottom at -1 + 22.5 = 21.5 and the coin at -1 + 11.25 = 10.25.
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 3.0f), 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 3.0f)/2, 0.0f);
			} else if(myGameMgr.createPipeCount == 1) {
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 2.5f), 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 2.5f)/2, 0.0f);
			} else if(myGameMgr.createPipeCount == 2) {
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 2.0f), 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 2.0f)/2, 0.0f);	
			} else if(myGameMgr.createPipeCount == 3) {
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 1.5f), 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 1.5f)/2, 0.0f);
			} else if(myGameMgr.createPipeCount == 4) {
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 1.0f), 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + (pipeGap + 1.0f)/2, 0.0f);
			} else {
				bottomTransform.localPosition = new Vector3(0.0f, calcPos + pipeGap, 0.0f);
				coin.transform.localPosition = new Vector3(0.0f, calcPos + pipeGap/2, 0.0f);
			}
		} else {
			bottomTransform.localPosition = new Vector3(0.0f, calcPos + pipeGap, 0.0f);
			coin.transform.localPosition = new Vector3(0.0f, calcPos + pipeGap/2, 0.0f);
		}
		
		if(isCoin) {
			coin.SetActive(true);
		} else {
			coin.SetActive(false);
		}
		
		// The start shift is added to the position the pipe was spawned at.
		myTransform.localPosition += Vector3.right * PIPE_START_POS_X;
		currentTime = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(myGameMgr != null) {
			switch(Constants.gameState) {
			case eGameState.GAME_PLAY:
			case eGameState.GAME_RESULT:
				if(Constants.gameState == eGameState.GAME_RESULT && Constants.gameType == eGameType.GAME_SINGLE) return;
			
				currentTime += Time.deltaTime;
				
				// One step every 1/60 s, with the leftover time carried, the same as in Mountain.
				while(currentTime >= PIPE_MOVE_TIME) {
					myTransform.localPosition += Vector3.left * pipeMovePosX;
			
					// 상하 무브 시 조정
					if(isMoving == ePipeLevel.PIPE_LEVEL_MOVE || isMoving == ePipeLevel.PIPE_LEVEL_TWO_MOVE) {
						// A step that finds the sweep complete moves the pipe only sideways.
						// Example with 0.11 a step: after 37 steps the travel is 4.07, and the
						// next step ends or reverses the sweep.
						if(currentMoveValue >= PIPE_MAX_MOVE_VALUE) {
							if(isMoving == ePipeLevel.PIPE_LEVEL_MOVE) {
								currentMoveValue = PIPE_MAX_MOVE_VALUE;
								isMoving = ePipeLevel.NONE;
							} else {
								movingCount ++;
								if(movingCount >= 2) {
									currentMoveValue = PIPE_MAX_MOVE_VALUE;
									isMoving = ePipeLevel.NONE;
								} else {
									// Resets the travel and flips direction for the second sweep
									// of the two-move level.
									currentMoveValue = 0.0f;
									isUpMoving = !isUpMoving;
								}
							}
						} else {
							currentMoveValue += pipeMovePosY;
							if(isUpMoving) {
								myTransform.localPosition += Vector3.up * pipeMovePosY;
							} else {
								myTransform.localPosition += Vector3.down * pipeMovePosY;
							}
						}
					}
				
					currentTime -= PIPE_MOVE_TIME;
				}
				
				if(myTransform.localPosition.x <= PIPE_END_POS_X) {
					Destroy(myTransform.gameObject);	
				}
			
				break;
			case eGameState.GAME_READY:
			case eGameState.GAME_PAUSE:
				// Entering ready or pause removes every pipe, clearing the field for the next
				// round.
				Destroy(myTransform.gameObject);	
				break;
			}
		}
	}
	
	void LateUpdate()
	{
		if(myGameMgr != null) {
			switch(Constants.gameState) {
			case eGameState.GAME_PLAY:
			case eGameState.GAME_RESULT:
				if(Constants.gameState == eGameState.GAME_PLAY) {
					// isScore keeps each pipe from scoring more than once; scoring only happens
					// during play.
					if(isScore == false) {
						if(myTransform.localPosition.x < ADD_SCORE_POS_X) {
							OnPlaySound();
							
							isScore = true;
							myGameMgr.AddScore();
						}
					}
				}
				
				// 싱글 모드일 때만 생성
				if(Constants.gameType == eGameType.GAME_SINGLE) {
					if(isCreate == false) {
						// Starting at x 9 and moving 0.1 a step, a pipe reaches 1.15 after 79
						// steps, about 1.3 s, and then spawns the next one.
						if(myTransform.localPosition.x <= addPipePosX) {
							isCreate = true;
							myGameMgr.CreatePipe();
						}
					}
				}
				break;
			}
		}
	}
	
	// 사운드 관련 함수
	private void OnPlaySound()
	{
		// Plays the first child named soundName that is not already playing; a child that is
		// already playing is passed over and the search goes on.
		if(Constants.isSound != 0) {
			// find sound transform
			Transform[] children = myTransform.GetComponentsInChildren<Transform>();
			foreach (Transform child in children) {
				if(child.name == soundName) {
					if(!child.GetComponent<AudioSource>().isPlaying) {
						child.GetComponent<AudioSource>().Play();
						break;
					}
				}
			}
		}
	}
}
