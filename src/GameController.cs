/*
 * Runs one session of a lane-based driving game: it lays out scrolling road platforms, keeps a
 * pool of enemy cars, switches between menu and play UI, and turns first-touch or mouse input into
 * raycasts against Button-tagged objects. Start either goes straight into play, when the stored
 * PlayMode flag is set, or shows the menu. StartPlay schedules a countdown through repeated Invoke
 * calls, and the countdown sets m_bGameStarted when it ends. Update recycles platforms and
 * refreshes the score text every m_durationToPlatformCheck seconds; once the game has started it
 * also adds to the score, spawns enemies and repeats held lane moves. ShowGameover pauses
 * everything, stores the score and then loads the Leaderboard scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using ChartboostSDK;
using PreviewLabs;

public class GameController : MonoBehaviour, LevelInfo
{
    public AudioClip m_buttonAudioClip;
    public AudioClip m_CarOnIdleClip;
    public AudioClip m_backgroundMusicClip;
    public AudioClip m_CountDownClip;
    public AudioClip m_CollisionClip;
    public AudioClip m_TrackChangingClip;
    public GameObject m_ratingScreenPrefab;
    public GameObject m_ratingScreenWithoutAdsPrefab;
    public GameObject m_pauseScreenPrefab;
    public GameObject m_SoundButton;
    public GameObject m_Title;

    public GameObject[] m_platformsLoaded;
    public GameObject[] m_enemyCarsLoaded;
    public float m_enemySpawnDistanceFromPlayer;
    public float m_enemySpawnDistanceFromOtherEnemy;
    public GameObject m_playerCar;
    public TextMesh m_scoreTM;
    public TextMesh m_CountDownTxt;
    public GameObject[] m_GOsMenuUI;
    public GameObject[] m_GOsPlayUI;
    public GameObject m_highScoreDisplay;

    /// <summary>
    /// StartCountDown shows and then decrements this on each 0.8 s tick, so the screen reads 3, 2,
    /// 1; when it reaches 0 the game starts.
    /// </summary>
    int m_Countdown = 3;
    /// <summary>
    /// Until this is set, Update still recycles platforms and refreshes the score text, but it adds
    /// no score, spawns no enemies and repeats no held moves.
    /// </summary>
    bool m_bGameStarted = false;
    /// <summary>
    /// While true, Update returns at once. The pause button and ShowGameover set it, and
    /// ContinueFromPausedState clears it.
    /// </summary>
    bool m_bPause = false;
    /// <summary>
    /// Platforms ordered nearest-first along z. CheckPlatformPlacements moves the front entry
    /// behind the last one, so the list order keeps matching the road order.
    /// </summary>
    ArrayList m_platforms = new ArrayList();
    float m_timeToPlatformCheck = 0.3f;
    float m_durationToPlatformCheck = 0.3f;
    float m_timeToCreateNewEnemyCar = 0;
    /// <summary>
    /// With a duration of 0, the spawn timer falls below zero on every frame with a positive
    /// deltaTime, so the enemy check runs on each frame after the game starts.
    /// </summary>
    float m_durationToCreateNewEnemyCar = 0;
    /// <summary>
    /// Enemy pool: each car sits in exactly one of these two lists. The in-game list is kept in
    /// spawn order, oldest first.
    /// </summary>
    ArrayList m_enemyCarsInGame = new ArrayList();
    ArrayList m_enemyCarsNotInGame = new ArrayList();
    /// <summary>
    /// Speed times elapsed time, summed each frame after the start. It is shown and saved truncated
    /// to an int.
    /// </summary>
    float m_score = 0;
    PlayerControl m_playerControl;
    /// <summary>
    /// Time.time of the last lane step. Update repeats the move in m_moveType once more than 0.15 s
    /// have passed since this value.
    /// </summary>
    float m_moveButtonDownTime;
    int m_moveType = 0; // 0 is not move, 1 is left and 2 is right
    float m_currentSpeed;
    bool m_bPlayMode = false;
    /// <summary>
    /// High score read from prefs at start. The first time m_score passes it, the high-score
    /// animation plays, and only once because of m_bHighScoreDisplayed.
    /// </summary>
    int m_oldHighScore = 0;
    bool m_bHighScoreDisplayed = false;
    bool m_bFullScreenAdsShown;
    bool m_bGPGSignIn;

    /// <summary>
    /// Scratch list that AddNewEnemyCar reuses to hold the lanes not yet taken in one spawn row.
    /// </summary>
    ArrayList m_xPositions = new ArrayList();
    /// <summary>
    /// Lane x positions, 4 units apart and in ascending order; MoveLeft and MoveRight depend on
    /// that order when they step to a neighbouring lane.
    /// </summary>
    float[] m_lanePositions = new float[] { -8, -4, 0, 4, 8 };


    static int m_adsShowCount = 100;
    /// <summary>
    /// Static, so the value survives scene reloads. The first OnEnable clears it, and it stays
    /// false on later loads.
    /// </summary>
    static bool m_bFirstTime = true;
 

    // Use this for initialization
    void Start()
    {
        // Sets up the ad SDK and caches an interstitial at the default location.
        Chartboost.CreateWithAppId("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
        Chartboost.cacheInterstitial(CBLocation.Default);

        // A true PlayMode flag skips the menu and starts play. The flag is then reset and flushed,
        // so the next load shows the menu unless the flag is set again.
        m_bPlayMode = PreviewLabs.PlayerPrefs.GetBool("PlayMode", false);
        if (!m_bPlayMode)
        {
            PlayGameServices.enableDebugLog(true);
            // Sign-in waits for the first OnGUI call, which clears this flag, so authenticate runs
            // once per load.
            m_bGPGSignIn = true;
        }
        if (m_bPlayMode)
        {
            PreviewLabs.PlayerPrefs.SetBool("PlayMode", false);
            PreviewLabs.PlayerPrefs.Flush();
        }

        m_timeToPlatformCheck = m_durationToPlatformCheck;
        m_timeToCreateNewEnemyCar = m_durationToCreateNewEnemyCar;

        m_playerControl = m_playerCar.GetComponent<PlayerControl>();

        m_scoreTM.text = "Score: " + (int)m_score;
        // The speed is sampled here and again only on each platform check, so the score grows at a
        // speed up to 0.3 s old.
        m_currentSpeed = m_playerControl.m_speed;
        // The key comes out as "TGHighScore0Score".
        m_oldHighScore = PreviewLabs.PlayerPrefs.GetInt("TGHighScore" + 0 + "Score");

        for (int i = 0; i < m_platformsLoaded.Length; i++)
        {
            GameObject platform = m_platformsLoaded[i];
            // Lays the platforms end to end along z, starting at 10. With a z scale of 20, for
            // example, they land at 10, 30 and 50.
            platform.transform.position = new Vector3(platform.transform.position.x, platform.transform.position.y, 10 + i * platform.transform.localScale.z);
            m_platforms.Add(platform);
        }
        for (int i = 0; i < m_enemyCarsLoaded.Length; i++)
        {
            GameObject enemyCar = m_enemyCarsLoaded[i];
            enemyCar.SetActive(false);
            m_enemyCarsNotInGame.Add(enemyCar);
        }

        if (m_bPlayMode)
        {
            StartPlay();
        }
        else
        {
            SwitchToMenuUI();
        }

        // The sound button shows state 2 when sound is on and state 1 when it is off. The music
        // source plays or stops to match.
        if (SoundManager.IsSoundEnabled())
            m_SoundButton.GetComponent<ButtonState>().SetState(2);
        else 
            m_SoundButton.GetComponent<ButtonState>().SetState(1);

        if (SoundManager.IsSoundEnabled())
            GetComponent<AudioSource>().Play();
        else 
            GetComponent<AudioSource>().Stop();
    }

    private void OnGUI()
    {
        if (m_bGPGSignIn)
        {
            m_bGPGSignIn = false;
            PlayGameServices.authenticate();
        }
    }

    /// <summary>
    /// Counts calls in the static m_adsShowCount and resets it to 0 once it reaches 3. From the
    /// starting value of 100, the first call resets it straight to 0, and later calls cycle 1, 2,
    /// 0.
    /// </summary>
    void ShowAds()
    {
        m_adsShowCount++;
        if (m_adsShowCount >= 3)
        {
            m_adsShowCount = 0;
        }
    }

    void OnEnable()
    {
        if (m_bFirstTime)
        {
            m_bFirstTime = false;
        }
    }

    /// <summary>
    /// Shows the play UI and gives the music source the background clip. It puts the player into
    /// speed-increase mode and schedules the first countdown tick 0.8 s later.
    /// </summary>
    void StartPlay()
    {
        
        SwitchToPlayUI();

        GetComponent<AudioSource>().clip = m_backgroundMusicClip;
        m_playerControl.SetIncreaseSpeedMode();

        Invoke("StartCountDown", 0.8f);
        m_bPlayMode = true;
    }

    void SwitchToMenuUI()
    {
        for (int i = 0; i < m_GOsPlayUI.Length; i++)
        {
            m_GOsPlayUI[i].SetActive(false);
        }
        for (int i = 0; i < m_GOsMenuUI.Length; i++)
        {
            m_GOsMenuUI[i].SetActive(true);
        }

        // The countdown text stays hidden on the menu. SwitchToPlayUI shows it again.
        m_CountDownTxt.GetComponent<Renderer>().enabled = false;
    }

    void SwitchToPlayUI()
    {
        for (int i = 0; i < m_GOsMenuUI.Length; i++)
        {
            m_GOsMenuUI[i].SetActive(false);
        }
        for (int i = 0; i < m_GOsPlayUI.Length; i++)
        {
            m_GOsPlayUI[i].SetActive(true);
        }

        m_CountDownTxt.GetComponent<Renderer>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, this controller handles no input, platform recycling, scoring or spawning.
        if (m_bPause)
            return;
        // A press of Back or Menu makes this frame skip all the work below.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            return;
        }

        HandleTouchActions();

        // Every 0.3 s: recycle at most one platform, resample the speed, refresh the score text
        // and check for a new high score.
        m_timeToPlatformCheck -= Time.deltaTime;
        if (m_timeToPlatformCheck < 0)
        {
            m_timeToPlatformCheck = m_durationToPlatformCheck;
            CheckPlatformPlacements();
            m_currentSpeed = m_playerControl.m_speed;
            m_scoreTM.text = "Score: " + (int)m_score;

            if (!m_bHighScoreDisplayed && m_score > m_oldHighScore)
            {
                m_bHighScoreDisplayed = true;
                m_highScoreDisplay.GetComponent<Animation>().Play();
            }
        }

        if (!m_bGameStarted)
            return;

        // At speed 20 and 60 fps, for example, each frame adds about 0.33.
        m_score += Time.deltaTime * m_currentSpeed;

        m_timeToCreateNewEnemyCar -= Time.deltaTime;
        if (m_timeToCreateNewEnemyCar < 0)
        {
            m_timeToCreateNewEnemyCar = m_durationToCreateNewEnemyCar;
            CheckForEnemyPlacements();
        }

        // Holding a move button repeats the step. MoveLeft and MoveRight reset
        // m_moveButtonDownTime, so each later step comes at least 0.15 s after the last one, until
        // TouchUpAt clears m_moveType.
        if (m_moveType != 0 && (Time.time - m_moveButtonDownTime) > 0.15f)
        {
            if (m_moveType == 1)
            {
                MoveLeft();
            }
            else
            {
                MoveRight();
            }
        }
    }

    /// <summary>
    /// Tests only the front platform and needs at least one entry. Once no camera sees its
    /// renderer, it moves behind the last platform, overlapping it by 0.3, and gets a new material.
    /// For example, with the last platform at z 90 and a scale of 20, it moves to 109.7.
    /// </summary>
    void CheckPlatformPlacements()
    {
        GameObject platform = (GameObject)m_platforms[0];
        if (platform.GetComponent<Renderer>().isVisible == false)
        {
            GameObject lastPlatform = (GameObject)m_platforms[m_platforms.Count - 1];
            platform.transform.position = new Vector3(platform.transform.position.x, platform.transform.position.y, lastPlatform.transform.position.z + platform.transform.localScale.z - 0.3f);
            platform.GetComponent<Platform>().SetMaterial();
            m_platforms.RemoveAt(0);
            m_platforms.Add(platform);
        }
    }

    /// <summary>
    /// Returns at most the oldest active car to the free pool on each call, and only when it is
    /// behind the player and not visible. The car stays active until AddCarAt places it again. The
    /// row size starts at 1; only when the first draw exceeds 2 can each of three further draws add
    /// a car, gated by a score above 50, 400 and 600. A row can therefore hold up to 4 cars.
    /// </summary>
    void CheckForEnemyPlacements()
    {
        if (m_enemyCarsInGame.Count < 0)
            return;

        if (m_enemyCarsInGame.Count > 0)
        {
            GameObject enemyCar = (GameObject)m_enemyCarsInGame[0];
            if ((enemyCar.transform.position.z < m_playerCar.transform.position.z) && enemyCar.GetComponent<Renderer>().isVisible == false)
            {
                m_enemyCarsInGame.RemoveAt(0);
                m_enemyCarsNotInGame.Add(enemyCar);
            }
        }

        int carCount = 1;
        int randomNumber = TGUnityUtilities.RandomNumber(0, 5);
        if (randomNumber > 2)
        {
            randomNumber = TGUnityUtilities.RandomNumber(5, 10);
            if (m_score > 50 && randomNumber > 7)
                carCount++;
            randomNumber = TGUnityUtilities.RandomNumber(10, 15);
            if (m_score > 400 && randomNumber > 12)
                carCount++;
            randomNumber = TGUnityUtilities.RandomNumber(15, 20);
            if (m_score > 600 && randomNumber > 18)
                carCount++;
        }
        AddNewEnemyCar(carCount);
    }

    /// <summary>
    /// Does nothing when no car is free. All cars in a row share one z at the player's height.
    /// Example: player at z 100, spawn distance 50, spacing 30. With the last car at 120, z is 150;
    /// with the last car at 110, 140 is raised to 150.
    /// </summary>
    void AddNewEnemyCar(int nCarsToAdd)
    {
        if (m_enemyCarsNotInGame.Count > 0)
        {
            float z = 0;
            if (m_enemyCarsInGame.Count == 0)
            {
                z = m_playerCar.transform.position.z + m_enemySpawnDistanceFromPlayer;
            }
            else
            {
                GameObject car = (GameObject)m_enemyCarsInGame[m_enemyCarsInGame.Count - 1];
                z = car.transform.position.z + m_enemySpawnDistanceFromOtherEnemy;
                if (z < m_playerCar.transform.position.z + m_enemySpawnDistanceFromPlayer)
                {
                    z = m_playerCar.transform.position.z + m_enemySpawnDistanceFromPlayer;
                }
            }

            Vector3 carPosition1 = new Vector3(m_lanePositions[TGUnityUtilities.RandomNumber(0, m_lanePositions.Length - 1)], m_playerCar.transform.position.y, z);

            AddCarAt(carPosition1);

            // Extra cars get distinct lanes. The first car's lane is left out of m_xPositions, and
            // each chosen index is removed before the next pick. AddCarAt skips silently when the
            // pool runs dry, so a row can come out shorter.
            if (nCarsToAdd > 1)
            {
                m_xPositions.Clear();
                for (int i = 0; i < m_lanePositions.Length; i++)
                {
                    if (carPosition1.x == m_lanePositions[i])
                        continue;

                    m_xPositions.Add(m_lanePositions[i]);
                }
                int randomIndex = TGUnityUtilities.RandomNumber(0, m_xPositions.Count - 1);
                Vector3 carPosition2 = new Vector3((float)m_xPositions[randomIndex], m_playerCar.transform.position.y, z);

                AddCarAt(carPosition2);

                if (nCarsToAdd > 2)
                {
                    m_xPositions.RemoveAt(randomIndex);
                    randomIndex = TGUnityUtilities.RandomNumber(0, m_xPositions.Count - 1);
                    Vector3 carPosition3 = new Vector3((float)m_xPositions[randomIndex], m_playerCar.transform.position.y, z);

                    AddCarAt(carPosition3);
                }

                if (nCarsToAdd > 3)
                {
                    m_xPositions.RemoveAt(randomIndex);
                    randomIndex = TGUnityUtilities.RandomNumber(0, m_xPositions.Count - 1);
                    Vector3 carPosition4 = new Vector3((float)m_xPositions[randomIndex], m_playerCar.transform.position.y, z);

                    AddCarAt(carPosition4);
                }
            }
        }
    }

    /// <summary>
    /// Takes the oldest free car, places and activates it, then appends it to the in-game list,
    /// which keeps that list in spawn order.
    /// </summary>
    void AddCarAt(Vector3 position)
    {
        if (m_enemyCarsNotInGame.Count > 0)
        {
            GameObject enemyCar = (GameObject)m_enemyCarsNotInGame[0];
            enemyCar.transform.position = position;
            enemyCar.SetActive(true);
            m_enemyCarsNotInGame.RemoveAt(0);
            m_enemyCarsInGame.Add(enemyCar);
        }
    }

    /// <summary>
    /// Records the direction and time so a held button repeats. Nothing happens if the car is
    /// already heading to the leftmost lane. Otherwise the target is the lane just left of the
    /// current target while the car is moving, or just left of its x while it is still. Moving
    /// toward 4, the loop stops there and leaves 0. Standing at 0, it leaves -4.
    /// </summary>
    void MoveLeft()
    {
        m_moveType = 1;
        m_moveButtonDownTime = Time.time;
        if (m_playerControl.m_bMoveToNextPosition && m_playerControl.m_nextXPosition == m_lanePositions[0])
            return;

        if (m_playerCar.transform.position.x != m_lanePositions[0])
        {
            float x = m_lanePositions[0];
            if (m_playerControl.m_bMoveToNextPosition)
            {
                for (int i = 0; i < m_lanePositions.Length; i++)
                {
                    if (m_playerControl.m_nextXPosition == m_lanePositions[i])
                        break;
                    x = m_lanePositions[i];
                }
            }
            else
            {
                for (int i = 0; i < m_lanePositions.Length; i++)
                {
                    if (m_playerCar.transform.position.x <= m_lanePositions[i])
                        break;
                    x = m_lanePositions[i];
                }
            }
            m_playerControl.SetNewXPosition(x);
        }
    }

    /// <summary>
    /// Mirror of MoveLeft, scanning the lanes from the right. Standing at 0, the loop sets 8, then
    /// 4, and stops at 0, so the target becomes 4. Moving toward -4, the target becomes 0.
    /// </summary>
    void MoveRight()
    {
        m_moveType = 2;
        m_moveButtonDownTime = Time.time;
        if (m_playerControl.m_bMoveToNextPosition && m_playerControl.m_nextXPosition == m_lanePositions[m_lanePositions.Length - 1])
            return;

        if (m_playerCar.transform.position.x != m_lanePositions[m_lanePositions.Length - 1])
        {
            float x = m_lanePositions[m_lanePositions.Length - 1];
            if (m_playerControl.m_bMoveToNextPosition)
            {
                for (int i = m_lanePositions.Length - 1; i >= 0; i--)
                {
                    if (m_playerControl.m_nextXPosition == m_lanePositions[i])
                        break;
                    x = m_lanePositions[i];
                }
            }
            else
            {
                for (int i = m_lanePositions.Length - 1; i >= 0; i--)
                {
                    if (m_playerCar.transform.position.x >= m_lanePositions[i])
                        break;
                    x = m_lanePositions[i];
                }
            }

            m_playerControl.SetNewXPosition(x);
        }
    }

    /// <summary>
    /// On Android, iOS and WP8 only the first touch is read, and its began, ended and canceled
    /// phases are routed separately. On other platforms the left mouse button's down and up are
    /// used, and there is no cancel.
    /// </summary>
    void HandleTouchActions()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    TouchDownAt(Input.GetTouch(0).position);
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    TouchUpAt(Input.GetTouch(0).position);
                }
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    TouchCanceled(Input.GetTouch(0).position);
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
				TouchDownAt(Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0))
            {
				TouchUpAt(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// Casts a 1000-unit ray from the main camera and reacts only to Button-tagged hits, which must
    /// carry a ButtonState. The move buttons step at once and play the car's own audio; other
    /// buttons play the click clip at the camera's z.
    /// </summary>
    void TouchDownAt(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                ButtonState btnState = hit.transform.GetComponent<ButtonState>();
                btnState.TouchDown();

                if (hit.transform.name == "MoveLeftButton")
                {
                    MoveLeft();
                    if (SoundManager.IsSoundEnabled())
                        m_playerCar.GetComponent<AudioSource>().Play();
                }
                else if (hit.transform.name == "MoveRightButton")
                {
                    MoveRight();
                    if (SoundManager.IsSoundEnabled())
                        m_playerCar.GetComponent<AudioSource>().Play();
                }
                else
                { 
                    if (SoundManager.IsSoundEnabled())
                        AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0, 0, Camera.main.transform.position.z));
                }
            }
        }
    }

    /// <summary>
    /// Acts only if the button under the release reports m_bPressed. Whatever was hit, it then
    /// clears the held move and releases every Button-tagged object.
    /// </summary>
    void TouchUpAt(Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.transform.tag == "Button")
            {
                ButtonState btnState = hit.transform.GetComponent<ButtonState>();
                if (btnState.m_bPressed)
                {
                    if (hit.transform.name == "PauseButton")
                    {
                        m_bPause = true;
                        m_playerCar.GetComponent<PlayerControl>().m_bPause = true;
                        // Places the pause screen at the prefab's position shifted by the camera's
                        // z, and parents it to the camera so it follows the camera.
                        GameObject pauseScreen = (GameObject)Instantiate(m_pauseScreenPrefab, new Vector3(m_pauseScreenPrefab.transform.position.x, m_pauseScreenPrefab.transform.position.y, m_pauseScreenPrefab.transform.position.z + Camera.main.transform.position.z), m_pauseScreenPrefab.transform.rotation);
                        pauseScreen.transform.parent = Camera.main.transform;
                    }
                    if (hit.transform.name == "PlayButton")
                    {
                        StartPlay();
                    }
                    if (hit.transform.name == "HighscoreButton")
                    {
                        // ShowReplay is stored as 0 here and as 1 after a game over, before the
                        // same Leaderboard scene loads.
                        PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 0);
                        PreviewLabs.PlayerPrefs.Flush();
                        Application.LoadLevel("Leaderboard");
                    }
                    if (hit.transform.name == "SoundButton")
                    {
                        // The toggle applies at once: the button state and the music follow the
                        // new setting, just as Start does.
                        SoundManager.SetSoundEnabled(!SoundManager.IsSoundEnabled());
                        if (SoundManager.IsSoundEnabled())
                            m_SoundButton.GetComponent<ButtonState>().SetState(2);
                        else
                            m_SoundButton.GetComponent<ButtonState>().SetState(1);

                        if (SoundManager.IsSoundEnabled())
                            GetComponent<AudioSource>().Play();
                        else
                            GetComponent<AudioSource>().Stop();
                    }
                }
            }
        }

        m_moveType = 0;

        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonState btnState = buttons[i].GetComponent<ButtonState>();
            if (btnState != null)
                btnState.TouchUp();
        }
    }

    /// <summary>
    /// Releases every button's pressed state without acting on any of them.
    /// </summary>
    void TouchCanceled(Vector3 position)
    {
        GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
        for (int i = 0; i < buttons.Length; i++)
        {
            ButtonState btnState = buttons[i].GetComponent<ButtonState>();
            if (btnState != null)
                btnState.TouchUp();
        }
    }

    /// <summary>
    /// The first tick comes 0.8 s after StartPlay. Ticks show 3, 2, 1, and a fourth call about 3.2
    /// s after StartPlay hides the text, starts the game and starts the music.
    /// </summary>
    void StartCountDown()
    {
        if (m_Countdown <= 0)
        {
            m_CountDownTxt.GetComponent<Renderer>().enabled = false;
            m_bGameStarted = true;
            WorkOnBackgroundSounds();
            return;
        }

        if (SoundManager.IsSoundEnabled())
            AudioSource.PlayClipAtPoint(m_CountDownClip, new Vector3(0, 0, Camera.main.transform.position.z));
        m_CountDownTxt.text = "" + m_Countdown;
        m_Countdown--;
        Invoke("StartCountDown", 0.8f);
    }

    public string GetAsString()
    {
        return "";
    }

    /// <summary>
    /// Clears both this controller's pause flag and the player's. HelpScreenController calls it
    /// when the help overlay closes.
    /// </summary>
    public void ContinueFromPausedState()
    {
        m_bPause = false;
        m_playerCar.GetComponent<PlayerControl>().m_bPause = false;
    }

    public void WorkOnBackgroundSounds()
    {
        if (SoundManager.IsSoundEnabled())
            GetComponent<AudioSource>().Play();
        else
            GetComponent<AudioSource>().Stop();
    }

    public void OnApplicationQuit()
    {
        Utilities.EndSessionLog();
    }

    /// <summary>
    /// The m_bPause guard makes repeat calls, or calls while paused, do nothing. It stops play and
    /// music, shakes the camera, vibrates, and leaves for the Leaderboard scene after 2 s.
    /// </summary>
    public void ShowGameover()
    {
        if (m_bPause)
            return;

        m_bPause = true;
        m_playerCar.GetComponent<PlayerControl>().m_bPause = true;
        if (SoundManager.IsSoundEnabled())
            AudioSource.PlayClipAtPoint(m_CollisionClip, new Vector3(0, 0, Camera.main.transform.position.z));
        GetComponent<AudioSource>().Stop();

        StartCoroutine("ShakeCamera");
        Handheld.Vibrate();
        Invoke("ShowGameOver2", 2.0f);
    }

    /// <summary>
    /// Moves the camera alternately by +shakeAmount and -shakeAmount along its local x every 0.05
    /// s. The amplitude drops by 0.02 each step, from 0.4 to 0 after about 20 steps (roughly 1 s).
    /// The loop keeps running with zero movement until the scene changes.
    /// </summary>
    IEnumerator ShakeCamera()
    {
        Handheld.Vibrate();
        Vector3 originalPosition = Camera.main.transform.position;
        bool left = false;
        Vector3 translationVector = Vector3.zero;
        float shakeAmount = 0.4f;
        while (true)
        {
            if (left)
            {
                translationVector.x = -shakeAmount;
                left = false;
            }
            else
            {
                translationVector.x = shakeAmount;
                left = true;
            }
            shakeAmount -= 0.02f;
            if (shakeAmount < 0)
                shakeAmount = 0;
            Camera.main.transform.Translate(translationVector);
            yield return new WaitForSeconds(0.05f);
        }        
    }

    /// <summary>
    /// Stores the truncated score as a string and sets ShowReplay to 1. The Flush comes before the
    /// scene load so both values persist.
    /// </summary>
    void ShowGameOver2()
    {
        PreviewLabs.PlayerPrefs.SetString("CurrentScore", "" + (int)m_score);
        PreviewLabs.PlayerPrefs.SetInt("ShowReplay", 1);
        PreviewLabs.PlayerPrefs.Flush();
        Application.LoadLevel("Leaderboard");
    }

    //LevelInfo Methods
    public void ActivateAdsBar()
    {
    }

    public void ShowAdsBar(bool bShow)
    {
    }
}
