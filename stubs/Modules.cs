// Stand-ins for UnityEngine.Events, UnityEngine.UI, UnityEngine.SceneManagement, TextMeshPro (TMPro) and
// DOTween (DG.Tweening), with only the members src/ and the example call.
namespace UnityEngine.Events
{
    public class UnityEvent
    {
        System.Action listeners;
        public void AddListener(System.Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace DG.Tweening
{
    using UnityEngine;

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Returns nothing, where DOTween's DOFade returns the tween.
        /// </summary>
        public static void DOFade(this CanvasGroup target, float endValue, float duration) =>
            Tween.Run(target, target.alpha, v => target.alpha = v, endValue, duration);

        public static void DOFade(this AudioSource target, float endValue, float duration) =>
            Tween.Run(target, target.volume, v => target.volume = v, endValue, duration);
    }

    // One running tween: moves a value from where it was to the end value over the duration, frame by frame.
    class Tween : MonoBehaviour
    {
        System.Action<float> set;
        float from, to, duration, elapsed;

        internal static void Run(Component target, float from, System.Action<float> set, float to, float duration)
        {
            var tween = target.gameObject.AddComponent<Tween>();
            (tween.from, tween.set, tween.to, tween.duration) = (from, set, to, duration);
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            set(from + (to - from) * Mathf.Clamp(elapsed / duration, 0, 1));
            if (elapsed >= duration) Destroy(this);
        }
    }
}
