using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FindDeep: finds a descendant by name, level by level, so the nearest one wins.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// The descendant of <paramref name="self"/> named <paramref name="name"/>, searched level by level
    /// (children, then grandchildren...); inactive objects and what lies under them too, unless
    /// <paramref name="includeInactive"/> is false (callers find a hidden button to show it again).
    /// When no descendant of that name exists at all, the levels are asked again with transform.Find,
    /// so that content a scene or prefab file would hold answers.
    /// Null when nothing is found.
    /// </summary>
    public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = true)
    {
        if (self == null)
        {
            return null;
        }
        bool existsInactive = false;
        List<Transform> level = new List<Transform> { self.transform };
        while (level.Count > 0)
        {
            List<Transform> next = new List<Transform>();
            foreach (Transform parent in level)
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform child = parent.GetChild(i);
                    if (child == null)
                    {
                        continue;
                    }
                    bool active = child.gameObject.activeSelf;
                    if (child.name == name)
                    {
                        if (active || includeInactive)
                        {
                            return child.gameObject;
                        }
                        existsInactive = true;
                    }
                    if (active || includeInactive)
                    {
                        next.Add(child);
                    }
                }
            }
            level = next;
        }
        if (existsInactive)
        {
            return null;
        }
        level = new List<Transform> { self.transform };
        while (level.Count > 0)
        {
            List<Transform> next = new List<Transform>();
            foreach (Transform parent in level)
            {
                Transform found = parent.Find(name);
                if (found != null)
                {
                    return found.gameObject;
                }
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform child = parent.GetChild(i);
                    if (child != null && (includeInactive || child.gameObject.activeSelf))
                    {
                        next.Add(child);
                    }
                }
            }
            level = next;
        }
        return null;
    }

    /// <summary>
    /// FindDeep, then the found object's component T (null when either is missing).
    /// </summary>
    public static T FindDeep<T>(this GameObject self, string name, bool includeInactive = true) where T : Component
    {
        GameObject found = FindDeep(self, name, includeInactive);
        return found == null ? null : found.GetComponent<T>();
    }

    /// <summary>
    /// FindDeep from the component's GameObject.
    /// </summary>
    public static GameObject FindDeep(this Component self, string name, bool includeInactive = true)
    {
        return self == null ? null : FindDeep(self.gameObject, name, includeInactive);
    }

    /// <summary>
    /// The object's RectTransform (its transform, as UI objects have).
    /// </summary>
    public static RectTransform GetRectTransform(this GameObject self)
    {
        return self.transform as RectTransform;
    }

    /// <summary>
    /// The RectTransform of the component's object.
    /// </summary>
    public static RectTransform GetRectTransform(this Component self)
    {
        return self.transform as RectTransform;
    }
}
