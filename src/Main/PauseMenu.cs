/*
 * On each pause change, shows the pause panel and frees the cursor when pausing during a round,
 * and otherwise hides the panel and relocks the cursor; the resume button unpauses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
 
[RequireComponent(typeof(CanvasGroup))]
public class PauseMenu : MonoBehaviour
{
    public Button resumeButton;
    CanvasGroup canvasGroup;

    void Start() {
        canvasGroup = GetComponent<CanvasGroup>();
        Game.onChangePause += (bool isPaused) => {
            var canShow = Game.canShowPauseMenu && isPaused;
            Cursor.lockState = canShow ? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = canShow;
            canvasGroup.DOFade(canShow ? 1 : 0, 0.4f);
            canvasGroup.interactable = canShow;
            canvasGroup.blocksRaycasts = canShow;
        };
        resumeButton.onClick.AddListener(() => {
            // Raises the shared event, so Game also clears isPaused and resumes the music.
            Game.onChangePause?.Invoke(false);
        });
    }
}
