// Stand-in for the Unity engine's UI and event system: the components hold their values; nothing
// is drawn. The host delivers pointer events to the handlers.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class ToggleGroup : Behaviour
    {
    }

    /// <summary>Turning one toggle of a group on turns the others of that group off.</summary>
    public class Toggle : Selectable
    {
        public ToggleGroup group;
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                on = value;
                if (value && group != null)
                {
                    // Only toggles on direct children of the group's object are switched off, and
                    // no onValueChanged is raised; Unity switches off every toggle registered with
                    // the group, wherever it sits.
                    foreach (Transform t in group.transform.children)
                    {
                        foreach (Component c in t.gameObject.components)
                        {
                            if (c is Toggle other && other != this && other.group == group)
                            {
                                other.on = false;
                            }
                        }
                    }
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class Dropdown : Selectable
    {
        readonly List<string> options = new List<string>();
        int selected;

        /// <summary>Kept within the options, as the engine does.</summary>
        public int value
        {
            get { return selected; }
            set { selected = System.Math.Clamp(value, 0, System.Math.Max(0, options.Count - 1)); }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<string> list)
        {
            options.AddRange(list);
        }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
