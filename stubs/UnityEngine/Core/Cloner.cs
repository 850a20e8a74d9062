// Engine stand-in: Instantiate and blank assets. Instantiate copies an object tree and the serialized fields of its
// components (public or [SerializeField], as Unity serializes them); references inside the tree point at the clones.
// A blank asset is what Resources hands out where the project ships no file: an object of the asked type whose
// serialized engine-object fields hold blank objects of their declared types (components on child objects).
// A prefab placeholder (a NAME.prefab file) is a blank prefab in its plainest form, one line a component:
// "path/of/child: Type {values}" — the child objects on the path are made (an empty path, or no "path:", is the root), the
// values (JSON, optional) are those of the component's serialized fields, e.g. ": Battle.WeaponPool {"key": "Shuriken"}";
// an array of engine objects is written as that many {} and holds blank objects; "path: Type, Type" lists components without values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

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
                ConstructorInfo copier = original.GetType().GetConstructor(new[] { original.GetType() });
                Object copy = copier != null ? (Object)copier.Invoke(new object[] { original }) : (Object)Activator.CreateInstance(original.GetType(), true);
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
        // component of the root. A line may end with serialized values of its last component, as JSON: a field's value, the
        // values inside a serializable class or struct, the path of an object of the prefab for an engine-object field (its
        // component of the field's type), an engine asset's properties (a clip's name and length), and for an array of
        // engine objects a count (that many blank objects) or paths, e.g. "House.HouseSceneFusion {\"tenantImages\": 6, \"buttonBack\": \"back\"}".
        internal static GameObject Prefab(string file, string name)
        {
            GameObject root = new GameObject(name);
            root.isAsset = true;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                int brace = line.IndexOf('{');
                string values = brace < 0 ? null : line.Substring(brace);
                if (brace >= 0) line = line.Substring(0, brace).Trim();
                if (line.Length == 0) continue;
                int colon = line.IndexOf(':');
                GameObject go = colon < 0 ? root : Child(root, line.Substring(0, colon).Trim());
                string[] typeNames = (colon < 0 ? line : line.Substring(colon + 1)).Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
                using (JsonDocument json = values == null ? null : JsonDocument.Parse(values))
                    for (int i = 0; i < typeNames.Length; i++)
                    {
                        bool last = i == typeNames.Length - 1 && json != null;
                        Component c = Fill(go, FindType(typeNames[i]), 0, last ? json.RootElement.EnumerateObject().Select(v => v.Name).ToList() : null);
                        if (last) SetValues(c, json.RootElement, go, root);
                    }
            }
            return root;
        }

        static readonly JsonSerializerOptions ValueOptions = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        static void SetValues(object target, JsonElement values, GameObject go, GameObject root)
        {
            foreach (JsonProperty value in values.EnumerateObject())
            {
                FieldInfo f = SerializedFields(target.GetType()).First(field => field.Name == value.Name);
                Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : null;
                object set;
                if (value.Value.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(f.FieldType)) SetValues(set = Serialized(f.GetValue(target), f.FieldType, 0, go), value.Value, go, root);
                else if (value.Value.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(f.FieldType)) set = Find(root, value.Value.GetString(), f.FieldType);
                else if (element != null && typeof(Object).IsAssignableFrom(element) && value.Value.ValueKind != JsonValueKind.Null)
                {
                    bool count = value.Value.ValueKind == JsonValueKind.Number;
                    Array items = Array.CreateInstance(element, count ? value.Value.GetInt32() : value.Value.GetArrayLength());
                    for (int i = 0; i < items.Length; i++)
                        items.SetValue(count ? BlankFor(go, element, f.Name + i, 0) : Find(root, value.Value[i].GetString(), element), i);
                    set = items;
                }
                else set = JsonSerializer.Deserialize(value.Value.GetRawText(), f.FieldType, ValueOptions);
                f.SetValue(target, set);
            }
        }

        // The prefab's object on the path, or its component of the type (added if it has none).
        static Object Find(GameObject root, string path, Type type)
        {
            GameObject go = Child(root, path);
            return type == typeof(GameObject) ? go : type == typeof(Transform) || type == typeof(RectTransform) ? (Object)go.transform : Fill(go, type, 0);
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

        // The asset of the asked type that a file stands for: a prefab placeholder's object or component, or the file's text.
        internal static Object FromFile(string file, Type type, string name)
        {
            if (file.EndsWith(".prefab"))
            {
                GameObject go = Prefab(file, name);
                return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            return !IsImage(file) && (type == typeof(TextAsset) || type == typeof(Object)) ? new TextAsset(File.ReadAllBytes(file)) : Blank(type, name);
        }

        static bool IsImage(string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            return extension == ".png" || extension == ".tif" || extension == ".tga" || extension == ".jpg";
        }

        // As Unity's serializer leaves a serialized value: no string, array, list or serializable class null, inside structs
        // too; engine objects inside a serializable class or struct are blank objects on children of go.
        static object Serialized(object value, Type type, int depth, GameObject go)
        {
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray) return value ?? Array.CreateInstance(type.GetElementType(), 0);
            if (depth > 3 || type.IsPrimitive || type.IsEnum || (type.IsGenericType && type.GetGenericTypeDefinition() != typeof(List<>))
                || !(type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))) return value;
            if (value == null)
            {
                if (type.GetConstructor(Type.EmptyTypes) == null) return null;
                value = Activator.CreateInstance(type);
            }
            foreach (FieldInfo f in SerializedFields(type))
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(value, Serialized(f.GetValue(value), f.FieldType, depth + 1, go));
                else if (ReferenceEquals(f.GetValue(value), null) && !f.FieldType.IsAbstract) f.SetValue(value, BlankFor(go, f.FieldType, f.Name, depth + 1));
            return value;
        }

        // Adds a component of the type (and those it requires) to go and gives its serialized engine-object fields blank objects
        // (but those whose values are given).
        internal static Component Fill(GameObject go, Type type, int depth, ICollection<string> given = null)
        {
            if (type.IsAbstract) return null;
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                    if (required != null && go.GetComponent(required) == null) Fill(go, required, depth);
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (depth > 3) return c;
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type fieldType = f.FieldType;
                if (given != null && given.Contains(f.Name)) continue;
                if (!typeof(Object).IsAssignableFrom(fieldType))
                {
                    f.SetValue(c, Serialized(f.GetValue(c), fieldType, 0, go));
                    continue;
                }
                if (ReferenceEquals(f.GetValue(c), null) && (!fieldType.IsAbstract || fieldType == typeof(Texture))) f.SetValue(c, BlankFor(go, fieldType, f.Name, depth));
            }
            return c;
        }

        // A blank object for a serialized field of an engine-object type: a component or game object on a child of go.
        static Object BlankFor(GameObject go, Type type, string name, int depth)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return Blank(type == typeof(Texture) ? typeof(Texture2D) : type, name);
            GameObject child = new GameObject(name);
            child.isAsset = go.isAsset;
            child.transform.parentTransform = go.transform;
            go.transform.children.Add(child.transform);
            return type == typeof(GameObject) ? child
                : type == typeof(Transform) || type == typeof(RectTransform) ? child.transform
                : Fill(child, type, depth + 1);
        }
    }
}
