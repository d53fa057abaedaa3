/*
 * Scrolls a pair of sky tiles, Sky_1 and Sky_2, to the left on a fixed time step while the game is
 * ready, playing, or showing a multiplayer result. While paused, it snaps them back to their start
 * positions and picks the step size from the game level. Nothing runs unless the main camera
 * carries a GameManager.
 */
using UnityEngine;

public class Sky : MonoBehaviour {
	
	float currentTime;
	private GameManager myGameMgr;
	
	// for Sky
	[SerializeField] private float BASE_X = 0f;

	[SerializeField] private float GROUND_START_POS = 22.5f;
	[SerializeField] private float GROUND_END_POS = -22.5f;
	[SerializeField] private float GROUND_MOVE_TIME = 1f / 60f;
	
	[SerializeField] private float BASE_Y = 11f;
	[SerializeField] private float BASE_Z = 10f;
	
	
	/// <summary>
	/// Distance moved per fixed step. At 0.01 per 1/60 s step this is 0.6 units per second, doubled
	/// on the inferno level.
	/// </summary>
	private float groundMovePosX = 0.01f;
	
	void Awake()
	{
		myGameMgr = Camera.main.GetComponent<GameManager>();
	}
	
	void Start ()
	{
		currentTime = 0f;
		
		// Objects with any other name keep their scene position.
		if ( transform.name == "Sky_1" )
		{
			transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
		}
		else if ( transform.name == "Sky_2" )
		{
			transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( myGameMgr != null )
		{
			switch ( Constants.gameState )
			{
				case eGameState.GAME_PAUSE:
				{
					if ( Constants.gameLevel == eGameLevel.GAME_EASY )
					{
						groundMovePosX = 0.01f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_NORMAL )
					{
						groundMovePosX = 0.01f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_HELL )
					{
						groundMovePosX = 0.01f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_INFERNO )
					{
						groundMovePosX = 0.02f;
					}
					else
					{
						groundMovePosX = 0.01f;
					}

					// for Sky
					if ( transform.name == "Sky_1" )
					{
						transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
					}
					else if ( transform.name == "Sky_2" )
					{
						transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
					}
					
				} break;

				case eGameState.GAME_READY:
				case eGameState.GAME_PLAY:
				case eGameState.GAME_RESULT:
				{
					// for Sky
					if ( Constants.gameState == eGameState.GAME_RESULT )
					{
						// A single-player result freezes the sky; in multiplayer it keeps moving.
						if ( Constants.gameType == eGameType.GAME_SINGLE )
						{
							return;
						}
					}

					currentTime += Time.deltaTime;
					// One step every tick, with the leftover time carried, whatever the frame rate.
					while ( currentTime >= GROUND_MOVE_TIME )
					{
						transform.localPosition += 
							Vector3.left * groundMovePosX;
						currentTime -= GROUND_MOVE_TIME;
					}
				
					// Wraps by the length of the pair, keeping the overshoot, so the two stay together.
					if ( transform.localPosition.x <= GROUND_END_POS )
					{
						// With the default bounds the jump is 45 units, so -22.51 becomes 22.49.
						transform.localPosition += Vector3.right * (GROUND_START_POS - GROUND_END_POS);
					}

				} break;
			}
		}
	}
	
	/// <summary>
	/// Swaps the tile texture for the time of day. Any other value leaves the texture unchanged.
	/// </summary>
	public void ChangeSkin(eSkySkin skin)
	{
		switch ( skin )
		{
			case eSkySkin.SKY_MORNING:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/sky_1") as Texture;
			} break;
				
			case eSkySkin.SKY_AFTERNOON:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/sky_2") as Texture;
			} break;
				
			case eSkySkin.SKY_NIGHT:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/sky_3") as Texture;
			} break;
		}
	}
}
