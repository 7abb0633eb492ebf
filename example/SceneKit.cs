// What the Unity editor would hold for the scenes: plain objects, windows and UI parts,
// made the way a scene file describes them (fields are set before anything wakes up).
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    // A window or dialog, closed until the NavigationManager opens it.
    public static T Window<T>(string name) where T : NavigationElement
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    public static Text Label(Transform parent, string name, string text)
    {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Button Button(Transform parent, string name, string text)
    {
        Button button = Label(parent, name, text).gameObject.AddComponent<Button>();
        return button;
    }

    public static UILabel NguiLabel(Transform parent, string name, string text)
    {
        UILabel label = Child(parent, name).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    // An NGUI button whose sprite and label follow its state.
    public static UIButtonSpriteText SpriteButton(Transform parent, string name, string text)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<BoxCollider>();
        UISprite sprite = Child(go.transform, "Background").AddComponent<UISprite>();
        sprite.spriteName = "Button";
        UIButtonSpriteText button = go.AddComponent<UIButtonSpriteText>();
        button.sprite = sprite;
        button.label = NguiLabel(go.transform, "Label", text);
        button.colorNormal = Color.black;
        button.colorHover = new Color(0.2f, 0.2f, 0.2f);
        button.colorClicked = new Color(0.4f, 0.4f, 0.4f);
        button.colorDisabled = new Color(0.6f, 0.6f, 0.6f);
        return button;
    }

    public static Toggle[] Toggles(Transform parent, string name, int count)
    {
        Toggle[] toggles = new Toggle[count];
        for (int i = 0; i < count; i++)
        {
            toggles[i] = Child(parent, name + (i + 1)).AddComponent<Toggle>();
        }
        return toggles;
    }
}
