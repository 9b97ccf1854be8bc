// Stand-in for NGUI's UICamera: the UI camera, and touches delivered as NGUI does (OnPress(true), OnPress(false), OnClick).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Sits beside the UI Camera. The host delivers touches with Tap.</summary>
public class UICamera : MonoBehaviour
{
    private static readonly List<UICamera> mList = new List<UICamera>();

    /// <summary>The Camera of the first active UICamera, its orthographic size kept at half the root's manualHeight.</summary>
    public static Camera mainCamera { get { return FitToRoot(mList.Count > 0 ? mList[0].GetComponent<Camera>() : null); } }

    private static Camera FitToRoot(Camera cam)
    {
        if (cam != null && UIRoot.Instance != null)
        {
            cam.orthographicSize = UIRoot.Instance.manualHeight * 0.5f;
        }
        return cam;
    }

    void OnEnable() { mList.Add(this); }
    void OnDisable() { mList.Remove(this); }
    void Update() { FitToRoot(GetComponent<Camera>()); }

    /// <summary>A touch on that object: the mouse moves to its screen point, then it gets the touch's messages.</summary>
    public static void Tap(GameObject target)
    {
        Camera cam = mainCamera;
        if (cam != null)
        {
            Input.mousePosition = cam.WorldToScreenPoint(target.transform.position);
        }
        Notify(target);
    }

    /// <summary>A touch at that screen point on the topmost collider there; false when nothing is hit.</summary>
    public static bool Tap(Vector2 screenPoint)
    {
        Input.mousePosition = screenPoint;
        GameObject hit = Raycast(screenPoint);
        if (hit == null)
        {
            return false;
        }
        Notify(hit);
        return true;
    }

    private static void Notify(GameObject target)
    {
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The active object whose enabled collider holds the point; the nearest to the camera (smallest z)
    /// wins, and of equals the one later in hierarchy order (drawn on top).</summary>
    private static GameObject Raycast(Vector2 screenPoint)
    {
        Camera cam = mainCamera;
        if (cam == null)
        {
            return null;
        }
        Vector3 p = cam.ScreenToWorldPoint(screenPoint);
        List<Transform> order = new List<Transform>();
        foreach (Transform t in FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                order.AddRange(t.GetComponentsInChildren<Transform>());
            }
        }
        GameObject best = null;
        float bestZ = float.MaxValue;
        foreach (Transform t in order)
        {
            foreach (Collider c in t.GetComponents<Collider>())
            {
                Bounds b = c.bounds;
                if (c.enabled && p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y && b.min.z <= bestZ)
                {
                    best = t.gameObject;
                    bestZ = b.min.z;
                }
            }
        }
        return best;
    }
}
