// Plays the engine's part: the title screen, then the race in frames of 1/50 s, printing what the player would see.
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// Each Engine.Frame call advances Time.time by this step, so 50 frames make one second.
const float dt = 0.02f;

new GameObject().AddComponent<launcher>();
// Held for one frame only, so the press is not still down during the race frames that follow.
Keyboard.current.anyKey.isPressed = true;
Engine.Frame(dt);
Keyboard.current.anyKey.isPressed = false;
Console.WriteLine("Title: key pressed, scenes loaded: " + string.Join(", ", SceneManager.loadedScenes));

Scene.Build();
Engine.Frame(dt);
var game = GameManager.Instance;
var tp = TpManager.Instance;
// FindWithTag skips inactive objects, so this finds the active ship made during the frame above,
// not the inactive template that Scene.Build tagged.
var ship = GameObject.FindWithTag("Player");
Console.WriteLine($"Race: ship spawned at {ship.transform.position}, camera follows it: {game.vcam.Follow == ship.transform}");
string seen = Show("");
// Stops when the game-over panel shows, or after 5000 frames (100 s) if it never does.
for (int i = 0; i < 5000 && !game.gameOverPanel.activeSelf; i++)
{
    ship.SendMessage("OnAccelerate", new InputValue(1f));
    Engine.Frame(dt);
    seen = Show(seen);
}

ship.SendMessage("OnAccelerate", new InputValue(0f));
ship.SendMessage("OnRestart", new InputValue(1f));
Console.WriteLine("Restart sent");
seen = Show("");
for (int i = 0; i < 200; i++)
{
    Engine.Frame(dt);
    seen = Show(seen);
}

Keyboard.current.escapeKey.isPressed = true;
Engine.Frame(dt);
Console.WriteLine("Escape pressed, quit asked: " + Application.quitRequested);

// A hidden element reads as off, whatever its text holds.
string Shown(GameObject panel, string text) => panel.activeSelf ? text : "off";

string Show(string before)
{
    string view = $"countdown {Shown(game.startTimerTxt.gameObject, game.startTimerTxt.text)} | lap text {Shown(game.lapTxt.gameObject, game.lapTxt.text)}"
        + $" | teleport panel {Shown(tp.TP_Black_Panel, "on")}, camera priority {tp.vcam.Priority} | game over {Shown(game.gameOverPanel, game.endTimerTxt.text)}";
    // The timer and the ship's position are kept out of the view string, so frames where only they
    // change print nothing.
    if (view != before)
    {
        var speed = ship.GetComponent<Rigidbody>().velocity.magnitude;
        Console.WriteLine($"{Time.time,6:F2}s {view} | timer {Shown(game.raceTimerTxt.gameObject, game.raceTimerTxt.text)} | ship {ship.transform.position} at {speed:F1} m/s");
    }
    return view;
}
