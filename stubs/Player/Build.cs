// Stand-in for the Unity editor's scene and prefab files: objects with components and their serialized references.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Makes objects the way a scene or prefab file would hold them. Made while a scene loads,
    /// they wake when the load ends; made inside EngineHost.CreatePrefab, they are assets.
    /// </summary>
    public static class Build
    {
        // Engine types whose empty serialized fields get a child object carrying one.
        static readonly Type[] FilledTypes =
        {
            typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(InputField), typeof(ScrollRect),
            typeof(RectTransform)
        };

        static readonly MethodInfo AddComponentMethod = typeof(GameObject).GetMethod(nameof(GameObject.AddComponent));
        static readonly MethodInfo GetComponentMethod = typeof(GameObject).GetMethod(nameof(GameObject.GetComponent));

        public static GameObject Object(Transform parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            if ((object)parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// A new child of parent (a root if null) carrying a T; see Add.
        /// </summary>
        public static T Child<T>(Transform parent, string name, Action<T> set = null, bool active = true)
            where T : Component => Add(Object(parent, name, active), set);

        /// <summary>
        /// Adds T after the components it requires, lets set assign the fields whose content
        /// matters, then fills the serialized references still empty.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var component = (T)AddComponent(go, typeof(T));
            set?.Invoke(component);
            Fill(component, go.transform);
            return component;
        }

        static Component AddComponent(GameObject go, Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var a in t.GetCustomAttributesData().Where(a => a.AttributeType == typeof(RequireComponent)))
                {
                    var required = (Type)a.ConstructorArguments[0].Value;
                    if (GetComponentMethod.MakeGenericMethod(required).Invoke(go, null) == null)
                        AddComponent(go, required);
                }
            return (Component)AddComponentMethod.MakeGenericMethod(type).Invoke(go, null);
        }

        /// <summary>
        /// Empty public fields of a project type: a GameObject or an engine UI component becomes a
        /// child named after the field; a project [Serializable] group gets an instance filled the
        /// same way under such a child. Arrays and project components are left to the builder.
        /// </summary>
        static void Fill(object target, Transform parent)
        {
            if (target.GetType().Assembly == typeof(GameObject).Assembly)
                return;
            foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(target) != null)
                    continue;
                var type = field.FieldType;
                var name = ChildName(field.Name);
                if (type == typeof(GameObject))
                    field.SetValue(target, Object(parent, name));
                else if (FilledTypes.Contains(type))
                    field.SetValue(target, AddComponent(Object(parent, name), type));
                else if (type.IsClass && type.Assembly == typeof(Assets.Script.Client.MainLoop).Assembly &&
                         type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Component).IsAssignableFrom(type))
                {
                    var group = Activator.CreateInstance(type);
                    field.SetValue(target, group);
                    Fill(group, Object(parent, name).transform);
                }
            }
        }

        /// <summary>
        /// "_progressText" → "ProgressText", so that paths read like names.
        /// </summary>
        static string ChildName(string field)
        {
            var name = field.TrimStart('_');
            return name.Length == 0 ? field : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }
}
