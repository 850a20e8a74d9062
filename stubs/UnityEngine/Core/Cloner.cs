// Engine stand-in: Instantiate and blank assets. Instantiate copies an object tree and the serialized fields of its
// components (public or [SerializeField], as Unity serializes them); references inside the tree point at the clones.
// A blank asset is what Resources hands out where the project ships no file: an object of the asked type whose
// serialized engine-object fields hold blank objects of their declared types (components on child objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.Contains("<")
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? component.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source.transform, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.localPosition;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            PlayerLoop.ActivationChanged(clone, false);
            return go != null ? (Object)clone : map[component];
        }

        static GameObject CloneTree(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelfFlag = source.gameObject.activeSelf;
            go.layer = source.gameObject.layer;
            go.tag = source.gameObject.tag;
            map[source.gameObject] = go;
            map[source] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            RectTransform from = (RectTransform)source, to = (RectTransform)go.transform;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            to.pivot = from.pivot;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in source.gameObject.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                Behaviour b = c as Behaviour;
                if (b != null && !b.enabled) ((Behaviour)copy).enabled = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.children) CloneTree(child, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
        }

        static object CopyValue(object value, object fresh, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), null, map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, null, map));
                return copy;
            }
            if (type.IsValueType) return value;
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return fresh;
        }

        // --- blank assets ---

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.isAsset = true;
                Component c = type == typeof(GameObject) ? null : Fill(go, type, 0);
                return c == null ? (Object)go : c;
            }
            if (type == typeof(Object) || type.IsAbstract) type = typeof(Texture2D);
            Object blank = type == typeof(Texture2D) ? new Texture2D(1, 1)
                : type == typeof(Sprite) ? Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f)
                : type == typeof(Material) ? new Material(Shader.Find("Blank"))
                : (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        // A prefab file (NAME.prefab) is the prefab in its plainest form, one line an object: "path/of/child: Type, Type"
        // (the child objects on the path are made; an empty path is the prefab's root); a line without ':' names a
        // component of the root. "path/of/child#field = N" gives an array field of a component there (or of a serializable
        // class it holds: "#field.inner") N items, as a scene's array is filled: components on child objects, or blank assets.
        internal static Object Prefab(string file, Type type, string name)
        {
            GameObject root = new GameObject(name);
            root.isAsset = true;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    string[] spec = line.Substring(0, equals).Trim().Split('#');
                    Items(Child(root, spec[0]), spec[1].Split('.'), int.Parse(line.Substring(equals + 1).Trim()));
                    continue;
                }
                int colon = line.IndexOf(':');
                GameObject go = colon < 0 ? root : Child(root, line.Substring(0, colon).Trim());
                foreach (string typeName in (colon < 0 ? line : line.Substring(colon + 1)).Split(','))
                    if (typeName.Trim().Length > 0) Fill(go, FindType(typeName.Trim()), 0);
            }
            return type == typeof(GameObject) ? root : (Object)root.GetComponent(type);
        }

        static void Items(GameObject go, string[] path, int count)
        {
            foreach (Component c in go.components)
            {
                object owner = c;
                FieldInfo field = null;
                for (int i = 0; i < path.Length && owner != null; i++)
                {
                    field = SerializedFields(owner.GetType()).FirstOrDefault(f => f.Name == path[i]);
                    if (field == null) break;
                    if (i < path.Length - 1) owner = field.GetValue(owner);
                }
                if (field == null || !field.FieldType.IsArray) continue;
                Array items = Array.CreateInstance(field.FieldType.GetElementType(), count);
                for (int i = 0; i < count; i++) items.SetValue(BlankField(go, path[path.Length - 1] + i, items.GetType().GetElementType(), 0), i);
                field.SetValue(owner, items);
                return;
            }
            throw new ArgumentException(go.name + " has no array field " + string.Join(".", path));
        }

        static GameObject Child(GameObject root, string path)
        {
            Transform t = root.transform;
            if (path.Length == 0) return root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    GameObject child = new GameObject(part);
                    child.isAsset = true;
                    child.transform.parentTransform = t;
                    t.children.Add(child.transform);
                    next = child.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in assembly.GetTypes())
                    if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) return types[name] = t;
            throw new ArgumentException("No component type named " + name);
        }

        // Adds a component of the type to go and gives its serialized fields what Unity's serializer would: blank objects
        // for engine-object fields (components on child objects), empty strings, arrays and lists, and new serializable classes.
        internal static Component Fill(GameObject go, Type type, int depth)
        {
            if (type.IsAbstract) return null;
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (depth <= 3) FillFields(c, go, depth);
            return c;
        }

        static void FillFields(object target, GameObject go, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.IsDefined(typeof(SerializableAttribute), false))
                {
                    FillFields(value, go, depth);
                    f.SetValue(target, value);
                    continue;
                }
                if (!ReferenceEquals(value, null)) continue;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                else if (typeof(Object).IsAssignableFrom(type)) value = BlankField(go, f.Name, type, depth);
                else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(type, true);
                    FillFields(value, go, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static object BlankField(GameObject go, string name, Type type, int depth)
        {
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Blank(type, name);
            GameObject child = new GameObject(name);
            child.isAsset = go.isAsset;
            child.transform.parentTransform = go.transform;
            go.transform.children.Add(child.transform);
            if (type == typeof(GameObject)) return child;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return child.transform;
            return Fill(child, type, depth + 1);
        }
    }
}
