// Stand-in for the NGUI widgets the scripts use: data holders only (nothing is drawn).
// UICamera.hoveredObject is the object under the pointer; nothing sets it on a touch screen.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
    public Material material;
}

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}

public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;

    public static bool IsHighlighted(GameObject go)
    {
        return hoveredObject == go;
    }
}
