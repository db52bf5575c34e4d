using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FindDeep: finds a descendant by name, level by level, so the nearest one wins.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// The descendant of <paramref name="self"/> named <paramref name="name"/>, searched level by level
    /// (children, then grandchildren...); what lies under inactive objects only with <paramref name="includeInactive"/>.
    /// An inactive object of that name answers when no active one does (the screens hide and find again the same
    /// object, as transform.Find finds inactive children). When no descendant of that name exists at all, the levels are
    /// asked again with transform.Find, so that content a scene or prefab file would hold answers.
    /// Null when nothing is found.
    /// </summary>
    public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false)
    {
        if (self == null)
        {
            return null;
        }
        GameObject inactiveMatch = null;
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
                        if (inactiveMatch == null)
                        {
                            inactiveMatch = child.gameObject;
                        }
                    }
                    if (active || includeInactive)
                    {
                        next.Add(child);
                    }
                }
            }
            level = next;
        }
        if (inactiveMatch != null)
        {
            return inactiveMatch;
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
    public static T FindDeep<T>(this GameObject self, string name, bool includeInactive = false) where T : Component
    {
        GameObject found = FindDeep(self, name, includeInactive);
        return found == null ? null : found.GetComponent<T>();
    }

    /// <summary>
    /// FindDeep from the component's GameObject.
    /// </summary>
    public static GameObject FindDeep(this Component self, string name, bool includeInactive = false)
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
