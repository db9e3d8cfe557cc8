// Stand-in for Unity's Object: names, destroyed objects that compare equal to null, Instantiate
// (a clone of the whole hierarchy with its serialized fields), Destroy and the finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public override bool Equals(object other)
        {
            // Compares references only, so a destroyed object's Equals(null) is false here.
            // Unity's Equals, like its == operator, treats a destroyed object as equal to null.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Gives the bare name, while Unity's ToString adds the type in parentheses after the
            // name.
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        /// <summary>
        /// Destroyed at the end of the frame; a GameObject takes its children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) Engine.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Only components are searched, by both finders, so asking for GameObject gives null
            // or an empty array here. Unity's finders also return active GameObjects.
            foreach (Component component in Engine.components)
                if (component is T found && !component.destroyed && component.gameObject.activeInHierarchy)
                    return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component component in Engine.components)
                if (component is T t && !component.destroyed && component.gameObject.activeInHierarchy)
                    found.Add(t);
            return found.ToArray();
        }

        private static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component) (Object) original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, map);

            clone.transform.SetParent(parent, false);
            if (placed)
                clone.transform.SetPositionAndRotation(position, rotation);
            return (T) map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.SetActive(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;

            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component copy = (Component) Activator.CreateInstance(component.GetType(), true);
                clone.Attach(copy);
                map[component] = copy;
            }

            foreach (Transform child in source.transform)
                CloneObject(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields of the game's scripts, and
        /// every field of the stand-in's own components, when the field holds a copyable value.
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)) && type.Assembly != typeof(Object).Assembly) continue;
                    if (TryCopy(field.GetValue(source), field.FieldType, map, out object value))
                        field.SetValue(target, value);
                }
            }
        }

        private static bool IsCopyable(Type type)
        {
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (IsCopyable(type))
            {
                if (value is Object obj && map.TryGetValue(obj, out Object mapped))
                    copy = mapped;
                return true;
            }

            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            // A field holding some other class, such as a [Serializable] class or a list of one,
            // keeps whatever the fresh copy's constructor gave it. Unity's Instantiate copies such
            // serialized classes as well.
            if (element == null || !IsCopyable(element)) return false;
            if (value == null) return true;

            IList items = (IList) value;
            IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList) Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                TryCopy(items[i], element, map, out object item);
                if (type.IsArray) list[i] = item;
                else list.Add(item);
            }
            copy = list;
            return true;
        }
    }
}
