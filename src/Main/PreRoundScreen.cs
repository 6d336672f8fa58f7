using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(CanvasGroup))]

public class PreRoundScreen : MonoBehaviour
{
    public CanvasGroup canvasGroup { get; private set; }
    public event System.Action onReady;

    // Start is called before the first frame update
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Public so a UI button can call it; Game subscribes to onReady to start the round.
    /// </summary>
    public void OnReady()
    {
        onReady?.Invoke();
    }
}
