using UnityEngine;
using UnityEngine.SceneManagement;


public class AnimatedQuitButton : MonoBehaviour
{
    /// <summary>
    /// Invoked by name, such as from an animation event; Quit only ends a built player.
    /// </summary>
    void AnimationFinished() {
        Application.Quit();
    }
}
