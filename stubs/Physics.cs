// Stand-in for the Unity engine: plain physics (box colliders, no collisions, no torque from off-centre forces) and the frame loop.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine;

public enum ForceMode { Acceleration, VelocityChange }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity, centerOfMass;
    Vector3 acceleration;

    public void AddForce(Vector3 force, ForceMode mode)
    {
        if (mode == ForceMode.VelocityChange) velocity += force;
        else acceleration += force;
    }
    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);
    /// <summary>
    /// The mode is ignored and the torque is added whole to the angular velocity. In Unity,
    /// Acceleration mode adds only torque times the fixed timestep.
    /// </summary>
    public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;

    internal void Step(float dt)
    {
        velocity += (Physics.gravity + acceleration) * dt;
        acceleration = Vector3.zero;
        transform.position += velocity * dt;
        var turn = angularVelocity * dt;
        if (turn.magnitude > 0) transform.rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(turn.normalized, turn.magnitude)) * transform.rotation;
    }
}

// An axis-aligned box around its object.
public class Collider : Component
{
    public Vector3 size = new(1, 1, 1);
    public bool isTrigger;

    internal bool Overlaps(Vector3 point, Vector3 otherSize)
    {
        var gap = N.Vector3.Abs(point - transform.position) - (N.Vector3)(size + otherSize) / 2;
        return gap.X < 0 && gap.Y < 0 && gap.Z < 0;
    }

    internal float Distance(Vector3 origin, Vector3 direction)
    {
        N.Vector3 centre = transform.position - origin, half = size * 0.5f, from = (centre - half) / direction, to = (centre + half) / direction;
        N.Vector3 near = N.Vector3.Min(from, to), far = N.Vector3.Max(from, to);
        float enter = System.MathF.Max(System.MathF.Max(near.X, near.Y), near.Z);
        return enter <= System.MathF.Min(System.MathF.Min(far.X, far.Y), far.Z) ? enter : float.PositiveInfinity;
    }
}

public struct RaycastHit
{
    public Collider collider;
    public float distance;
}

public static class Physics
{
    public static Vector3 gravity;
    static List<(Collider, Collider)> touching = new();
    static Physics() => Reset();

    internal static List<T> Active<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToList();

    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        direction = direction.normalized;
        // Triggers are skipped here, while Unity's raycasts hit triggers by default. Skipping
        // colliders that hold the origin matches Unity.
        foreach (var c in Active<Collider>().Where(c => !c.isTrigger && !c.Overlaps(origin, Vector3.zero)))
        {
            float distance = c.Distance(origin, direction);
            if (distance <= maxDistance && (hit.collider == null || distance < hit.distance)) hit = new RaycastHit { collider = c, distance = distance };
        }
        return hit.collider != null;
    }

    internal static void Step(float dt)
    {
        Active<Rigidbody>().ForEach(body => body.Step(dt));
        var colliders = Active<Collider>();
        var now = (from trigger in colliders where trigger.isTrigger from other in colliders
                   where other.GetComponent<Rigidbody>() != null && trigger.Overlaps(other.transform.position, other.size) select (trigger, other)).ToList();
        // Only the trigger's object gets OnTriggerEnter here. Unity also sends it to the other
        // collider's object, and it sends OnTriggerStay and OnTriggerExit, which never come here.
        foreach (var (trigger, other) in now.Except(touching)) trigger.gameObject.SendMessage("OnTriggerEnter", other);
        touching = now;
    }

    internal static void Reset()
    {
        gravity = new(0, -9.81f, 0);
        touching.Clear();
    }
}

// The engine's part, run by the host: frames in Unity's order, and a fresh run.
public static class Engine
{
    public static void Frame(float dt)
    {
        var routines = MonoBehaviour.routines.ToList();
        var behaviours = Physics.Active<MonoBehaviour>();
        var fresh = behaviours.Where(b => !b.started).ToList();
        Time.deltaTime = dt;
        fresh.ForEach(b => b.Send("Awake"));
        fresh.ForEach(b => { b.started = true; b.Send("Start"); });
        behaviours.ForEach(b => b.Send("FixedUpdate"));
        Physics.Step(dt);
        Time.time += dt;
        behaviours.ForEach(b => b.Send("Update"));
        foreach (var routine in routines)
            if (Time.time >= routine.wakeTime && !routine.Step()) MonoBehaviour.routines.Remove(routine);
    }

    public static void Reset()
    {
        GameObject.all.ForEach(g => g.destroyed = true);
        GameObject.all.Clear();
        MonoBehaviour.routines.Clear();
        Physics.Reset();
        Time.time = 0;
        Application.quitRequested = false;
        SceneManager.loadedScenes.Clear();
        Keyboard.current = new Keyboard();
        Gamepad.current = null;
    }
}
