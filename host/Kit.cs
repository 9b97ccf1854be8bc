using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the scene is made of: objects, widgets, buttons and screens as the game's editor would have laid them out.
    /// Everything is built under an inactive root, so that no Awake runs before the inspector values are set.
    /// </summary>
    internal static class Kit
    {
        /// <summary>Where a screen's elements wait while hidden (off the 1024x768 screen).</summary>
        internal static readonly Vector3 Offscreen = new Vector3(0, 1200, 0);

        internal static GameObject Node(Transform parent, string name, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        internal static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            setup?.Invoke(c);
            return c;
        }

        internal static T Node<T>(Transform parent, string name, float x = 0, float y = 0, Action<T> setup = null) where T : Component
        {
            return Add(Node(parent, name, x, y), setup);
        }

        internal static UILabel Label(Transform parent, string name, string text, float x = 0, float y = 0)
        {
            return Node<UILabel>(parent, name, x, y, l => l.text = text);
        }

        internal static UISprite Sprite(Transform parent, string name, string spriteName, float x = 0, float y = 0)
        {
            return Node<UISprite>(parent, name, x, y, s => s.spriteName = spriteName);
        }

        internal static UITexture Texture(Transform parent, string name, string textureName, float x = 0, float y = 0)
        {
            return Node<UITexture>(parent, name, x, y, t => t.mainTexture = new Texture2D(256, 256) { name = textureName });
        }

        internal static BoxCollider Collider(GameObject go, float width, float height)
        {
            return Add<BoxCollider>(go, c => c.size = new Vector3(width, height, 1));
        }

        /// <summary>A button: a collider of its size, a background sprite and a caption, and the game's button component.</summary>
        internal static T Button<T>(Transform parent, string name, string caption, float x, float y, Action<T> setup = null, float width = 240, float height = 90)
            where T : Component
        {
            GameObject go = Node(parent, name, x, y);
            Collider(go, width, height);
            Sprite(go.transform, "Background", "button");
            if (caption != null)
            {
                Label(go.transform, "Label", caption, 0, 0).transform.localPosition = new Vector3(0, 0, -1);
            }
            return Add(go, setup);
        }

        /// <summary>A button that sends the message to the target, as NGUI's UIButtonMessage did.</summary>
        internal static GameObject Message(Transform parent, string name, string caption, float x, float y, GameObject target, string method)
        {
            return Button<UIButtonMessage>(parent, name, caption, x, y, m =>
            {
                m.target = target;
                m.functionName = method;
            }).gameObject;
        }

        /// <summary>A screen: a ScreenBase under the parent. A screen not showing at start is built inactive and shows
        /// itself once its first Show has activated it.</summary>
        internal static T Screen<T>(Transform parent, string name, bool showing, Action<T> setup = null) where T : ScreenBase
        {
            GameObject go = Node(parent, name);
            go.SetActive(showing);
            return Add(go, setup);
        }

        /// <summary>One element of a screen: slides in from its hidden position to where it is laid out.</summary>
        internal static GameObject Element(Transform screen, string name, float x = 0, float y = 0, bool fade = false)
        {
            GameObject go = Node(screen, name, x, y);
            Add<UIElementTransition>(go, e =>
            {
                e.hiddenPosition = new Vector3(x, y, 0) + Offscreen;
                e.fadeInAndOut = fade;
            });
            return go;
        }

        /// <summary>The first object of that name under the root, at any depth.</summary>
        internal static Transform Find(Transform root, string name)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t.name == name)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>A prefab: an object kept inactive under the scene's prefab holder, cloned by the pools.</summary>
        internal static GameObject Prefab(string name)
        {
            return Node(Scene.Prefabs, name);
        }
    }
}
