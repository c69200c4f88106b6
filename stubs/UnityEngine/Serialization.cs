/*
 * Stand-in for Unity's serializer and asset database, run headless:
 * - serialized fields get the defaults Unity's serializer leaves (lists, arrays and [Serializable]
 *   classes non-null, strings "");
 * - Resources.Load reads the game's data folder: `<path>.json` is an asset whose "$type" names its
 *   class and whose keys fill its serialized fields (a GameObject, i.e. a prefab, lists its
 *   "components" and "children" instead; it stays out of the scene), `<path>.txt` is a TextAsset;
 * - a built scene's unassigned references are filled by one rule: a game component gets the
 *   scene's component of that type (created if there is none), an engine object gets a blank
 *   placeholder named after the field, a data asset is loaded by the name `<Owner>/<field>` or
 *   `<Type>`; the engine objects of a component's [Serializable] groups get placeholders too;
 * - Instantiate clones an object hierarchy or an asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static string s_root;

        /// <summary>
        /// The game's data folder: GAME_RESOURCES, else a Resources folder beside the program. Several folders
        /// separated by the path separator are searched in order (e.g. a folder of changed settings, then the game's).
        /// </summary>
        public static string Root
        {
            get { return s_root ?? (s_root = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources")); }
            set { s_root = value; s_cache.Clear(); }
        }

        /// <summary>Forgets the loaded assets (a fresh engine loads them again).</summary>
        internal static void Reset()
        {
            s_cache.Clear();
        }

        public static Object Load(string p_path)
        {
            Object asset;
            if (s_cache.TryGetValue(p_path, out asset) && asset != null)
            {
                return asset;
            }
            string file = Root.Split(Path.PathSeparator).Select(r => Path.Combine(r, p_path))
                .FirstOrDefault(f => File.Exists(f + ".json") || File.Exists(f + ".txt"));
            if (file == null)
            {
                return null;
            }
            if (File.Exists(file + ".json"))
            {
                JsonData data = JsonMapper.ToObject(File.ReadAllText(file + ".json"));
                Type type = Serializer.FindType((string)data["$type"]);
                asset = type == typeof(GameObject) ? (Object)new GameObject(Path.GetFileName(p_path)) { m_isAsset = true, m_dontDestroy = true } : (Object)Serializer.Create(type);
                asset.name = Path.GetFileName(p_path);
                s_cache[p_path] = asset;
                if (asset is GameObject)
                {
                    BuildPrefab((GameObject)asset, data);
                }
                else
                {
                    Serializer.Populate(asset, data, null);
                }
                if (asset is ScriptableObject)
                {
                    Runtime.Send(asset, "OnEnable");
                }
            }
            else if (File.Exists(file + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(file + ".txt"));
                asset.name = Path.GetFileName(p_path);
                s_cache[p_path] = asset;
            }
            return asset;
        }

        /// <summary>A prefab's object: its localPosition, its components ("$type" and fields) and its named children, alike.</summary>
        private static void BuildPrefab(GameObject p_go, JsonData p_data)
        {
            if (p_data.Keys.Contains("localPosition"))
            {
                p_go.transform.localPosition = (Vector3)Serializer.Convert(p_data["localPosition"], typeof(Vector3), null);
            }
            for (int i = 0; p_data.Keys.Contains("components") && i < p_data["components"].Count; i++)
            {
                JsonData component = p_data["components"][i];
                Serializer.Populate(p_go.AddComponent(Serializer.FindType((string)component["$type"])), component, null);
            }
            for (int i = 0; p_data.Keys.Contains("children") && i < p_data["children"].Count; i++)
            {
                GameObject child = new GameObject((string)p_data["children"][i]["name"]);
                child.transform.SetParent(p_go.transform, false);
                BuildPrefab(child, p_data["children"][i]);
            }
        }

        public static T Load<T>(string p_path) where T : Object
        {
            return Load(p_path) as T;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Among assets, only those that this stub's Load has already cached are listed. Unity
            // also returns every other loaded asset.
            return Runtime.FindComponents(typeof(T), true).OfType<T>()
                .Concat(s_cache.Values.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Does nothing and returns nothing here. In Unity it starts unloading unreferenced assets
        /// and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Serializer
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Type FindType(string p_name)
        {
            Type type;
            if (!s_types.TryGetValue(p_name, out type))
            {
                // A short name is looked up among the engine's and the game's types (assemblies built on the engine).
                string engine = typeof(Object).Assembly.GetName().Name;
                List<Type> types = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }).ToList();
                type = types.FirstOrDefault(t => t.FullName == p_name) ?? types.FirstOrDefault(t => t.Name == p_name
                    && (t.Assembly == typeof(Object).Assembly || t.Assembly.GetReferencedAssemblies().Any(r => r.Name == engine)));
                if (type == null)
                {
                    throw new ArgumentException("Unknown asset type " + p_name);
                }
                s_types[p_name] = type;
            }
            return type;
        }

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type p_type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = p_type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(FIELDS | BindingFlags.DeclaredOnly))
                {
                    // Unlike Unity, the field's type is never checked, so a public Dictionary or
                    // interface field is listed as serialized. Backing fields are always skipped
                    // because of the "<" test, even when marked [field: SerializeField], which
                    // Unity does serialize.
                    if (!field.IsInitOnly && !field.IsNotSerialized && !field.Name.Contains("<")
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerializableClass(Type p_type)
        {
            return p_type.IsClass && !typeof(Object).IsAssignableFrom(p_type) && p_type != typeof(string)
                && p_type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(p_type)
                && p_type.GetConstructor(FIELDS, null, Type.EmptyTypes, null) != null && !p_type.IsAbstract;
        }

        internal static object Create(Type p_type)
        {
            object instance = Activator.CreateInstance(p_type, true);
            InitSerializedFields(instance);
            return instance;
        }

        /// <summary>Null lists, arrays, [Serializable] objects and strings get the values Unity's serializer leaves.</summary>
        public static void InitSerializedFields(object p_target)
        {
            InitSerializedFields(p_target, 0);
        }

        private static void InitSerializedFields(object p_target, int p_depth)
        {
            // Nested [Serializable] objects are filled only seven levels deep (depth 0 through 6).
            // Unity's serializer goes ten levels deep.
            if (p_depth > 6)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(p_target.GetType()))
            {
                if (field.GetValue(p_target) != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (type == typeof(string))
                {
                    field.SetValue(p_target, "");
                }
                else if (type.IsArray)
                {
                    field.SetValue(p_target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(p_target, Activator.CreateInstance(type));
                }
                else if (IsSerializableClass(type))
                {
                    object value = Activator.CreateInstance(type, true);
                    InitSerializedFields(value, p_depth + 1);
                    field.SetValue(p_target, value);
                }
            }
        }

        // ------------------------------------------------------------ JSON data

        /// <summary>Fills an object's serialized fields from JSON data; object references resolve through p_resolve, else Resources.</summary>
        public static void Populate(object p_target, JsonData p_data, Func<string, Type, Object> p_resolve)
        {
            Dictionary<string, FieldInfo> fields = SerializedFields(p_target.GetType()).GroupBy(f => f.Name).ToDictionary(g => g.Key, g => g.First());
            foreach (string key in p_data.Keys)
            {
                FieldInfo field;
                PropertyInfo property = p_target.GetType().GetProperty(key);
                if (key.StartsWith("$"))
                {
                    continue;
                }
                if (fields.TryGetValue(key, out field))
                {
                    field.SetValue(p_target, Convert(p_data[key], field.FieldType, p_resolve));
                }
                else if (property != null && property.CanWrite)
                {
                    property.SetValue(p_target, Convert(p_data[key], property.PropertyType, p_resolve));
                }
                else
                {
                    Debug.LogWarning("[Engine] " + p_target.GetType().Name + " has no serialized field " + key);
                }
            }
        }

        public static object Convert(JsonData p_data, Type p_type, Func<string, Type, Object> p_resolve)
        {
            if (p_data == null)
            {
                return p_type.IsValueType ? Activator.CreateInstance(p_type) : null;
            }
            if (typeof(Object).IsAssignableFrom(p_type))
            {
                string path = (string)p_data;
                Object found = p_resolve == null ? null : p_resolve(path, p_type);
                if (found == null)
                {
                    found = Resources.Load(path);
                    if (found is GameObject && typeof(Component).IsAssignableFrom(p_type))
                    {
                        found = ((GameObject)found).GetComponent(p_type);
                    }
                }
                if (found == null)
                {
                    Debug.LogWarning("[Engine] Missing asset " + path);
                }
                return found;
            }
            if (p_type == typeof(string))
            {
                return p_data.IsString ? (string)p_data : p_data.ToString();
            }
            if (p_type.IsEnum)
            {
                return p_data.IsString ? Enum.Parse(p_type, (string)p_data) : Enum.ToObject(p_type, (int)p_data);
            }
            if (p_type == typeof(bool))
            {
                return (bool)p_data;
            }
            if (p_type.IsPrimitive || p_type == typeof(decimal))
            {
                return System.Convert.ChangeType(p_data.ToString(), p_type, CultureInfo.InvariantCulture);
            }
            if (p_type.IsArray || (p_type.IsGenericType && p_type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = p_type.IsArray ? p_type.GetElementType() : p_type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                for (int i = 0; i < p_data.Count; i++)
                {
                    list.Add(Convert(p_data[i], element, p_resolve));
                }
                if (!p_type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            Type concrete = p_data.IsObject && p_data.Keys.Contains("$type") ? FindType((string)p_data["$type"]) : p_type;
            object value = Create(concrete);
            Populate(value, p_data, p_resolve);
            return value;
        }

        // ------------------------------------------------------------ scene wiring

        /// <summary>Fills the unassigned references of the components a scene builder made (see the file's header).</summary>
        internal static void WireScene(List<Component> p_built)
        {
            for (int i = 0; i < p_built.Count; i++)
            {
                Component component = p_built[i];
                if (component.m_destroyed || component.GetType().Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (FieldInfo field in SerializedFields(component.GetType()))
                {
                    Wire(component, component, field, 0);
                }
            }
        }

        // A [Serializable] group of the game's (a struct or class field) gets placeholders for the engine objects it leaves unassigned.
        private static void Wire(Component p_owner, object p_target, FieldInfo p_field, int p_depth)
        {
            Type type = p_field.FieldType;
            object value = p_field.GetValue(p_target);
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object filled = value as Object == null && (p_depth == 0 || type.Assembly == typeof(Object).Assembly) ? Fill(p_owner, p_field) : null;
                if (filled != null)
                {
                    p_field.SetValue(p_target, filled);
                }
            }
            else if (value != null && p_depth < 4 && type.Assembly == p_owner.GetType().Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                foreach (FieldInfo nested in SerializedFields(type))
                {
                    Wire(p_owner, value, nested, p_depth + 1);
                }
                p_field.SetValue(p_target, value);
            }
        }

        private static Object Fill(Component p_owner, FieldInfo p_field)
        {
            Type type = p_field.FieldType;
            bool engineType = type.Assembly == typeof(Object).Assembly;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Object asset = Resources.Load(p_owner.GetType().Name + "/" + p_field.Name) ?? Resources.Load(type.Name);
                return asset ?? (type.IsAbstract ? null : ScriptableObject.CreateInstance(type));
            }
            if (typeof(Component).IsAssignableFrom(type) && !engineType)
            {
                Object found = Runtime.FindComponents(type, true).FirstOrDefault(c => c != p_owner);
                if (found != null || type.IsAbstract)
                {
                    return found;
                }
                return new GameObject(type.Name).AddComponent(type);
            }
            if (!engineType || type.IsAbstract || type == typeof(Object) || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component))
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject placeholder = new GameObject(p_field.Name, typeof(RectTransform) == type);
                placeholder.transform.SetParent(p_owner.transform, false);
                if (type == typeof(GameObject))
                {
                    return placeholder;
                }
                return typeof(Transform).IsAssignableFrom(type) ? (Object)placeholder.transform : placeholder.AddComponent(type);
            }
            Object blank = (Object)Create(type);
            blank.name = p_field.Name;
            return blank;
        }
    }

    /// <summary>Instantiate: a deep copy of an object hierarchy, references inside it pointing at the copy.</summary>
    internal static class Cloner
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject CloneGameObject(GameObject p_original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            GameObject clone = CopyTree(p_original, null, map, made);
            clone.name = p_original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            foreach (Component component in made)
            {
                Runtime.ComponentAdded(component);
            }
            return clone;
        }

        private static GameObject CopyTree(GameObject p_original, Transform p_parent, Dictionary<Object, Object> p_map, List<Component> p_made)
        {
            GameObject copy = new GameObject(p_original.name, p_original.transform is RectTransform);
            copy.m_activeSelf = p_original.m_activeSelf;
            p_map[p_original] = copy;
            p_map[p_original.transform] = copy.transform;
            copy.transform.localPosition = p_original.transform.localPosition;
            copy.transform.localRotation = p_original.transform.localRotation;
            copy.transform.localScale = p_original.transform.localScale;
            if (p_parent != null)
            {
                copy.transform.SetParent(p_parent, false);
            }
            foreach (Component component in p_original.m_components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                made.m_gameObject = copy;
                copy.m_components.Add(made);
                if (component is Behaviour)
                {
                    ((Behaviour)made).m_enabled = ((Behaviour)component).m_enabled;
                }
                p_map[component] = made;
                p_made.Add(made);
            }
            foreach (Transform child in p_original.transform.m_children)
            {
                CopyTree(child.gameObject, copy.transform, p_map, p_made);
            }
            return copy;
        }

        public static Object CloneAsset(Object p_original)
        {
            // The copy's name is never set here, because CopyFields stops before the Object base
            // type. Unity names a cloned asset after the original with "(Clone)" appended.
            Object copy = (Object)Activator.CreateInstance(p_original.GetType(), true);
            CopyFields(p_original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            return copy;
        }

        private static void CopyFields(object p_from, object p_to, Dictionary<Object, Object> p_map)
        {
            for (Type t = p_from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)))
                {
                    continue;
                }
                // Every instance field of a game type is copied, private or not, serialized or
                // not, and so are its readonly fields. Unity's Instantiate copies only serialized
                // fields and leaves the others at the values the constructor gives. Through
                // CopyValue, objects of non-[Serializable] classes are also shared with the
                // original instead of being dropped.
                foreach (FieldInfo field in t.GetFields(FIELDS | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly || t.Assembly != typeof(Object).Assembly)
                    {
                        field.SetValue(p_to, CopyValue(field.GetValue(p_from), p_map, 0));
                    }
                }
            }
        }

        private static object CopyValue(object p_value, Dictionary<Object, Object> p_map, int p_depth)
        {
            if (p_value == null || p_value is string || p_value.GetType().IsPrimitive || p_value.GetType().IsEnum || p_depth > 6 || p_value is Delegate)
            {
                return p_value;
            }
            Object unityObject = p_value as Object;
            if (unityObject != null || p_value is Object)
            {
                Object mapped;
                return unityObject != null && p_map.TryGetValue(unityObject, out mapped) ? mapped : p_value;
            }
            Type type = p_value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)p_value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), p_map, p_depth + 1), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)p_value)
                {
                    list.Add(CopyValue(item, p_map, p_depth + 1));
                }
                return list;
            }
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return p_value;
            }
            object copy = Activator.CreateInstance(type, true);
            foreach (FieldInfo field in type.GetFields(FIELDS))
            {
                field.SetValue(copy, CopyValue(field.GetValue(p_value), p_map, p_depth + 1));
            }
            return copy;
        }
    }
}
