// Stand-in for the Unity engine: objects, components, coroutines and values, written from what the game's scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

#pragma warning disable 660, 661
namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    internal virtual bool Dead => destroyed;
    static bool IsNull(Object o) => o is null || o.Dead;
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Does nothing here; in Unity it keeps the object through later scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }
    /// <summary>
    /// Destroys at once here and unlists only GameObjects. Unity destroys at the end of the current
    /// frame, and destroying a GameObject also destroys its children.
    /// </summary>
    public static void Destroy(Object obj) { obj.destroyed = true; GameObject.all.Remove(obj as GameObject); }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<object, object>();
        var copy = Copy(original, map);
        foreach (var component in map.Values.OfType<MonoBehaviour>())
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                field.SetValue(component, Map(field.GetValue(component)));
        // The copy is always switched on here, while Unity keeps the original's active state.
        // Also, Awake waits for the next Engine.Frame instead of running inside Instantiate.
        copy.activeSelf = true;
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;

        object Map(object value)
        {
            if (value is not Object[] array) return value != null && map.TryGetValue(value, out var part) ? part : value;
            array = (Object[])array.Clone();
            for (int i = 0; i < array.Length; i++) array[i] = (Object)Map(array[i]);
            return array;
        }
    }

    static GameObject Copy(GameObject original, Dictionary<object, object> map)
    {
        var copy = new GameObject { tag = original.tag, activeSelf = original.activeSelf };
        map[original] = copy;
        map[original.transform] = copy.transform;
        foreach (var component in original.components.Skip(1))
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            map[component] = clone;
            copy.components.Add(clone);
        }
        foreach (var child in original.transform.children)
        {
            var part = Copy(child.gameObject, map).transform;
            part.parent = copy.transform;
            (part.localPosition, part.localRotation) = (child.localPosition, child.localRotation);
        }
        return copy;
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    public string tag;
    public Transform transform;
    public bool activeSelf { get; internal set; } = true;

    public GameObject()
    {
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);
    /// <summary>
    /// Objects with no receiving method are passed over silently. Unity's default SendMessage logs
    /// an error when there is no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value) => components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(methodName, value));
    public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeSelf);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    internal override bool Dead => destroyed || gameObject.destroyed;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    Transform parentTransform;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }
    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
    public Vector3 right => rotation * new Vector3(1, 0, 0);
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// One list serves all behaviours, so routines keep running after their object is destroyed or
    /// switched off, where Unity stops them.
    /// </summary>
    internal static List<Coroutine> routines = new();
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine(routine);
        if (coroutine.Step()) routines.Add(coroutine);
    }

    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
}

class Coroutine
{
    readonly Stack<IEnumerator> stack = new();
    internal float wakeTime;
    internal Coroutine(IEnumerator routine) => stack.Push(routine);

    // Runs to the next yield that waits; false once the routine has ended.
    internal bool Step()
    {
        while (stack.TryPeek(out var routine))
            if (!routine.MoveNext()) stack.Pop();
            else if (routine.Current is IEnumerator inner) stack.Push(inner);
            else
            {
                wakeTime = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
                return true;
            }
        return false;
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class HideInInspector : System.Attribute { }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public float magnitude => ((N.Vector3)this).Length();
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
    public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a, b);
    public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
    public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
    public static Vector3 operator -(Vector3 a) => -(N.Vector3)a;
    public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
    public static implicit operator N.Vector3(Vector3 v) => new(v.x, v.y, v.z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion value;
    internal Quaternion(N.Quaternion value) => this.value = value;
    public static Quaternion identity => new(N.Quaternion.Identity);
    public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.value));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.value * b.value);
    public static Vector3 operator *(Quaternion rotation, Vector3 point) => N.Vector3.Transform(point, rotation.value);
}

public struct Color
{
    N.Vector4 value;
    Color(N.Vector4 value) => this.value = value;
    public static Color white => new(N.Vector4.One);
    public static Color black => new(N.Vector4.UnitW);
    public static Color yellow => new(new(1, 0.92f, 0.016f, 1));
    public static Color Lerp(Color a, Color b, float t) => new(N.Vector4.Lerp(a.value, b.value, System.Math.Clamp(t, 0, 1)));
}

public static class Mathf
{
    public static int CeilToInt(float f) => (int)System.MathF.Ceiling(f);
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Debug
{
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
}

public static class Application
{
    public static bool quitRequested { get; internal set; }
    /// <summary>
    /// Only sets a flag; a Unity player closes.
    /// </summary>
    public static void Quit() => quitRequested = true;
}
