/*
 * Runs one round of the lamp game from start to game over, then reloads the scene. Start registers
 * with the shared LampEventSystem and runs GameStartRoutine, which waits two seconds, starts the
 * music and calls StartGame. StartGame launches LampRoutine, which switches off a random lamp on a
 * shrinking cooldown. Lamp events come back through LampEnabledHandler to raise the score. Update
 * calls EndGame once no lamp is lit, and GameOverRoutine clears the lamp registry before
 * reloading.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public LampEventSystem lampEventSystem;
    public HighScore highScoreState;
    public GameObject musicPlayerGo;
    private MusicPlayer m_musicPlayer;
    private AudioSource m_audioSource;
    public AudioClip GameOverClip;
    public AudioClip GameStartClip;
    public AudioClip LampChangedClip;
    public GameObject PlayerGO;
    public int playerScore; 
    public Text scoreText;
    public Text highScoreText;
    /// <summary>
    /// Seconds between lamp switch-offs; UpdateDifficultyTime lowers it each frame, kept within
    /// LRoutineCooldownMin and LRoutineCooldownMax.
    /// </summary>
    public float LRoutineCooldownTime = 2.0f;
    public float LRoutineStartWaitTime = 2f;
    private Coroutine m_lampCoroutine;
    private float LRoutineCooldownMin = 0.2f;
    private float LRoutineCooldownMax = 2.0f;
    /// <summary>
    /// Set by EndGame so the game-over steps run once, though Update keeps calling EndGame every
    /// frame while no lamp is lit.
    /// </summary>
    private bool m_gameOver;

    void Start()
    {
        lampEventSystem.RegisterGameController(this);

        m_musicPlayer = musicPlayerGo.GetComponent<MusicPlayer>();
        m_audioSource = GetComponent<AudioSource>();
        StartCoroutine(GameStartRoutine());
    }

    public void StartGame()
    {
        Debug.Log("Starting Game");
        m_lampCoroutine = StartCoroutine(LampRoutine());
        UpdatePlayerScoreUI();
    }

    public void EndGame()
    {
        if (m_gameOver)
        {
            return;
        }
        m_gameOver = true;

        StopCoroutine(m_lampCoroutine);

        // The score is written to the HighScore asset, so it survives the scene reload that
        // GameOverRoutine triggers.
        if(playerScore > highScoreState.playerHighScore)
        {
            highScoreState.playerHighScore = playerScore;
        }

        PlayerGO.SetActive(false);
        m_musicPlayer.StopMusic();
        StartCoroutine(GameOverRoutine());
    }

    System.Collections.IEnumerator GameStartRoutine()
    {
        Debug.Log("StartGameRoutine !");
        UpdatePlayerScoreUI();
        PlayGameStartSound();

        yield return new WaitForSeconds(2.0f);
        m_musicPlayer.StartMusic();
        StartGame();
    }

    System.Collections.IEnumerator GameOverRoutine()
    {
        m_musicPlayer.StopMusic();
        PlayGameOverSound();
        yield return new WaitForSeconds(2.0f);
        // The event system is an asset that outlives the scene, so its lamp list is cleared here;
        // the reloaded lamps register again from their own Start.
        lampEventSystem.RemoveRegisteredLamps();
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name); 
    }

    public void PlayGameOverSound()
    {
        m_audioSource.PlayOneShot(GameOverClip);
    }

    public void PlayGameStartSound()
    {
        m_audioSource.PlayOneShot(GameStartClip);
    }

    public void PlayLampChangedSound()
    {
        m_audioSource.PlayOneShot(LampChangedClip);
    }

    System.Collections.IEnumerator LampRoutine()
    {
        // Gives one second of grace after StartGame before the first switch-off.
        yield return new WaitForSeconds(1.0f);

        while (true)
        {
            // The pick may already be off, in which case Lamp.SwitchOff returns without change and
            // that cycle is spent.
            Lamp randomLamp = lampEventSystem.GetRandomLamp();

            if (randomLamp != null)
            {
                Debug.Log("LRoutine -> Switching off lamp:" + randomLamp);
                randomLamp.SwitchOff();
            }
            else
            {
                Debug.Log("GetRandomLamp returned null");
            }

            // The cooldown is re-read on every pass, so the clamped value from
            // UpdateDifficultyTime takes effect on the next wait.
            yield return new WaitForSeconds(LRoutineCooldownTime);
        }
    }

    public void LampEnabledHandler()
    {
        Debug.Log("GameController::LampEnabledHandler called");
        // Called after the lamp is marked on, so the count includes it: relighting a lamp while
        // two others burn adds 3.
        playerScore += lampEventSystem.GetEnabledLampCount();
        PlayLampChangedSound();
        UpdatePlayerScoreUI();
    }
    public void LampRemovedHandler()
    {
        Debug.Log("GameController::LampRemovedHandler called");
    }

    public void UpdatePlayerScoreUI()
    {
        if (scoreText != null)
        {
            // "D4" pads to four digits, so a score of 42 shows as "0042".
            scoreText.text = playerScore.ToString("D4");
        }
        
        if(highScoreState != null)
        {
            highScoreText.text = highScoreState.playerHighScore.ToString("D4");
        }
    }

    public void UpdateDifficultyScore()
    {
        Debug.Log("Delta time" + Time.deltaTime.ToString());
        Debug.Log("Time since" + Time.timeSinceLevelLoad.ToString());
        LRoutineCooldownTime -= Time.deltaTime * 0.1f;
        m_musicPlayer.SpeedUp(Time.deltaTime * 0.01f);
    }


    public void UpdateDifficultyTime()
    {
        // Removes 0.1 per second of play: starting at 2.0, the cooldown hits the 0.2 floor after
        // 18 seconds.
        float newCooldown = LRoutineCooldownTime - (Time.deltaTime * 0.1f);
        LRoutineCooldownTime = Mathf.Clamp(
            newCooldown, 
            LRoutineCooldownMin, 
            LRoutineCooldownMax
            );

        // Passes a speed-up of 0.01 per second of play to the music player.
        m_musicPlayer.SpeedUp(Time.deltaTime * 0.01f);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if(lampEventSystem.GetEnabledLampCount() <= 0)
        {
            EndGame();
        }
        
        UpdateDifficultyTime();
    }

}
