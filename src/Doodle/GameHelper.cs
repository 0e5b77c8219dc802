using UnityEngine;

namespace Doodle
{
    public static class GameHelper
    {
        /// <summary>
        /// Puts child under target with an identity local transform, as a UI add-child does.
        /// </summary>
        public static void AddChildToTarget(Transform target, Transform child)
        {
            child.parent = target;
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }

        /// <summary>
        /// Sets the layer of t and of everything under it.
        /// </summary>
        public static void ChangeChildLayer(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            for (int i = 0; i < t.childCount; i++)
            {
                ChangeChildLayer(t.GetChild(i), layer);
            }
        }
    }
}
