using UnityEngine;
using UnityEngine.SceneManagement;


public class AnimatedStartButton : MonoBehaviour
{
    public string sceneName = "";

    /// <summary>
    /// Invoked by name when the animation ends; sceneName must be a scene in the build.
    /// </summary>
    void AnimationFinished() {
        SceneManager.LoadScene(sceneName);
    }
}
