// Stand-in for the Unity engine's packages (UI, TextMeshPro, Cinemachine, Input System, scenes): components that hold what a renderer or a device would show or give.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        public void SetText(string text) => this.text = text;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        public UnityEngine.Transform Follow, LookAt;
        public int Priority;
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        public bool isPressed, wasPressedThisFrame;
    }

    public class Keyboard
    {
        public static Keyboard current = new();
        public ButtonControl escapeKey = new(), anyKey = new();
    }

    public class Gamepad
    {
        public static Gamepad current;
        public ButtonControl buttonSouth = new(), buttonEast = new(), buttonNorth = new(), buttonWest = new();
    }

    public class InputValue
    {
        readonly object value;
        public InputValue(object value) => this.value = value;
        public T Get<T>() => (T)value;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static List<string> loadedScenes = new();
        /// <summary>
        /// Only the name is recorded here, and at once. Unity loads the scene's objects in the next
        /// frame, while here nothing is built from the scene.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) loadedScenes.Clear();
            loadedScenes.Add(sceneName);
        }
    }
}
