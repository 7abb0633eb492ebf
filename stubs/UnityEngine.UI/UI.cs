// Stand-in for Unity's uGUI components the scripts use: data holders only (nothing is drawn).
// A ToggleGroup keeps one of its toggles on.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Setting a Toggle's group here never unregisters it from its old group and raises no
    /// value-changed event, unlike uGUI, which unregisters it and invokes onValueChanged.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Mask : MonoBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        bool on;
        ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                if (value != null)
                {
                    value.RegisterToggle(this);
                }
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                on = value;
                if (value && toggleGroup != null)
                {
                    toggleGroup.NotifyToggleOn(this);
                }
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles)
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
