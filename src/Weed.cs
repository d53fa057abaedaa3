/*
 * Scrolls a pair of weed tiles, Weed_1 and Weed_2, to the left on a fixed time step during ready,
 * play and multiplayer results. While paused, it resets them to their start positions and picks
 * the speed from the game level. Without a GameManager on the main camera nothing moves.
 */
using UnityEngine;

public class Weed : MonoBehaviour {
	
	float currentTime;
	private GameManager myGameMgr;
	
	// for Weed

	[SerializeField] private float GROUND_START_POS = 16f;
	[SerializeField] private float GROUND_END_POS = -16f;
	[SerializeField] private float GROUND_MOVE_TIME = 1f / 60f;
	[SerializeField] private float BASE_X = 0f;
	[SerializeField] private float BASE_Y = 1f;
	[SerializeField] private float BASE_Z = 0f;
	
	/// <summary>
	/// Step distance. At 0.05 per 1/60 s step this is 3 units per second, or 0.06 per step on the
	/// inferno level, faster than the sky tiles.
	/// </summary>
	private float groundMovePosX = 0.05f;
	

	
	void Awake()
	{
		myGameMgr = Camera.main.GetComponent<GameManager>();
	}
	
	void Start ()
	{
		currentTime = 0f;
		
		
		// Objects with any other name keep their scene position.
		if ( transform.name == "Weed_1" )
		{
			transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
		}
		else if ( transform.name == "Weed_2" )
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
						groundMovePosX = 0.05f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_NORMAL )
					{
						groundMovePosX = 0.05f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_HELL )
					{
						groundMovePosX = 0.05f;
					}
					else if ( Constants.gameLevel == eGameLevel.GAME_INFERNO )
					{
						groundMovePosX = 0.06f;
					}
					else
					{
						groundMovePosX = 0.05f;
					}
					
					// for Weed
					if ( transform.name == "Weed_1" )
					{
						transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
					}
					else if ( transform.name == "Weed_2" )
					{
						transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
					}
					
				} break;
					
				case eGameState.GAME_READY:
				case eGameState.GAME_PLAY:
				case eGameState.GAME_RESULT:
				{
					// for Weed
					if ( Constants.gameState == eGameState.GAME_RESULT )
					{
						// A single-player result stops the weeds; in multiplayer they keep
						// scrolling.
						if ( Constants.gameType == eGameType.GAME_SINGLE )
						{
							return;
						}
					}
					
					currentTime += Time.deltaTime;
					// Only whole 1/60 s steps are taken and the remainder is carried: 0.04 s gives
					// two steps with about 0.0067 s left over.
					while ( currentTime >= GROUND_MOVE_TIME )
					{
						transform.localPosition += 
							Vector3.left * groundMovePosX;
						currentTime -= GROUND_MOVE_TIME;
					}
					
					// Wraps by the length of the pair, keeping the overshoot.
					if ( transform.localPosition.x <= GROUND_END_POS )
					{
						// With the default bounds the jump is 32 units, so -16.03 becomes 15.97.
						transform.localPosition += Vector3.right * (GROUND_START_POS - GROUND_END_POS);
					}
					
				} break;
			}
		}
	}
	
	/// <summary>
	/// Picks the weed texture for the time of day. Any other value leaves the texture unchanged.
	/// </summary>
	public void ChangeSkin(eSkySkin skin)
	{
		switch ( skin )
		{
			case eSkySkin.SKY_MORNING:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/weed_1") as Texture;
			} break;
				
			case eSkySkin.SKY_AFTERNOON:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/weed_2") as Texture;
			} break;
				
			case eSkySkin.SKY_NIGHT:
			{
				transform.renderer.material.mainTexture = Resources.Load("Sprite/weed_3") as Texture;
			} break;
		}
	}
}
