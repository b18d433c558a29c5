// The editor's part of a scene: root objects made in code, and the serialized references that the
// scripts use filled as Unity would have them (an object made for a field is named after the field and
// is a child of the component's object; strings, arrays, lists and [Serializable] classes never null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GamesHost
{
    /// <summary>
    /// Stands in for the editor. It builds objects in code and fills serialized fields that were
    /// left empty the way a saved scene would have them.
    /// </summary>
    public class SceneBuilder
    {
        /// <summary>
        /// Only scripts and types from this assembly have their fields filled.
        /// </summary>
        static readonly Assembly Project = Assembly.Load("Games");
        /// <summary>
        /// Inactive parent of the roots, so their scripts do not wake while they are being built.
        /// </summary>
        readonly GameObject holder;
        readonly List<GameObject> roots = new List<GameObject>();

        public SceneBuilder()
        {
            holder = new GameObject("[building]");
            holder.SetActive(false);
        }

        /// <summary>A root object with the given scripts; it wakes when the scene is finished.</summary>
        public GameObject Root(string name, params Type[] scripts)
        {
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform, false);
            foreach (Type t in scripts) go.AddComponent(t);
            roots.Add(go);
            return go;
        }

        /// <summary>A prefab: kept outside the scene (it never runs), filled like a scene object.</summary>
        public static GameObject Prefab(string name, params Type[] scripts)
        {
            var go = new GameObject(name);
            // Parented under EngineLoop.Assets, not under a scene root, so Finish never fills it.
            go.transform.SetParent(EngineLoop.Assets, false);
            foreach (Type t in scripts) go.AddComponent(t);
            return go;
        }

        /// <summary>A child object at a path under parent (made as needed), with the given components.</summary>
        public static GameObject Child(GameObject parent, string path, params Type[] components)
        {
            // Walks the path one segment at a time and creates missing segments. For example,
            // "or/Terms/ti" reuses "or" and "Terms" if present. A second call with the same path
            // returns the same object, and components are added only when missing.
            Transform t = parent.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            foreach (Type c in components)
                if (t.GetComponent(c) == null) t.gameObject.AddComponent(c);
            return t.gameObject;
        }

        /// <summary>Fills every script under the roots and wakes them, in Unity's order.</summary>
        public void Finish()
        {
            // Every root is filled before any root leaves the inactive holder, so no Awake runs
            // against an empty field.
            foreach (GameObject root in roots) Fill(root, 0);
            foreach (GameObject root in roots) root.transform.SetParent(null, false);
            // The roots have already been moved out, so destroying the holder does not take them
            // with it.
            UnityEngine.Object.Destroy(holder);
        }

        public static void Fill(GameObject go, int depth)
        {
            // ToList snapshots the hierarchy first. Filling can add children through Make, which
            // would otherwise change the transforms during the walk.
            foreach (Transform t in AllUnder(go.transform).ToList())
                foreach (Component c in t.GetComponents<Component>())
                    if (c.GetType().Assembly == Project) FillFields(c, depth);
        }

        /// <summary>
        /// Depth-first, starting with t itself.
        /// </summary>
        static IEnumerable<Transform> AllUnder(Transform t)
        {
            yield return t;
            foreach (Transform c in t)
                foreach (Transform d in AllUnder(c)) yield return d;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Climbs base types while they stay in the project assembly. DeclaredOnly keeps each
            // field to the level that declares it.
            for (Type t = type; t != null && t.Assembly == Project; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        static void FillFields(Component c, int depth)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                object value = f.GetValue(c);
                // A live Unity object is kept. A destroyed one tests false and is replaced like
                // null.
                if (value is UnityEngine.Object uo && uo) continue;
                // A non-null plain value is kept, and only its own empty fields are filled.
                if (value != null && !(value is UnityEngine.Object)) { FillPlain(value, 0); continue; }
                object made = Make(f.FieldType, f.Name, c.gameObject, depth);
                // A null result, such as a value type or a missing resource, leaves the field
                // unchanged.
                if (made != null) f.SetValue(c, made);
            }
        }

        /// <summary>The value a field gets when nothing in the scene was assigned to it.</summary>
        static object Make(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(Sprite)) return Resources.Load<Sprite>(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return Resources.Load<Texture2D>(name);
            if (type == typeof(AudioClip)) return Resources.Load<AudioClip>(name);
            // A GameObject field gets a child of the owner named after the field.
            if (type == typeof(GameObject)) return Child(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.Assembly == Project)
                {
                    // A project script reuses the first active instance anywhere. Failing that, it
                    // reuses one under the owner's root, inactive ones included.
                    Component existing = UnityEngine.Object.FindObjectsOfType(type).OfType<Component>().FirstOrDefault()
                        ?? owner.transform.root.GetComponentsInChildren<Component>(true).FirstOrDefault(type.IsInstanceOfType);
                    // From depth 3 on, nothing new is made, which stops chains of scripts creating
                    // each other's objects.
                    if (existing != null || depth >= 3) return existing;
                }
                GameObject child = Child(owner, name);
                Component made = child.GetComponent(type) ?? child.AddComponent(type);
                // The new child's own fields are filled one level deeper.
                if (type.Assembly == Project) Fill(child, depth + 1);
                return made;
            }
            // Only reference types with a parameterless constructor are created here.
            if (!type.IsValueType && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly == Project)
            {
                object plain = Activator.CreateInstance(type);
                FillPlain(plain, 0);
                return plain;
            }
            return null;
        }

        static void FillPlain(object value, int depth)
        {
            // Stops past depth 4 and skips any collection.
            if (depth > 4 || value is IEnumerable) return;
            Type type = value.GetType();
            if (type.Assembly != Project || !type.IsSerializable) return;
            // Only public fields are filled here, unlike SerializedFields.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object v = f.GetValue(value);
                if (v == null && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                {
                    if (f.FieldType == typeof(string)) f.SetValue(value, "");
                    else if (f.FieldType.IsArray) f.SetValue(value, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(value, Activator.CreateInstance(f.FieldType));
                    else if (f.FieldType.IsSerializable && f.FieldType.Assembly == Project && f.FieldType.GetConstructor(Type.EmptyTypes) != null && f.FieldType != type)
                    {
                        object inner = Activator.CreateInstance(f.FieldType);
                        FillPlain(inner, depth + 1);
                        f.SetValue(value, inner);
                    }
                }
                else if (v != null && !(v is UnityEngine.Object)) FillPlain(v, depth + 1);
            }
        }
    }
}
