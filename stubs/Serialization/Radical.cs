// Small working replacement of UnitySerializer's Radical helpers (global namespace, as the game calls them).
using System;
using UnityEngine;

public static class Radical
{
    // Sets every object below the component's transform active; the object itself keeps its state.
    public static void ActivateChildren(Component co)
    {
        SetChildrenActive(co.transform, true);
    }

    // Sets every object below the component's transform inactive; the object itself keeps its state.
    public static void DeactivateChildren(Component co)
    {
        SetChildrenActive(co.transform, false);
    }

    // Destroys the object's components of that type.
    public static void RemoveComponent(GameObject go, Type t)
    {
        foreach (Component c in go.GetComponents(t))
        {
            UnityEngine.Object.Destroy(c);
        }
    }

    static void SetChildrenActive(Transform parent, bool active)
    {
        foreach (Transform child in parent)
        {
            child.gameObject.SetActive(active);
            SetChildrenActive(child, active);
        }
    }
}
