// Stand-in for the game engine's object model, written for this project from what src/ calls;
// not the maker's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// False for null and for a destroyed object, so that `if (x)` skips both.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            // References that point inside the copied tree are moved onto the copy.
            foreach (Object made in map.Values)
            {
                for (System.Type type = made.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(made) is Object target && map.TryGetValue(target, out Object moved))
                            field.SetValue(made, moved);
                    }
                }
            }
            Engine.Wake(copy);
            return copy;
        }

        /// <summary>
        /// The rotation is ignored here, whereas Unity applies it to the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => c && !(c is Transform)))
            {
                // Every field is copied here, including private and non-serialized ones, and
                // references that point outside the tree stay shared. Unity's Instantiate copies
                // only serialized fields.
                var made = (Component)component.MemberwiseClone();
                if (made is MonoBehaviour behaviour)
                    behaviour.awake = behaviour.started = false;
                copy.Attach(made);
                map[component] = made;
            }
            foreach (Transform child in original.transform.children.Where(c => c))
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        public static void Destroy(Object o)
        {
            if (!o)
                return;
            // The object counts as gone at once here, and neither OnDisable nor OnDestroy is
            // called. Unity calls both and destroys at the end of the frame, and until then the
            // object still tests true.
            o.destroyed = true;
            if (o is GameObject g)
            {
                foreach (Component component in g.components)
                    component.destroyed = true;
                foreach (Transform child in g.transform.children)
                    Destroy(child.gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object o)
        {
            (o as GameObject ?? ((Component)o).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Live<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Live<T>().ToArray();
        }

        internal static IEnumerable<T> Live<T>()
        {
            return Engine.all.Where(c => c is T && c && c.gameObject.activeInHierarchy).Cast<T>();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.all.Add(component);
        }

        /// <summary>
        /// Wakes the object and its children when it becomes active.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was)
                Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            return components.Where(c => c).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Fills null public strings, lists and arrays as the inspector would.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.GetValue(component) != null)
                    continue;
                if (field.FieldType == typeof(string))
                    field.SetValue(component, "");
                else if (field.FieldType.IsArray)
                    field.SetValue(component, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(field.FieldType))
                    field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
            }
            Attach(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Engine.building)
                Engine.Wake(behaviour);
            return component;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name matches here, whereas Unity's Find also accepts a path of names
            // separated by slashes.
            return Live<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag that no live object has gives null in this stub, unlike Unity, which throws
            // for a tag that is not defined.
            return Live<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time)
        {
            Engine.jobs.Add(new Engine.Job { owner = this, method = methodName, due = Engine.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            foreach (Engine.Job job in Engine.jobs.Where(j => j.owner == this && j.method == methodName))
                job.stopped = true;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Engine.Job job in Engine.jobs.Where(j => j.owner == this && j.routine != null))
                job.stopped |= job.routine.GetType().Name.StartsWith("<" + methodName + ">");
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Setting it keeps localPosition; null detaches.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // This keeps localPosition, so the world position moves with the new parent,
                // whereas Unity keeps the world position and changes localPosition to match.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            // Only offsets are summed here, and the parents' rotation and scale are ignored,
            // unlike Unity's world position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetAsFirstSibling()
        {
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }
}
