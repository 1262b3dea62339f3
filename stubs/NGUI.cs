// Plain stand-in for NGUI (NGUITools, UISprite): sprites are not drawn, they only keep their colour.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        GameObject child = new GameObject();
        child.transform.parent = parent.transform;
        return child;
    }
}

public class UISprite : MonoBehaviour
{
    public Color color = Color.white;
}
