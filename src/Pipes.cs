/*
 * Drives a fixed-shape obstacle pair, either pipes or woods, chosen by isPipe and numbered by
 * pipeNumber. Awake shifts it 13 units right and finds its top and bottom bodies by name. Start
 * sets the gap from the level and number, applies a texture from the pipe skin, and lifts only the
 * top body. Update and LateUpdate then scroll, score, spawn and destroy it the same way as Pipe,
 * with no vertical offset, vertical movement or coin.
 */
using UnityEngine;

/// <summary>
/// Pipe 파일
/// </summary>
public class Pipes : MonoBehaviour 
{
	/// <summary>
	/// Together with pipeNumber, picks which children are looked up, such as "Woods_Top_2", and
	/// pipeNumber also selects the gap reduction in Start.
	/// </summary>
	public bool isPipe = true;
	public int pipeNumber = 1;
	
	private const float PIPE_MOVE_SPEED = 10.0f;
	private const float PIPE_START_POS_X = 13.0f;
	private const float PIPE_END_POS_X = -13.0f;
	private const float PIPE_MOVE_TIME = 1f / 60f;
	private const float ADD_SCORE_POS_X = -3.0f;
	private const float ADD_PIPE_POS_X = -2.5f;
	
	private float pipeMovePosX = 0.1f;
	private float pipeGap = 20.65f;
	
	private bool isScore;
	private bool isCreate;
	
	private float currentTime;
	private GameManager myGameMgr;
	private Transform myTransform;
	private Transform topBodyTransform;
	private Transform bottomBodyTransform;
	
	public string texturePath_1 = "Sprite/pipe_1";
	public string texturePath_2 = "Sprite/pipe_2";
	public string texturePath_3 = "Sprite/pipe_3";
	public string soundName = "Level_1";
	
	void Awake()
	{
		myGameMgr = Camera.main.GetComponent<GameManager>();
		myTransform = transform;
		// The shift happens in Awake, before Start runs.
		myTransform.localPosition += Vector3.right * PIPE_START_POS_X;	// x 앞에서부터 13.0 시작
		
		string topName = "Pipes_Top_1";
		string bottomName = "Pipes_Bottom_1";
		if(isPipe) {
			topName = "Pipes_Top_" + pipeNumber;
			bottomName = "Pipes_Bottom_" + pipeNumber;
		} else {
			topName = "Woods_Top_" + pipeNumber;
			bottomName = "Woods_Bottom_" + pipeNumber;
		}
		
		// find Pipes transform
		Transform[] children = myTransform.GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			if (child.name == topName) {
				topBodyTransform = child;
			} else if(child.name == bottomName) {
				bottomBodyTransform = child;
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// 속도 조절
		if(Constants.gameLevel == eGameLevel.GAME_EASY) {
			// Example: easy with pipeNumber 3 gives a gap of 11.8 - 1.2 = 10.6; a pipeNumber other
			// than 1 to 3 keeps the base gap.
			pipeMovePosX = 0.1f;
			pipeGap = 11.8f;
			
			if(pipeNumber == 1) {
				pipeGap -= 0.7f;
			} else if(pipeNumber == 2) {
				pipeGap -= 0.35f;
			} else if(pipeNumber == 3) {
				pipeGap -= 1.2f;
			}
		} else if(Constants.gameLevel == eGameLevel.GAME_NORMAL) {
			pipeMovePosX = 0.1f;
			pipeGap = 10.65f;
			
			if(pipeNumber == 1) {
				pipeGap -= 0.8f;
			} else if(pipeNumber == 2) {
				pipeGap -= 0.4f;
			} else if(pipeNumber == 3) {
				pipeGap -= 1.2f;
			}
		} else if(Constants.gameLevel == eGameLevel.GAME_HELL) {
			pipeMovePosX = 0.1f;
			pipeGap = 10.25f;
			
			if(pipeNumber == 1) {
				pipeGap -= 0.9f;
			} else if(pipeNumber == 2) {
				pipeGap -= 0.45f;
			} else if(pipeNumber == 3) {
				pipeGap -= 1.25f;
			}
		} else if(Constants.gameLevel == eGameLevel.GAME_INFERNO) {
			pipeMovePosX = 0.13f;
			pipeGap = 10.3f;
			
			if(pipeNumber == 1) {
				pipeGap -= 0.9f;
			} else if(pipeNumber == 2) {
				pipeGap -= 0.45f;
			} else if(pipeNumber == 3) {
				pipeGap -= 1.25f;
			}
		} else {
			pipeMovePosX = 0.1f;
			pipeGap = 10.65f;
			
			if(pipeNumber == 1) {
				pipeGap -= 0.8f;
			} else if(pipeNumber == 2) {
				pipeGap -= 0.4f;
			} else if(pipeNumber == 3) {
				pipeGap -= 1.2f;
			}
		}
		
		isScore = false;
		isCreate = false;
		
		// 종류별로 텍스쳐 적용
		if(myGameMgr.GetPipeSkin() == ePipeSkin.PIPE) {
			// Wood skins reuse the same three texture paths as the pipe skins; a skin that matches
			// no branch leaves the material unchanged.
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_1) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_1) as Texture;
		} else if(myGameMgr.GetPipeSkin() == ePipeSkin.PIPE_TWO) {
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_2) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_2) as Texture;
		} else if(myGameMgr.GetPipeSkin() == ePipeSkin.PIPE_THREE) {
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_3) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_3) as Texture;
		}
		else if(myGameMgr.GetPipeSkin() == ePipeSkin.WOOD_NORMAL) 
		{
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_1) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_1) as Texture;
		}
		else if(myGameMgr.GetPipeSkin() == ePipeSkin.WOOD_TWO)
		{
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_2) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_2) as Texture;	
		}
		else if(myGameMgr.GetPipeSkin() == ePipeSkin.WOOD_THREE)
		{
			topBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_3) as Texture;
			bottomBodyTransform.renderer.material.mainTexture = Resources.Load(texturePath_3) as Texture;	
		}
		
		// Only the top body moves, to y = pipeGap above the parent; the bottom body keeps the
		// position it already has.
		topBodyTransform.localPosition = new Vector3(0.0f, pipeGap, 0.0f);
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
				
				// One step every 1/60 s, with the leftover time carried, whatever the frame rate.
				while(currentTime >= PIPE_MOVE_TIME) {
					myTransform.localPosition += Vector3.left * pipeMovePosX;
					currentTime -= PIPE_MOVE_TIME;
				}
				
				// Destroyed at x -13, mirroring the start at +13.
				if(myTransform.localPosition.x <= PIPE_END_POS_X) {
					Destroy(myTransform.gameObject);	
				}
				break;
			case eGameState.GAME_READY:
			case eGameState.GAME_PAUSE:
				// Entering ready or pause removes the pair at once.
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
					if(isScore == false) {
						// Scores once per pair, and only during play, when it passes x -3.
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
						// Starting at x 13, a pair reaches -2.5 after about 155 steps at 0.1 a
						// step, or about 120 at inferno's 0.13, and then requests the next
						// obstacle.
						if(myTransform.localPosition.x <= ADD_PIPE_POS_X) {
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
		// Sound only plays when the setting is non-zero; a child named soundName that is already
		// playing is skipped in favour of another one with the same name.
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
