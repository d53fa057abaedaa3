using UnityEngine;

/// <summary>
/// Mountain 파일
/// 산 배경, 산 이미지 변경 가능 resource 에 png
/// </summary>
public class Mountain : MonoBehaviour 
{
	/// <summary>
	/// Mountain scrolls left from 20 toward -20 and then snaps back to 20. With two strips offset
	/// by BASE_X the background loops.
	/// </summary>
	[SerializeField] private float GROUND_START_POS = 20.0f;
	[SerializeField] private float GROUND_END_POS = -20.0f;
	[SerializeField] private float GROUND_MOVE_TIME = 1f / 60f;
	
	private float currentTime;
	private GameManager myGameMgr;
	
	[SerializeField] private float BASE_X;
	[SerializeField] private float BASE_Y = 1.5f;
	[SerializeField] private float BASE_Z = 5.0f;
	private float groundMovePosX = 0.02f;
	
	void Awake()
	{
		// Update does nothing while this is null, so the object needs a GameManager on the main
		// camera.
		myGameMgr = Camera.main.GetComponent<GameManager>();
	}
	
	// Use this for initialization
	void Start () 
	{
		currentTime = 0;
		
		// The starting spot is chosen by object name. Renaming either mountain leaves it wherever
		// the scene put it.
		if(transform.name == "Mountain_1") {
			transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
		} else if(transform.name == "Mountain_2") {
			transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(myGameMgr != null) {
			// On pause the strips go back to their start spots and the step size is reset for the
			// current level. Inferno scrolls 0.03 per step and every other level 0.02.
			switch(Constants.gameState) {
			case eGameState.GAME_PAUSE:
				if(Constants.gameLevel == eGameLevel.GAME_EASY) {
					groundMovePosX = 0.02f;
				} else if(Constants.gameLevel == eGameLevel.GAME_NORMAL) {
					groundMovePosX = 0.02f;
				} else if(Constants.gameLevel == eGameLevel.GAME_HELL) {
					groundMovePosX = 0.02f;
				} else if(Constants.gameLevel == eGameLevel.GAME_INFERNO) {
					groundMovePosX = 0.03f;
				} else {
					groundMovePosX = 0.02f;
				}
				
				if(transform.name == "Mountain_1") {
					transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
				} else if(transform.name == "Mountain_2") {
					transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
				}
				break;
			case eGameState.GAME_READY:
			case eGameState.GAME_PLAY:
			case eGameState.GAME_RESULT:
				// In single mode the hills freeze on the result screen. In multiplayer they keep
				// scrolling.
				if(Constants.gameState == eGameState.GAME_RESULT && Constants.gameType == eGameType.GAME_SINGLE)	return;
			
				currentTime += Time.deltaTime;
				
				// One step every 1/60 s, with the leftover time carried, so the speed is the same at
				// any frame rate: 0.02 a step is 1.2 units per second.
				while(currentTime >= GROUND_MOVE_TIME) {
					transform.localPosition += Vector3.left * groundMovePosX;
					currentTime -= GROUND_MOVE_TIME;
				}
				
				// The strip wraps by the length of the pair, keeping the overshoot, so the gap
				// between the two strips stays the same.
				if(transform.localPosition.x <= GROUND_END_POS) {
					transform.localPosition += Vector3.right * (GROUND_START_POS - GROUND_END_POS);
				}
				break;
			}
		}
	}
	
	public void ChangeSkin(eSkySkin skin)
	{
		// Skins with no case here keep the current texture.
		switch(skin) {
		case eSkySkin.SKY_MORNING:
			renderer.material.mainTexture = Resources.Load("Sprite/mountain_1") as Texture; 
			break;
		case eSkySkin.SKY_AFTERNOON:
			renderer.material.mainTexture = Resources.Load("Sprite/mountain_2") as Texture;
			break;
		case eSkySkin.SKY_NIGHT:
			renderer.material.mainTexture = Resources.Load("Sprite/mountain_3") as Texture;
			break;
		}
	}
}
