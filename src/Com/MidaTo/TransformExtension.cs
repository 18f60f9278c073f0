/*
 * Extension helpers for Transform: one builds a slash-separated path from the root down, such as
 * "Root/Arm/Hand", and the other returns direct children only.
 */
using System.Linq;
using UnityEngine;

namespace Com.MidaTo
{
    public static class TransformExtension
    {

        public static string GetHierarchyPath(this Transform t)
        {
            string path = t.name;
            if (t.parent != null)
                return GetHierarchyPath(t.parent) + "/" + path;

            return path;
        }

        public static Transform[] GetAllChildDepth1(this Transform t)
        {
            // Without includeInactive, inactive children are skipped, and the parent test also
            // drops t itself.
            return t.GetComponentsInChildren<Transform>().Where(tc => tc.parent == t).ToArray();
        }
    }
}
