// Stand-in for the game engine's UI: texts, images, sliders and buttons whose clicks invoke their
// listeners; nothing is drawn, the host prints what they show.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Color color = Color.white;
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public bool fillCenter;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }
}
