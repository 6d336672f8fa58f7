/*
 * Runs the two timed rounds, smashing then repairing, and owns the global pause state that the
 * look, movement and hammer scripts read. Each pre-round screen's onReady hides that screen, locks
 * the cursor, starts its music and sets the countdown. Update decrements the countdown while
 * unpaused, and at zero LoadNextScreen pauses play and shows the next screen. The order is
 * Breaking, then Repairing, then Finished, and the sledge is swapped for the duct tape when
 * repairing is set up. Pause changes go through the static onChangePause event, which both this
 * class and PauseMenu subscribe to.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
 
[RequireComponent(typeof(AudioSource))]
public class Game : MonoBehaviour
{

    /// <summary>
    /// Starts true so moving, looking and swinging stay idle until a pre-round screen fires
    /// onReady.
    /// </summary>
    public static bool isPaused { get; private set; } = true;

    public static bool canShowPauseMenu { get; private set; } = false;

    public static System.Action<bool> onChangePause;

    public enum GameState { Breaking, Repairing, Finished }

    // Parameters
    public float smashTimer = 10f;
    public float repairTimer = 30f;

    // Depedencies
    public PreRoundScreen preBreakingScreen;
    public PreRoundScreen preRepairScreen;
    public PreRoundScreen finishedScreen;

    public AudioClip smashingMusic;
    public AudioClip repairingMusic;

    public TMP_Text scoreText;

    // Runtime values
    static public float score = 0;

    private GameState currentGameState;

    /// <summary>
    /// Null while no round is running; Update then blanks the timer text.
    /// </summary>
    private float? timerCount;

    public TMP_Text timerText;
    public GameObject sledge;
    public GameObject ducttape;

    void OnDestroy() {
        // Static members outlive the scene, so every listener is removed to keep handlers of
        // destroyed objects from running after a reload.
        foreach(System.Action<bool> listener in onChangePause.GetInvocationList()) {
            onChangePause -= listener;
        }
    }

    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Reset here because score is static and would otherwise carry over from the previous
        // play.
        score = 0;

        onChangePause += (bool newIsPaused) => {
            isPaused = newIsPaused;
            if(canShowPauseMenu) {
                if(isPaused) {
                    audioSource.Pause();
                } else {
                    audioSource.UnPause();
                }
            }
        };

        preBreakingScreen.onReady += () => {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            timerCount = smashTimer;
            // Set directly rather than through onChangePause, so PauseMenu's listener is not
            // notified.
            isPaused = false;
            canShowPauseMenu = true;
            preBreakingScreen.canvasGroup.DOFade(0, 0.4f);
            preBreakingScreen.canvasGroup.interactable = false;
            preBreakingScreen.canvasGroup.blocksRaycasts = false;
            audioSource.clip = smashingMusic;
            audioSource.Play();
            audioSource.DOFade(1, 0.4f);
        };
        preRepairScreen.onReady += () => {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            timerCount = repairTimer;
            isPaused = false;
            canShowPauseMenu = true;
            preRepairScreen.canvasGroup.DOFade(0, 0.4f);
            preRepairScreen.canvasGroup.interactable = false;
            preRepairScreen.canvasGroup.blocksRaycasts = false;
            audioSource.clip = repairingMusic;
            audioSource.Play();
            audioSource.DOFade(1, 0.4f);
        };
        sledge.SetActive(true);
        ducttape.SetActive(false);
    }

    void LoadNextScreen() {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        timerCount = null;
        isPaused = true;
        canShowPauseMenu = false;
        audioSource.DOFade(0, 0.4f);

        if(currentGameState == GameState.Breaking) {
            currentGameState = GameState.Repairing;
            preRepairScreen.canvasGroup.DOFade(1, 0.4f);
            preRepairScreen.canvasGroup.interactable = true;
            preRepairScreen.canvasGroup.blocksRaycasts = true;
            scoreText.gameObject.SetActive(true);
            sledge.SetActive(false);
            ducttape.SetActive(true);
        } else if(currentGameState == GameState.Repairing) {
            currentGameState = GameState.Finished;
            finishedScreen.canvasGroup.DOFade(1, 0.4f);
            finishedScreen.canvasGroup.interactable = true;
            finishedScreen.canvasGroup.blocksRaycasts = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(canShowPauseMenu && Input.GetKeyDown(KeyCode.Escape)) {
            onChangePause?.Invoke(!isPaused);
        }

        if (!isPaused) {
            if(this.timerCount != null) {
                this.timerCount -= Time.deltaTime;
                // Shown rounded to whole seconds, so 9.7 remaining displays 10.
                timerText.text = System.Math.Round(timerCount.Value).ToString();
                if(this.timerCount <= 0) {
                    LoadNextScreen();
                    // Cleared here because LoadNextScreen has just paused the game, so the else
                    // branch below will not run to blank it.
                    timerText.text = "";
                }
            } else {
                timerText.text = "";
            }
        }
    }
}
