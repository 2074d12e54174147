/*
 * Extension helpers for Unity GameObjects, rects and color strings. The hierarchy helpers walk up
 * Transform.parent links to find components or ancestors. The child-creation helpers parent a new
 * or instantiated object and then set its local transform. The rect helpers normalize negative
 * widths and heights before testing overlap, and HexToColor turns a six-digit RRGGBB string into
 * an opaque color.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using ACE;

namespace ACE.Extensions.Unity
{
    public static class ACEExtensionsUnity
    {
        public static void SetParent(this GameObject child, GameObject parent)
        {
            child.transform.parent = parent.transform;
            child.transform.localScale = Vector3.one;
            child.transform.localPosition = Vector3.zero;
        }
    
        /// <summary> Find a parent in the hierarchy that supplies a certain condition. </summary>
        /// <param name="child">The child GameObject which should search up the hierarchy.</param>
        /// <param name="predicate">The condition that the parent should meet (used for finding multiple parents).</param>
        public static T FindInParents<T>(this GameObject child, Predicate<T> predicate = null) where T : MonoBehaviour
        {
            T       parent = null;
            Transform trans  = child.transform.parent;

            // The search starts at the child's parent, not the child. It keeps climbing while
            // nothing has been found or the found component fails the predicate; a level without T
            // sets parent back to null.
            while (trans != null && ( !parent || ( predicate != null && !predicate(parent) )))
            {
                parent = trans.GetComponent<T>();
                trans  = trans.parent;
            }

            // The predicate is checked again because the loop also ends when it runs out of
            // ancestors, which can leave a non-matching component in parent.
            return parent && (predicate == null || predicate(parent)) ? parent : null;
        }

        /// <summary>
        /// Returns true only when root is a strict ancestor of child, so passing the same object as
        /// both gives false.
        /// </summary>
        public static bool IsInHierarchy(this GameObject root, GameObject child)
        {
            Transform parent = child.transform.parent;

            while (parent != null && parent != root.transform )
            {
                parent = parent.parent;
            }

            // parent is non-null only if the loop stopped on root.transform rather than running
            // past the top of the hierarchy.
            return parent != null;
        }

        static public T GetOrAddComponent<T>(this GameObject parent) where T : Component
        {
            var component = parent.GetComponent<T>();
            if (!component)
            {
                component = parent.AddComponent<T>();
            }

            return component;
        }

        static public T AddChild<T>(this GameObject parent, string childName) where T : Component
        {
            return AddChild(parent, childName).AddComponent<T>();
        }

        static public GameObject AddUniqueChild(this GameObject parent, string childName)
        {
            // An existing child with that name is handed to ACETools.Destroy before the new one is
            // created.
            var existingChild = parent.transform.FindChild(childName);
            if (existingChild != null)
            {
                ACETools.Destroy(existingChild.gameObject);
            }

            return AddChild(parent, childName);
        }

        static public GameObject AddChild(this GameObject parent, string childName)
        {
            // A null or empty name falls back to "Child".
            if (string.IsNullOrEmpty(childName))
            {
                childName = "Child";
            }

            var child = new GameObject(childName);
            {
                child.transform.parent        = parent.transform;
                child.transform.localPosition = Vector3.zero;
                child.transform.localScale    = Vector3.one;
                // The child takes the parent's layer so layer-based rendering and raycasts treat
                // it like the parent.
                child.layer                   = parent.layer;
            }

            return child;
        }

        static public T InstantiateChild<T>(this GameObject parent, GameObject prefab, bool childActive = true)
            where T : Component
        {
            var child = InstantiateChild(parent, prefab);
            child.SetActive(childActive);

            // A component already on the prefab instance is reused, and one is added only when it
            // is missing.
            var component = child.GetComponent<T>();
            if (component == null)
                component = child.AddComponent<T>();

            return component;
        }

        static public GameObject InstantiateChild(this GameObject parent, GameObject prefab)
        {
            var child = Object.Instantiate(prefab) as GameObject;
            var t     = child.transform;

            t.parent        = parent.transform;
            // Copies the prefab's own local position and scale instead of resetting them, so
            // offsets authored on the prefab survive reparenting.
            t.localPosition = prefab.transform.localPosition;
            t.localScale    = prefab.transform.localScale;

            return child;
        }

        public static Bounds ToBounds(this Rect rect, Transform trans = null)
        {
            var center = (Vector3) rect.center;
            var size   = new Vector3(rect.width, rect.height, 0);

            if (trans)
            {
                // Both the center and the size go through trans, and subtracting trans.position
                // turns the transformed size back into an extent. For example, with trans at
                // (10,0,0) and scale 2, size (4,2,0) maps to (18,4,0), which gives (8,4,0).
                return new Bounds(trans.TransformPoint(center), trans.TransformPoint(size) - trans.position);
            }

            return new Bounds(center, size);
        }

        public static bool Intersects(this Rect a, Rect b)
        {
            // Rect is a struct passed by value, so flipping these copies leaves the caller's rects
            // unchanged.
            FlipNegative(ref a);
            FlipNegative(ref b);

            bool c1 = a.xMin < b.xMax;
            bool c2 = a.xMax > b.xMin;
            bool c3 = a.yMin < b.yMax;
            bool c4 = a.yMax > b.yMin;
            // The comparisons are strict, so rects that only share an edge do not count as
            // intersecting.
            return c1 && c2 && c3 && c4;
        }

        public static void FlipNegative(ref Rect r)
        {
            float temp;
            // A negative width moves x to the rect's left edge. For example, x=5 and width=-3
            // become x=2 and width=3, covering the same span 2..5.
            if (r.width < 0)
            {
                var x = r.x;
                temp    = r.width *= -1;
                r.x     = x - temp;
            }

            if (r.height < 0)
            {
                var y = r.y;
                temp    = r.height *= -1;
                r.y     = y - temp;
            }
        }

        public static Color HexToColor(this string hex)
        {
            // Any string not exactly six characters long yields white, so a leading '#' gives
            // white as well; six characters that are not hex digits make byte.Parse throw. For
            // example, "FF8000" gives (255,128,0,255).
            if (hex.Length != 6)
            {
                return Color.white;
            }

            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

            return new Color32(r, g, b, 255);
        }
    }
}
