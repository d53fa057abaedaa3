/*
 * Runs a round of the game from the shared Constants.gameState: Update branches on that state each
 * frame, and uses Constants.gameMgrSubState so the first frame in PAUSE or RESULT does one-time
 * setup while later frames wait for input or ease the camera. Pipes come from CreatePipe, which is
 * called directly when a single-player game starts and otherwise through OnRecvGameMessage on PIPE
 * messages. A pipe's kind and movement level depend on the running createPipeCount. Scores build
 * up through AddScore, are compared with per-level bests from PlayerPrefs in ShowResult, and are
 * stored by SaveScore. In multiplayer, OnRecvGameMessage mirrors the opponent bird and decides win
 * or lose, and WinResult and SendResultMsg report the outcome to RoomConnector.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameManager : MonoBehaviour {

    private const float CAMERA_POS_Z = -56.75f;
    private const float PIPE_CREATE_TIME = 1.38f;
    /// <summary>
    /// The camera eases between these two heights by CAMERA_MOVE_POS_Y per frame while z stays at
    /// CAMERA_POS_Z, so a full move from 8.8 down to 5 takes (8.8 - 5) / 0.025 = 152 frames.
    /// </summary>
    private const float CAMERA_UP_POS_Y = 8.8f;
    private const float CAMERA_DOWN_POS_Y = 5f;
    private const float CAMERA_MOVE_TIME = 0.05f;
    private const float CAMERA_MOVE_POS_Y = 0.025f;

    public FlappyBird myBird;
    /// <summary>
    /// Never moved by local input here; OnRecvGameMessage sets its position, jump and death from
    /// the opponent's network state.
    /// </summary>
    public FlappyBird atherBird;
    public UISprite playCountLabel; // ready and start sprite

    /// <summary>
    /// CreateSinglePipe picks one of these six by currentPipeSkin, and an unrecognised skin falls
    /// back to pipeObject_1.
    /// </summary>
    public Pipe pipeObject_1; // pipe 객체
    public Pipe pipeObject_2;
    public Pipe pipeObject_3;
    public Pipe pipeObject_4;
    public Pipe pipeObject_5;
    public Pipe pipeObject_6;
    /// <summary>
    /// CreatePipes draws one of the first three for the PIPE, PIPE_TWO and PIPE_THREE skins, and
    /// one of the last three for any other skin.
    /// </summary>
    public Pipes pipesObject_1;
    public Pipes pipesObject_2;
    public Pipes pipesObject_3;
    public Pipes pipesObject_4;
    public Pipes pipesObject_5;
    public Pipes pipesObject_6;

    public GameObject scoreManager; // 스코어 매니저
    public GameObject resultScoreManager; // 결과 스코어 매니저
    public GameObject bestScoreManager; // 최고 스코어 매니저
    public GameObject coinScoreManager; // 코인 스코어 매니저
    public GameObject medalManager; // 메달 매니저

    public Ground ground_1; // 바닥
    public Ground ground_2;

    public Sky sky_1; // 배경 tree
    public Sky sky_2;

    public Weed weed_1; // 배경 weed
    public Weed weed_2;

    public Mountain mountain_1; // 배경 mountain
    public Mountain mountain_2;

    /// <summary>
    /// Both skins are picked at random in InitGame and stay fixed for the round.
    /// </summary>
    private eSkySkin currentSkySkin; // 현재 배경 스킨 상태
    private ePipeSkin currentPipeSkin; // 현재 파이프 스킨 상태
    /// <summary>
    /// Read every GAME_PLAY frame: true eases the camera up toward CAMERA_UP_POS_Y, false eases it
    /// down toward CAMERA_DOWN_POS_Y.
    /// </summary>
    private bool cameraUpAction; // 카메라 이동
    private bool isPipes; // 기둥 추가 유무

    private int gameScore; // 현재 게임 점수

    /// <summary>
    /// Loaded from PlayerPrefs in Start and read again in SaveScore; ShowResult uses whichever one
    /// matches Constants.gameLevel.
    /// </summary>
    private int bestScore; // 최고 게임 점수 normal
    private int easyBestScore; // easy
    private int hellBestScore; // hell
    private int infernoBestScore; // inferno

    private float currentTime; // 바닥 타임

    private AudioSource newSound; // 효과 사운드
    private AudioSource resultSound; // 효과 사운드
    private AudioSource startSound; // 효과 사운드
    private AudioSource winSound; // 효과 사운드
    private AudioSource loseSound; // 효과 사운드

    /// <summary>
    /// Passed to OnPlaySound as plain ints; a value outside these five plays nothing.
    /// </summary>
    public enum MainSound {
        START = 0,
        RESULT = 1,
        NEW_SCORE = 2,
        WIN = 3,
        LOSE = 4
    }

    /// <summary>
    /// Goes up by one for each single pipe and for each pipe group, and sets both the group spacing
    /// and the movement level. It is reset to 0 every frame in READY and on the first frame of
    /// PAUSE and RESULT.
    /// </summary>
    public int createPipeCount; // 만들어진 기둥 수
    public int sleepCount; // 쉬는 기둥 수

    /// <summary>
    /// The first group can come only once 25 pipes exist; CreatePipe changes the gap to 20 or 10 as
    /// the count grows.
    /// </summary>
    private int pipesStartCount = 25; // 지정 기둥 생성 시작 기둥
    private int pipesCreateGapCount = 25; // 지정 기둥 생성 간격
    /// <summary>
    /// InitGame overwrites this with 25 for multiplayer and 50 for single play.
    /// </summary>
    private int movePipeStartCount = 50; // 움직이는 기둥 생성 시작 기둥

    private Transform myCameraTransform; // 카메라 Transform
    private ScoreMgr myScoreMgr; // 스코어 매니저

    private GUIMgr myGui;

    /// <summary>
    /// Lets the result sound play once per round; it is cleared in READY and on entry to PAUSE.
    /// </summary>
    private bool resultSoundPlay;
    /// <summary>
    /// Shared by the WIN and LOSE sounds, so only one of them plays. Only OnGameStart_coroutine
    /// clears it again.
    /// </summary>
    private bool winLoseSoundPlay;

    /// <summary>
    /// Fetches the camera transform and the score display, then matches child AudioSources to the
    /// five effect sounds by exact clip name. If two sources share a name, the later one found
    /// wins.
    /// </summary>
    private void Awake()
    {
        myCameraTransform = Camera.main.transform;
        myScoreMgr = scoreManager.GetComponent<ScoreMgr>();

        AudioSource[] audios = transform.GetComponentsInChildren<AudioSource>();

        foreach (AudioSource audio in audios)
        {
            if (audio.clip.name == "Result")
            {
                resultSound = audio;
            }
            if (audio.clip.name == "New")
            {
                newSound = audio;
            }
            if (audio.clip.name == "start")
            {
                startSound = audio;
            }
            if (audio.clip.name == "win")
            {
                winSound = audio;
            }
            if (audio.clip.name == "lose")
            {
                loseSound = audio;
            }
        }
    }

    /// <summary>
    /// The multiplayer result paths check myGui for null, so their result panels and win or lose
    /// sounds appear only after this has been called.
    /// </summary>
    public void setDelegate(GUIMgr gui)
    {
        myGui = gui;
    }

    /// <summary>
    /// Enters READY first, then loads each level's best with 0 as the default for a missing key,
    /// and finally randomises the skins and camera through InitGame.
    /// </summary>
    private void Start()
    {
        SetGameState(eGameState.GAME_READY); // 게임 ready 상태 초기화

        easyBestScore = PlayerPrefs.GetInt("easyBestScore", 0);
        bestScore = PlayerPrefs.GetInt("bestScore", 0);
        hellBestScore = PlayerPrefs.GetInt("hellBestScore", 0);
        infernoBestScore = PlayerPrefs.GetInt("infernoBestScore", 0);
        isPipes = false; // 기둥 추가 유무 초기화

        createPipeCount = 0; // 생성된 기둥 수 초기화
        sleepCount = 0; // 쉬는 기둥 수 초기화

        InitGame(); // 게임 초기화
    }

    // 게임을 시작하는 함수
    public void OnGameStart()
    {
        // 게임에서 ready or start 이미지 비활성화
        playCountLabel.gameObject.SetActive(false);

        // if cur game type == single
        if(Constants.gameType == eGameType.GAME_SINGLE)
        {
            // In multiplayer the first pipe is not made here; pipes arrive through
            // OnRecvGameMessage as PIPE messages so both players get the same sequence.
            CreatePipe();
        }

        // Only the display is set to 0 here; gameScore itself is reset by InitGame.
        OnScoreUpdate(0); // 최초 스코어 0점 표시

        // 현재 게임 진행 상태를 게임 중 상태로 바꿈
        SetGameState(eGameState.GAME_PLAY);
    }

    // 게임을 시작하는 함수 - 코루틴
    private IEnumerator OnGameStart_coroutine()
    {
        // Shows a 3, 2, 1, go countdown with 0.7 s per sprite, so OnGameStart runs 2.8 s after
        // this begins. It also clears winLoseSoundPlay so the next round can play a win or lose
        // sound.
        winLoseSoundPlay = false;
        // 게임에서 ready or start 이미지 활성화
        playCountLabel.gameObject.SetActive(true);
        // The x scale changes with each sprite, from 42 up to 97 for "multi_go", so each sprite is
        // drawn at its own width and a height of 64.
        playCountLabel.transform.localScale = new Vector3(42f, 64f, 1f);
        playCountLabel.spriteName = "multi_3";

        yield return new WaitForSeconds(0.7f);


        playCountLabel.transform.localScale = new Vector3(44f, 64f, 1f);
        playCountLabel.spriteName = "multi_2";
        yield return new WaitForSeconds(0.7f);


        playCountLabel.transform.localScale = new Vector3(31f, 64f, 1f);
        playCountLabel.spriteName = "multi_1";
        yield return new WaitForSeconds(0.7f);


        playCountLabel.transform.localScale = new Vector3(97f, 64f, 1f);
        playCountLabel.spriteName = "multi_go";
        // The start sound plays together with the "go" sprite, 2.1 s into the countdown.
        OnPlaySound((int)MainSound.START);
        yield return new WaitForSeconds(0.7f);
        playCountLabel.gameObject.SetActive(false);

        OnGameStart();

        yield return -1;
    }

    /// <summary>
    /// Behaviour is driven only by the shared Constants.gameState, and the PAUSE and RESULT
    /// branches split into a first frame and later frames by Constants.gameMgrSubState.
    /// </summary>
    private void Update()
    {
        switch (Constants.gameState)
        {
            // Runs every frame while in READY, so counters stay 0, the result UI stays hidden, the
            // coin label follows Constants.coinCount and the camera is held at its top position.
            case eGameState.GAME_READY:
                createPipeCount = 0; // 생성된 기둥 수 초기화
                sleepCount = 0; // 쉬는 기둥 수 초기화
                isPipes = false;
                resultSoundPlay = false;
                bestScoreManager.GetComponent<NewImage>().SetVisible(false); // 최고 점수 New Image 초기화
                bestScoreManager.GetComponent<ScoreMgr>().isVisibleFalse();
                resultScoreManager.GetComponent<ScoreMgr>().isVisibleFalse();
                coinScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(Constants.coinCount);
                medalManager.GetComponent<MedalMgr>().isVisibleFalse();
                playCountLabel.gameObject.SetActive(false); // 시작, 준비 타이틀 초기화
                CameraInitPosition(); // 카메라 포지션 초기화
                // 상대편 새는 보여지지 않는 상태
                atherBird.gameObject.SetActive(false);
                break;

            // Sub state 0 is the first frame of PAUSE: counters are reset, the Ready sprite (scale
            // 311 x 64) is shown and the camera is reset. The increment at the end makes later
            // frames skip this and only wait for a key.
            case eGameState.GAME_PAUSE:
                if (Constants.gameMgrSubState == 0)
                {
                    createPipeCount = 0; // 생성된 기둥 수 초기화
                    sleepCount = 0; // 쉬는 기둥 수 초기화
                    isPipes = false;
                    resultSoundPlay = false;

                    // 최고 점수 New Image 초기화
                    bestScoreManager.GetComponent<NewImage>().SetVisible(false);
                    bestScoreManager.GetComponent<ScoreMgr>().isVisibleFalse();
                    resultScoreManager.GetComponent<ScoreMgr>().isVisibleFalse();
                    medalManager.GetComponent<MedalMgr>().isVisibleFalse();

                    playCountLabel.gameObject.SetActive(true);
                    playCountLabel.transform.localScale = new Vector3(311f, 64f, 1f);
                    playCountLabel.spriteName = "Ready"; // ready sprite change

                    CameraInitPosition();

                    // 멀티면 상대편 새를 활성화 그 외에는 비활성화
                    if(Constants.gameType == eGameType.GAME_MULTIPLAY)
                    {
                        atherBird.gameObject.SetActive(true);
                    }
                    else
                    {
                        atherBird.gameObject.SetActive(false);
                    }

                    Constants.gameMgrSubState++;
                }
                else
                {
                    // In multiplayer a key press only reports readiness to RoomConnector, and each
                    // further key press while waiting reports it again. In single play the first
                    // key press starts the round at once.
                    if (Constants.gameType == eGameType.GAME_MULTIPLAY)
                    {
                        if (Input.anyKeyDown)
                        {
                            RoomConnector.Instance.OnGameReady();
                        }
                    }
                    else
                    {
                        if (Input.anyKeyDown) // 탭을 처음 눌렀을 때 게임 시작
                        {
                            OnGameStart();
                        }
                    }
                    
                }
                break;
            // The camera moves a fixed 0.025 per frame, not per second, so how fast it eases
            // depends on the frame rate.
            case eGameState.GAME_PLAY:
                // 카메라 위 아래로 이동
                if (cameraUpAction)
                {
                    if (myCameraTransform.localPosition.y < CAMERA_UP_POS_Y)
                    {
                        // up action
                        myCameraTransform.localPosition = myCameraTransform.localPosition + Vector3.up * CAMERA_MOVE_POS_Y;
                    }
                    // Clamps an overshoot and also snaps x to 0 and z to CAMERA_POS_Z, e.g. 8.79 +
                    // 0.025 = 8.815 becomes 8.8.
                    if (myCameraTransform.localPosition.y > CAMERA_UP_POS_Y)
                    {
                        myCameraTransform.localPosition = new Vector3(0, CAMERA_UP_POS_Y, CAMERA_POS_Z);
                    }
                }
                else
                {
                    if (myCameraTransform.localPosition.y > CAMERA_DOWN_POS_Y)
                    {
                        // down action
                        myCameraTransform.localPosition = myCameraTransform.localPosition + Vector3.down * CAMERA_MOVE_POS_Y;
                    }
                    if (myCameraTransform.localPosition.y < CAMERA_DOWN_POS_Y)
                    {
                        myCameraTransform.localPosition = new Vector3(0, CAMERA_DOWN_POS_Y, CAMERA_POS_Z);
                    }
                }
                break;
            // On the first RESULT frame the pipe counters are cleared and the result coroutine for
            // the game type is started by its string name. Later frames only ease the camera down
            // to CAMERA_DOWN_POS_Y.
            case eGameState.GAME_RESULT:
                // 게임 결과 상태로 진입할 때 초기화 작업
                if (Constants.gameMgrSubState == 0)
                {
                    createPipeCount = 0; // 생성된 기둥 수 초기화
                    sleepCount = 0; // 쉬는 기둥 수 초기화
                    isPipes = false;
                    playCountLabel.gameObject.SetActive(false); // 시작, 준비 타이틀 초기화

                    if (Constants.gameType == eGameType.GAME_SINGLE)
                    {
                        StartCoroutine("ShowResult");
                    }
                    else
                    {
                        StartCoroutine("ShowResult_multi");
                    }

                    Constants.gameMgrSubState++;
                }
                else
                {
                    // 카메라 아래로
                    if (myCameraTransform.localPosition.y > CAMERA_DOWN_POS_Y)
                    {
                        // down action
                        myCameraTransform.localPosition = myCameraTransform.localPosition + Vector3.down * CAMERA_MOVE_POS_Y;
                    }
                    if (myCameraTransform.localPosition.y < CAMERA_DOWN_POS_Y)
                    {
                        myCameraTransform.localPosition = new Vector3(0, CAMERA_DOWN_POS_Y, CAMERA_POS_Z);
                    }
                }
                break;
        }
    }

    
    /// <summary>
    /// Waits 0.3 s, plays the result sound once, and after 1.2 s more shows the medal, the final
    /// score and the best score. It then calls SaveScore, which may play the new-score sound and
    /// show the New image.
    /// </summary>
    private IEnumerator ShowResult()
    {
        // 게임 결과 타이틀이 나오기전 0.3초 딜레이
        yield return new WaitForSeconds(0.3f);

        if (resultSoundPlay == false)
        {
            OnPlaySound((int)MainSound.RESULT);
            resultSoundPlay = true;
        }

        // 게임 결과 타이틀이 나온 이후 1.2초 후 스코어가 나타난다
        yield return new WaitForSeconds(1.2f);
        medalManager.GetComponent<MedalMgr>().OnMedal(gameScore);
        resultScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
        bestScoreManager.SetActive(true);
        // 최고 점수 비교
        if (Constants.gameLevel == eGameLevel.GAME_EASY)
        {
            if (easyBestScore >= gameScore)
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(easyBestScore);
            }
            else
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
            }
        }
        else if (Constants.gameLevel == eGameLevel.GAME_NORMAL)
        {
            if (bestScore >= gameScore)
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(bestScore);
            }
            else
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
            }

        }
        else if (Constants.gameLevel == eGameLevel.GAME_HELL)
        {
            if (hellBestScore >= gameScore)
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(hellBestScore);
            }
            else
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
            }
        }
        else if (Constants.gameLevel == eGameLevel.GAME_INFERNO)
        {
            if (infernoBestScore >= gameScore)
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(infernoBestScore);
            }
            else
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
            }
        }
        else
        {
            if (bestScore >= gameScore)
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(bestScore);
            }
            else
            {
                bestScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(gameScore);
            }
        }
       
        // SaveScore reads PlayerPrefs again, so the stored value, not the field shown above,
        // decides whether this is a new record.
        SaveScore();

        // 게임 점수 안보이기
        myScoreMgr.isVisibleFalse();
        yield return -1;
    }

    /// <summary>
    /// Same 0.3 s and 1.2 s timing as ShowResult, but it fills the multiplayer result panel from
    /// RoomConnector's gameInfoList and saves no best score. Without a GUI only the score is
    /// hidden.
    /// </summary>
    private IEnumerator ShowResult_multi()
    {
        // 게임 결과 타이틀이 나오기전 0.3초 딜레이
        yield return new WaitForSeconds(0.3f);

        if (resultSoundPlay == false)
        {
            OnPlaySound((int)MainSound.RESULT);
            resultSoundPlay = true;
        }

        // 게임 결과 타이틀이 나온 이후 1.2초 후 스코어가 나타난다
        yield return new WaitForSeconds(1.2f);
        if (myGui != null)
        {
            myGui.resultMultiMenu.setupPlayer(RoomConnector.Instance.gameInfoList);
            myGui.resultMultiMenu.showAll();
        }
        
        // 게임 점수 안보이기
        myScoreMgr.isVisibleFalse();
        yield return -1;
    }

    /// <summary>
    /// PLAYER_POSITION carries the opponent's bird state at gameInfoList[index], PIPE spawns the
    /// next pipe, and GAMERESULT ends the race.
    /// </summary>
    public void OnRecvGameMessage(int type, int index = 0)
    {
        // type is compared with ePacketType values cast to int. index matters only for
        // PLAYER_POSITION, where it selects the opponent's entry.
        if(type == (int)ePacketType.PLAYER_POSITION)
        {
            PlayerGameInfo game = RoomConnector.Instance.gameInfoList[index];
            if(game != null)
            {
                // touchGameTime marks each opponent update, so a message that repeats the last
                // handled time is ignored instead of being replayed as another jump.
                if (atherBird.updateTime != game.touchGameTime)
                {
                    atherBird.updateTime = game.touchGameTime;
                    atherBird.setLocalPosition(game.currentY);
                    // A live opponent is placed at currentY and then jumps: on the host at once,
                    // and elsewhere through delay_Jump with the same y. A dead one gets BirdDead.
                    if (game.live)
                    {
                        if (Constants.isHost)
                        {
                            atherBird.Jump();
                        }
                        else
                        {
                            atherBird.delay_Jump(game.currentY);
                        }
                    }
                    else
                    {
                        atherBird.BirdDead();
                    }
                }
            }
        }
        else if (type == (int)ePacketType.PIPE)
        {
            CreatePipe();
        }
        else if (type == (int)ePacketType.GAMERESULT)
        {
            bool result = false;
            // The local player wins on GAMERESULT only if their own bird is still alive.
            if (myBird.currentBirdState != eBirdState.BIRD_DIE)
            {
                result = true;
            }
            // Without a GUI the title and the sound are skipped, and WinResult is not started
            // either.
            if(myGui != null)
            {
                myGui.resultMultiMenu.showOnlyTitle();
                myGui.resultMultiMenu.setTitle(result);
                if(result == true)
                {
                    OnPlaySound((int)MainSound.WIN);
                    // OnPlaySound has already set winLoseSoundPlay, so the WIN sound that
                    // SendResultMsg later requests through WinResult will not play a second time.
                    StartCoroutine(WinResult());
                }
                else
                {
                    OnPlaySound((int)MainSound.LOSE);
                }
            }
        }

    }

    /// <summary>
    /// After a 2 s delay it plays the win pose, resets the camera and reports the result, but only
    /// if the local bird is still alive by then.
    /// </summary>
    public IEnumerator WinResult()
    {
        // 게임 결과 타이틀이 나오기전 2초 딜레이
        yield return new WaitForSeconds(2.0f);

        // 내 화면에 아직 죽지 않았으면
        if (myBird != null && myBird.currentBirdState != eBirdState.BIRD_DIE)
        {
            myBird.BirdWinResult();
            CameraInitPosition();

            // 서버로 결과 보냄
            SendResultMsg();
        }
        yield return -1;
    }

    /// <summary>
    /// Here the winner is decided by whether the opponent bird is dead, not by the local bird. The
    /// result is reported to RoomConnector whether or not a GUI is set.
    /// </summary>
    public void SendResultMsg()
    {
        bool winner = false;

        if (atherBird.currentBirdState == eBirdState.BIRD_DIE)
        {
            winner = true;
        }

        if (myGui != null)
        {
            myGui.resultMultiMenu.showOnlyTitle();
            myGui.resultMultiMenu.setTitle(winner);
            if (winner == true)
            {
                OnPlaySound((int)MainSound.WIN);
            }
            else
            {
                OnPlaySound((int)MainSound.LOSE);
            }
        }
        RoomConnector.Instance.OnResultGame();
    }
    
    // 기둥 생성 함수
    public void CreatePipe()
    {
        // Multiplayer always gets single pipes; fixed pipe groups appear only in single play.
        if (Constants.gameType == eGameType.GAME_SINGLE)
        {
            // The count is checked before it is incremented. Example: after 25 singles the count
            // is 25 and 25 % 25 == 0, so the 26th call makes a group and the count becomes 26; the
            // next group comes at a count of 50.
            if (createPipeCount >= pipesStartCount && (createPipeCount % pipesCreateGapCount == 0)) // 지정 기둥 생성
            {
                isPipes = true;
                createPipeCount = createPipeCount + 1;

                // The gap is chosen from the count after the increment. A group at 100 makes the
                // count 101 and sets the gap to 20, so the next group comes at 120; a group at 200
                // sets it to 10, so the next comes at 210.
                if (createPipeCount >= 0 && createPipeCount < 100)
                {
                    pipesCreateGapCount = 25;
                }
                else if (createPipeCount >= 100 && createPipeCount < 200)
                {
                    pipesCreateGapCount = 20;
                }
                else
                {
                    pipesCreateGapCount = 10;
                }
                CreatePipes();
            }
            else
            {
                CreateSinglePipe();
            }
        }
        else
        {
            CreateSinglePipe();
        }
    }

   
    private void CreatePipes()
    {
        // Range(int, int) excludes its upper bound, so the value is 0, 1 or 2, and each of the
        // three group prefabs in the skin family is equally likely.
        int randomValue = UnityEngine.Random.Range(0, 3);
        if (currentPipeSkin == ePipeSkin.PIPE || currentPipeSkin == ePipeSkin.PIPE_TWO || currentPipeSkin == ePipeSkin.PIPE_THREE)
        {
            if (randomValue == 0)
            {
                Instantiate(pipesObject_1);
            }
            else if (randomValue == 1)
            {
                Instantiate(pipesObject_2);
            }
            else
            {
                Instantiate(pipesObject_3);
            }
        }
        else
        {
            if (randomValue == 0)
            {
                Instantiate(pipesObject_4);
            }
            else if (randomValue == 1)
            {
                Instantiate(pipesObject_5);
            }
            else
            {
                Instantiate(pipesObject_6);
            }
        }
    }
    /// <summary>
    /// Increments the count first, then writes the shared Constants.isPipeMoving, and only then
    /// instantiates the prefab, so the flag already holds this pipe's level when the copy is made.
    /// </summary>
    private void CreateSinglePipe()
    {
        createPipeCount = createPipeCount + 1; // 기둥을 만들기 때문에 만들어진 기둥 수 증가

        // 만들어진 기둥수가 움직이는 기둥 생성 시작 기둥 수를 넘어가면 움직이는 기둥이 온다.
        if (createPipeCount >= movePipeStartCount)
        {
            // 기둥 움직임 조정
            int movePipeRate = UnityEngine.Random.Range(0, 11);

            // The first pipe at the exact start count always moves.
            if (createPipeCount == movePipeStartCount)
            {
                Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_MOVE;
                if (Constants.gameType == eGameType.GAME_MULTIPLAY)
                {
                    Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                }
                

            }
            else if (createPipeCount > movePipeStartCount && createPipeCount < 100)
            {
                if (movePipeRate <= 3)
                {
                    if (movePipeRate <= 2)
                    {
                        Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_MOVE;
                        if (Constants.gameType == eGameType.GAME_MULTIPLAY)
                        {
                            Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                        }
                    }
                    else
                    {
                        Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                    }
                }
                else
                {
                    Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_NORMAL;
                }
            }
            else if (createPipeCount >= 100 && createPipeCount < 200)
            {
                if (movePipeRate <= 5)
                {
                    if (movePipeRate <= 3)
                    {
                        Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_MOVE;
                        if (Constants.gameType == eGameType.GAME_MULTIPLAY)
                        {
                            Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                        }
                    }
                    else
                    {
                        Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                    }
                }
                else
                {
                    Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_NORMAL;
                }
            }
            else
            {
                if (movePipeRate <= 5)
                {
                    Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_MOVE;
                    if (Constants.gameType == eGameType.GAME_MULTIPLAY)
                    {
                        Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                    }
                }
                else
                {
                    Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_TWO_MOVE;
                }
            }
        }
        else
        {
            // Pipes before movePipeStartCount (50 in single play, 25 in multiplayer) are always
            // NORMAL.
            Constants.isPipeMoving = ePipeLevel.PIPE_LEVEL_NORMAL;
        }
        

        if (currentPipeSkin == ePipeSkin.PIPE)
        {
            Instantiate(pipeObject_1);
        }
        else if (currentPipeSkin == ePipeSkin.PIPE_TWO)
        {
            Instantiate(pipeObject_2);
        }
        else if (currentPipeSkin == ePipeSkin.PIPE_THREE)
        {
            Instantiate(pipeObject_3);
        }
        else if (currentPipeSkin == ePipeSkin.WOOD_NORMAL)
        {
            Instantiate(pipeObject_4);
        }
        else if (currentPipeSkin == ePipeSkin.WOOD_TWO)
        {
            Instantiate(pipeObject_5);
        }
        else if (currentPipeSkin == ePipeSkin.WOOD_THREE)
        {
            Instantiate(pipeObject_6);
        }
        else
        {
            Instantiate(pipeObject_1);
        }
    }

    // 스코어 이미지로 표시해주는 함수
    public void OnScoreUpdate(int score)
    {
        // Updates only the display and leaves gameScore as it is.
        myScoreMgr.OnScoreUpdate(score);
    }

    /// <summary>
    /// Adds one point with no upper bound and shows the new total right away.
    /// </summary>
    public void AddScore()
    {
        gameScore = gameScore + 1;
        myScoreMgr.OnScoreUpdate(gameScore);
    }

    /// <summary>
    /// The coin count lives in the shared Constants and is written to PlayerPrefs only when
    /// SaveScore runs.
    /// </summary>
    public void AddCoin()
    {
        // 코인 한개 ++
        Constants.coinCount = Constants.coinCount + 1;

        coinScoreManager.GetComponent<ScoreMgr>().OnScoreUpdate(Constants.coinCount);
    }


    /// <summary>
    /// Only sets the flag; Update moves the camera over the following GAME_PLAY frames.
    /// </summary>
    public void CameraDownAction()
    {
        cameraUpAction = false;
    }


    public void CameraUpAction()
    {
        cameraUpAction = true;
    }

    /// <summary>
    /// Puts the camera straight at the top and sets the up flag, so PLAY frames keep it there until
    /// CameraDownAction is called.
    /// </summary>
    public void CameraInitPosition()
    {
        cameraUpAction = true;
        myCameraTransform.localPosition = new Vector3(0, CAMERA_UP_POS_Y, CAMERA_POS_Z);
    }

    /// <summary>
    /// Calls Constants.initSubState after setting the state; Update's PAUSE and RESULT branches
    /// depend on Constants.gameMgrSubState being 0 on entry to run their first-frame setup.
    /// </summary>
    public void SetGameState(eGameState state)
    {
        Constants.gameState = state;
        Constants.initSubState();
    }

    /// <summary>
    /// Resets the score and the camera, sets how soon moving pipes start for this game type, and
    /// picks random background and pipe skins. The ground pieces are not re-skinned here.
    /// </summary>
    public void InitGame()
    {
        gameScore = 0; // 게임 현재 스코어 수 초기화

        CameraInitPosition();

        if (Constants.gameType == eGameType.GAME_MULTIPLAY)
        {
            movePipeStartCount = 25;
        }
        else
        {
            movePipeStartCount = 50;
        }

        // Range(0, 4) gives 0 to 3; the same sky skin goes to both copies of the tree, mountain
        // and weed layers so they match.
        int randomValue = UnityEngine.Random.Range(0, 4);

        currentSkySkin = (eSkySkin)randomValue;

        sky_1.ChangeSkin(currentSkySkin); // 배경 tree 스킨 적용
        sky_2.ChangeSkin(currentSkySkin);
        mountain_1.ChangeSkin(currentSkySkin); // 배경 mountain 스킨 적용
        mountain_2.ChangeSkin(currentSkySkin);
        weed_1.ChangeSkin(currentSkySkin);
        weed_2.ChangeSkin(currentSkySkin);

        // A value from 0 to 5 cast to ePipeSkin; it picks both the single-pipe prefab and the
        // group family.
        randomValue = UnityEngine.Random.Range(0, 6);
        currentPipeSkin = (ePipeSkin)randomValue;

        currentTime = 0f; // 바닥 타임 초기화
    }


    public int GetScore()
    {
        return gameScore;
    }

    /// <summary>
    /// Reads the stored best for the current level, with any level not listed using the normal
    /// "bestScore" key. Only a strictly higher score is stored, and that also plays the new-score
    /// sound and shows the New image. The coin count is written every time.
    /// </summary>
    public void SaveScore()
    {
        int savedBestScore = 0;
        if (Constants.gameLevel == eGameLevel.GAME_EASY)
        {
            easyBestScore = PlayerPrefs.GetInt("easyBestScore", 0);
            savedBestScore = easyBestScore;
        }
        else if (Constants.gameLevel == eGameLevel.GAME_NORMAL)
        {
            bestScore = PlayerPrefs.GetInt("bestScore", 0);
            savedBestScore = bestScore;
        }
        else if (Constants.gameLevel == eGameLevel.GAME_HELL)
        {
            hellBestScore = PlayerPrefs.GetInt("hellBestScore", 0);
            savedBestScore = hellBestScore;
        }
        else if (Constants.gameLevel == eGameLevel.GAME_INFERNO)
        {
            infernoBestScore = PlayerPrefs.GetInt("infernoBestScore", 0);
            savedBestScore = infernoBestScore;
        }
        else
        {
            bestScore = PlayerPrefs.GetInt("bestScore", 0);
            savedBestScore = bestScore;
        }

        // A tie does not count as a record: a stored 20 and a score of 20 changes nothing, while a
        // score of 21 writes 21.
        if (savedBestScore < gameScore)
        {
            OnPlaySound((int)MainSound.NEW_SCORE);
            if (Constants.gameLevel == eGameLevel.GAME_EASY)
            {
                easyBestScore = gameScore;
                PlayerPrefs.SetInt("easyBestScore", easyBestScore);
            }
            else if (Constants.gameLevel == eGameLevel.GAME_NORMAL)
            {
                bestScore = gameScore;
                PlayerPrefs.SetInt("bestScore", bestScore); // 점수 저장
            }
            else if (Constants.gameLevel == eGameLevel.GAME_HELL)
            {
                hellBestScore = gameScore;
                PlayerPrefs.SetInt("hellBestScore", hellBestScore);
            }
            else if (Constants.gameLevel == eGameLevel.GAME_INFERNO)
            {
                infernoBestScore = gameScore;
                PlayerPrefs.SetInt("infernoBestScore", infernoBestScore);
            }
            else
            {
                bestScore = gameScore;
                PlayerPrefs.SetInt("bestScore", bestScore); // 점수 저장
            }
            
            bestScoreManager.GetComponent<NewImage>().SetVisible(true);
        }
        PlayerPrefs.SetInt("coinCount", Constants.coinCount);
    }

    public ePipeSkin GetPipeSkin()
    {
        return currentPipeSkin;
    }

    /// <summary>
    /// Does nothing when Constants.isSound is 0. A sound that is still playing is not restarted,
    /// and WIN and LOSE share winLoseSoundPlay, so once either has played neither plays again until
    /// the flag is cleared.
    /// </summary>
    void OnPlaySound(int id)
    {
        if (Constants.isSound != 0)
        {
            switch (id)
            {
                case (int)MainSound.START:
                    if (startSound.isPlaying == false)
                    {
                        startSound.Play();
                    }
                    break;
                case (int)MainSound.RESULT:
                    if (resultSound.isPlaying == false)
                    {
                        resultSound.Play();
                    }
                    break;
                case (int)MainSound.NEW_SCORE:
                    if (newSound.isPlaying == false)
                    {
                        newSound.Play();
                    }
                    break;

                case (int)MainSound.WIN:
                    if (winLoseSoundPlay == false && winSound.isPlaying == false)
                    {
                        winLoseSoundPlay = true;
                        winSound.Play();
                    }
                    break;

                case (int)MainSound.LOSE:
                    if (winLoseSoundPlay == false && loseSound.isPlaying == false)
                    {
                        winLoseSoundPlay = true;
                        loseSound.Play();
                    }
                    break;
            }
        }

    }
}
