// Plays the engine's part: builds in code what the race scenes and the ship prefab hold.
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static GameObject ground;
    public static Teleport portal;

    public static void Build()
    {
        // Spans z from -100 to 700 with its top face at y 0, so the portal at z 300 and the
        // destination at z -20 both lie over it.
        ground = Box(new Vector3(0, -0.5f, 300), new Vector3(20, 1, 800), false);

        var ship = Box(Vector3.zero, new Vector3(2, 1, 4), false);
        ship.tag = "Player";
        // The tagged ship stays inactive as a template: FindWithTag and the physics step skip it,
        // and Instantiate switches its copies on.
        ship.SetActive(false);
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<ShipMovementController>().torque = 2;
        var suspension = ship.AddComponent<SuspensionController>();
        suspension.suspensionPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            var point = suspension.suspensionPoints[i] = new GameObject().transform;
            point.parent = ship.transform;
            // i % 2 picks x -0.8 or 0.8 and i / 2 picks z -1.8 or 1.8, so points 0 to 3 sit at the
            // four corners of the 2 by 4 hull.
            point.localPosition = new Vector3(i % 2 * 1.6f - 0.8f, 0, i / 2 * 3.6f - 1.8f);
        }

        var game = new GameObject().AddComponent<GameManager>();
        game.playerPrefab = ship;
        game.startingPoint = Point(new Vector3(0, 3, 0));
        game.vcam = new GameObject().AddComponent<CinemachineVirtualCamera>();
        game.startTimerTxt = Text();
        game.raceTimerTxt = Text();
        game.lapTxt = Text();
        game.gameOverPanel = new GameObject();
        game.endTimerTxt = Text();
        game.endTimerTxt.transform.parent = game.gameOverPanel.transform;
        for (int value = 1; value <= 2; value++)
        {
            Box(new Vector3(0, 3, 6 + 4 * value), new Vector3(20, 10, 2), true).AddComponent<StartLine>().value = value;
        }

        var tp = new GameObject().AddComponent<TpManager>();
        tp.TP_Black_Panel = new GameObject();
        tp.TP_Black_Panel.AddComponent<Image>();
        tp.VfxGraph = new GameObject();
        tp.vcam = new GameObject().AddComponent<CinemachineVirtualCamera>();
        portal = Box(new Vector3(0, 3, 300), new Vector3(20, 10, 4), true).AddComponent<Teleport>();
        portal.destination = Point(new Vector3(0, 3, -20));
    }

    static GameObject Box(Vector3 position, Vector3 size, bool isTrigger)
    {
        var box = new GameObject();
        box.transform.position = position;
        var collider = box.AddComponent<Collider>();
        collider.size = size;
        // Raycast can hit only non-trigger boxes. Triggers are skipped by it and instead send
        // OnTriggerEnter to their own object when a body enters.
        collider.isTrigger = isTrigger;
        return box;
    }

    static Transform Point(Vector3 position)
    {
        var point = new GameObject().transform;
        point.position = position;
        return point;
    }

    static TextMeshProUGUI Text() => new GameObject().AddComponent<TextMeshProUGUI>();
}
