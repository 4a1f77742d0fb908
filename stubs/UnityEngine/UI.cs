/*
 * Stand-in for Unity (not Unity itself): the UnityEngine.UI, UnityEngine.Events and
 * UnityEngine.SceneManagement members that the scripts use.
 */
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Offers only AddListener and Invoke, while Unity's UnityEvent also has RemoveListener and
    /// RemoveAllListeners.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }

    public class Image : Behaviour
    {
        float fill = 1f;
        public Sprite sprite;
        /// <summary>Clamped to 0 … 1, as Unity does.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
    }
}
