/*
 * Scrolls a ground strip to the left in fixed 1/60 s steps and wraps it back to the right when it
 * passes the end position, so two strips side by side make an endless floor. Entering PAUSE resets
 * the scroll speed for the level and puts Ground_1 and Ground_2 back at their start positions. The
 * strip keeps moving in READY, in PLAY and in multiplayer RESULT, and stops in single-player
 * RESULT.
 */
using UnityEngine;

public class Ground : MonoBehaviour {

    /// <summary>
    /// The span from end to start is 34.2, the distance the strip jumps when it wraps.
    /// </summary>
    [SerializeField]
    private float GROUND_START_POS = 17.1f; // 바닥 시작 위치
    [SerializeField]
    private float GROUND_END_POS = -17.1f; // 바닥 종료 위치

    [SerializeField]
    private float GROUND_MOVE_TIME = 1f / 60f; // 바닥 이동 시간

    [SerializeField]
    private float BASE_X;
    [SerializeField]
    private float BASE_Y = 0.1f;
    [SerializeField]
    private float BASE_Z;

    /// <summary>
    /// Applied once per 1/60 s step: 0.1 moves 6 units per second, and the INFERNO value of 0.13
    /// moves 7.8.
    /// </summary>
    private float groundMovePosX = 0.1f; // 바닥 이동 값

    private float currentTime;

    private GameManager myGameMgr;
    private Texture myMainTexture;

    private void Awake()
    {
        // The GameManager is expected on the main camera; without it Update does nothing at all.
        myGameMgr = Camera.main.GetComponent<GameManager>();
        myMainTexture = transform.renderer.material.mainTexture;
    }

    private void Start()
    {
        currentTime = 0;
    }

    private void Update()
    {
        if (myGameMgr != null)
        {
            switch(Constants.gameState)
            {
                // Runs every PAUSE frame, re-reading the speed for the level and pinning Ground_1
                // at the base position and Ground_2 one strip length to the right. Objects with
                // any other name keep their position.
                case eGameState.GAME_PAUSE:

                    if (Constants.gameLevel == eGameLevel.GAME_EASY)
                    {
                        groundMovePosX = 0.1f;
                    }
                    else if (Constants.gameLevel == eGameLevel.GAME_NORMAL)
                    {
                        groundMovePosX = 0.1f;
                    }
                    else if (Constants.gameLevel == eGameLevel.GAME_HELL)
                    {
                        groundMovePosX = 0.1f;
                    }
                    else if (Constants.gameLevel == eGameLevel.GAME_INFERNO)
                    {
                        groundMovePosX = 0.13f;
                    }
                    else
                    {
                        groundMovePosX = 0.1f;
                    }
                    
                    if(transform.name == "Ground_1")
                    {
                        transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
                    }
                    else if (transform.name == "Ground_2")
                    {
                        transform.localPosition = new Vector3(GROUND_START_POS, BASE_Y, BASE_Z);
                    }
                    
                    break;
                case eGameState.GAME_READY:
                case eGameState.GAME_PLAY:
                case eGameState.GAME_RESULT:
                    // A finished single game freezes the ground, while a multiplayer result keeps
                    // it scrolling.
                    if (Constants.gameState == eGameState.GAME_RESULT && Constants.gameType == eGameType.GAME_SINGLE)
                    {
                        return;
                    }
                    currentTime = currentTime + Time.deltaTime;
                    // One step every 1/60 s, with the leftover time carried, whatever the frame rate.
                    while (currentTime >= GROUND_MOVE_TIME)
                    {
                        transform.localPosition = transform.localPosition + Vector3.left * groundMovePosX;
                        currentTime -= GROUND_MOVE_TIME;
                    }
                    // The jump keeps any overshoot, e.g. x = -17.15 moves to 17.05.
                    if (transform.localPosition.x <= GROUND_END_POS)
                    {
                        transform.localPosition += Vector3.right * (GROUND_START_POS - GROUND_END_POS);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Both listed skins load the same texture; any other value keeps the current one, which is
    /// then set on the material again.
    /// </summary>
    public void ChangeSkin(eGroundSkin skin)
    {
        switch(skin)
        {
            case eGroundSkin.GROUND_NORMAL:
                myMainTexture = Resources.Load("Sprite/ground_2") as Texture;
                break;
            case eGroundSkin.GROUND_HARD:
                myMainTexture = Resources.Load("Sprite/ground_2") as Texture;
                break;
        }
        transform.renderer.material.mainTexture = myMainTexture;
    }

   
}
