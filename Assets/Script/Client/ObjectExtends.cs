/*
 * Finds every object of type T in the active scene by walking down from its root GameObjects.
 * includeInactive decides whether inactive objects are included. When the scene is not loaded yet,
 * as during Awake, Gets logs a warning and falls back to FindObjectsOfType.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Script.Client
{
    public static class ObjectExtends
    {
        public static IEnumerable<T> Gets<T>(bool includeInactive) where T : Object
        {
            var scene = SceneManager.GetActiveScene();
            if (scene.isLoaded)
            {
                var rootObjects = scene.GetRootGameObjects();
                // A GameObject is not a component, so it is collected through the hierarchy walk
                // and matched by exact type.
                if (typeof(T) == typeof(GameObject))
                    return rootObjects
                        .SelectMany(root => root.GetChildrenRecursively(includeInactive)
                            .Where(t => t.GetType() == typeof(T))
                            .Cast<T>());
                else    // Component（というかSerializedFieldアトリビュート）の場合
                    return rootObjects
                        .SelectMany(root => root.GetComponentsInChildren<T>(includeInactive));
            }

            Debug.LogWarning("Use in Start, not Awake.");
            // This fallback ignores includeInactive.
            return Object.FindObjectsOfType<T>();
        }

        /// <summary>
        /// The object itself and every object below it.
        /// </summary>
        public static IEnumerable<GameObject> GetChildrenRecursively(this GameObject root, bool includeInactive)
        {
            // Every GameObject has a Transform, so collecting Transforms yields each object in the
            // subtree once, the root included.
            return root.GetComponentsInChildren<Transform>(includeInactive).Select(t => t.gameObject);
        }
    }
}
