// Stand-in for Unity's UI, scene manager and serialization namespaces and for TextMeshPro: a text
// prints each text it is given, and a scene load is done by Engine at the frame's end.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        private string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine($"text {gameObject.name}: {value}");
            }
        }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
