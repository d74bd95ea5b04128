/*
 * Drives the game end to end through the engine loop in 0.02 s frames, checking the title screen's
 * scene loading and quit, the countdown, lap counting, restart, ship handling, hovering and the
 * portal. Each test starts from Engine.Reset, since objects, time and input are static and would
 * carry over between tests. StartRace stops after the first frame, when the spawned ship exists;
 * Go continues until the countdown enables inputs. Inputs reach the ship as messages, and Cross
 * places it at given z values one frame each, so trigger entries happen in a chosen order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    const float Dt = 0.02f;
    GameObject ship;
    Rigidbody Body => ship.GetComponent<Rigidbody>();
    static GameManager Game => GameManager.Instance;

    /// <summary>
    /// Takes roughly seconds / 0.02 frames, about 50 for Run(1); the float sum can add one frame.
    /// </summary>
    void Run(float seconds) { for (float t = 0; t < seconds; t += Dt) Engine.Frame(Dt); }
    void Send(string message, float value) => ship.SendMessage(message, new InputValue(value));

    void StartRace()
    {
        Engine.Reset();
        Scene.Build();
        Engine.Frame(Dt);
        ship = GameObject.FindWithTag("Player");
    }

    void Go()
    {
        StartRace();
        for (int i = 0; i < 200 && !Game.inputsEnabled; i++) Engine.Frame(Dt);
    }

    void Cross(params float[] z)
    {
        foreach (var position in z)
        {
            ship.transform.position = new Vector3(0, 3, position);
            Engine.Frame(Dt);
        }
    }

    [Fact]
    public void TitleLoadsTheRaceScenesWithAKeyOrPadButtonAndQuitsOnEscape()
    {
        Engine.Reset();
        new GameObject().AddComponent<launcher>();
        Gamepad.current = new Gamepad();
        Gamepad.current.buttonWest.wasPressedThisFrame = true;
        Engine.Frame(Dt);
        Assert.Equal("Sand3", SceneManager.loadedScenes[4]);
        Gamepad.current = null;
        Keyboard.current.anyKey.isPressed = true;
        Engine.Frame(Dt);
        // Five names, not ten, after a second press, since LoadScene in Single mode clears the
        // list.
        Assert.Equal(new[] { "Main", "start", "Ice1", "Sand2", "Sand3" }, SceneManager.loadedScenes);
        Keyboard.current.escapeKey.isPressed = true;
        Engine.Frame(Dt);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void RaceSpawnsTheShipAndCountsDownBeforeTakingInputs()
    {
        StartRace();
        // Allows for physics stepping after the spawn. One 0.02 s step under gravity moves the
        // ship about 9.81 × 0.02 × 0.02 ≈ 0.004 m.
        Assert.InRange((ship.transform.position - Game.startingPoint.position).magnitude, 0, 0.01f);
        Assert.Same(ship.transform, Game.vcam.Follow);
        var shown = new List<string>();
        for (int i = 0; i < 200 && !Game.inputsEnabled; i++)
        {
            if (!shown.Contains(Game.startTimerTxt.text)) shown.Add(Game.startTimerTxt.text);
            Send("OnAccelerate", 1);
            Engine.Frame(Dt);
        }
        Assert.Equal(new[] { "3", "2", "1", "GO" }, shown);
        // Accelerate sent during the countdown left the ship unmoved along z.
        Assert.Equal(0f, Body.velocity.z);
        Send("OnAccelerate", 1);
        Run(1.1f);
        Assert.True(Body.velocity.z > 10);
        Assert.False(Game.startTimerTxt.gameObject.activeSelf);
        Assert.True(Game.raceTimerTxt.gameObject.activeSelf);
    }

    [Fact]
    public void ForwardCrossingsOfTheStartLineCountLapsUntilTheRaceEnds()
    {
        Go();
        Cross(10, 14, 20);
        Assert.Equal("Lap 0/2", Game.lapTxt.text);
        Cross(14, 10, 0, 10, 14, 20);
        Assert.Equal("Lap 0/2", Game.lapTxt.text);
        Cross(10, 14, 20, 10, 14, 20);
        Assert.Equal("Lap 2/2", Game.lapTxt.text);
        Assert.False(Game.gameOverPanel.activeSelf);
        // A third forward passage after reaching 2/2 ends the race and disables input.
        Cross(10, 14, 20);
        Assert.True(Game.gameOverPanel.activeSelf);
        Assert.Matches(@"^00:00:\d{3}$", Game.endTimerTxt.text);
        Assert.False(Game.inputsEnabled);
    }

    [Fact]
    public void RestartPutsTheShipBackStoppedAndCountsDownAgain()
    {
        Go();
        Send("OnAccelerate", 1);
        Run(1.5f);
        Cross(14);
        Send("OnRestart", 1);
        // SendMessage runs the handler at once, so the reset is visible without a frame.
        Assert.Equal(Game.startingPoint.position, ship.transform.position);
        Assert.Equal(Vector3.zero, Body.velocity);
        Assert.False(Game.inputsEnabled);
        Assert.True(Game.startTimerTxt.gameObject.activeSelf);
        Assert.Equal("3", Game.startTimerTxt.text);
        Send("OnAccelerate", 0);
        // With inputs off after the restart, crossing both lines adds no lap, and the ship gains
        // no forward speed.
        Cross(10, 14);
        Run(1);
        Assert.Equal(0f, Body.velocity.z);
        Assert.Equal("Lap 0/2", Game.lapTxt.text);
    }

    [Fact]
    public void EscapeDuringTheRaceQuits()
    {
        StartRace();
        Keyboard.current.escapeKey.isPressed = true;
        Engine.Frame(Dt);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ShipAcceleratesToItsSpeedCapBrakesDampsSlidesAndSteers()
    {
        Go();
        Send("OnAccelerate", 1);
        Run(1);
        Assert.InRange(Body.velocity.z, 15, 25);
        Body.velocity = new Vector3(0, 0, 150);
        Engine.Frame(Dt);
        // One frame takes 150 m/s down to about 100, the cap.
        Assert.InRange(Body.velocity.z, 100, 101);
        Send("OnBrake", 1);
        Run(1);
        Assert.InRange(Body.velocity.z, 75, 85);
        Send("OnBrake", 0);
        Body.velocity = new Vector3(10, 0, 0);
        Run(1);
        // A sideways speed of 10 m/s is damped below 5 within a second without input.
        Assert.InRange(Body.velocity.x, 0, 5);
        Send("OnSteer", 1);
        Run(0.5f);
        Assert.True(ship.transform.forward.x > 0.1f);
    }

    [Fact]
    public void ShipHoversAboveTheGroundAndFallsWithoutIt()
    {
        StartRace();
        ship.transform.position = new Vector3(0, 4.5f, 0);
        Run(6);
        Assert.InRange(ship.transform.position.y, 1, ship.GetComponent<SuspensionController>().suspensionDist);
        Assert.InRange(Body.velocity.y, -0.5f, 0.5f);
        Scene.ground.SetActive(false);
        Run(1);
        Assert.True(Body.velocity.y < -5);
    }

    [Fact]
    public void PortalFadesOutMovesTheShipToItsDestinationAndFadesBack()
    {
        StartRace();
        var tp = TpManager.Instance;
        ship.transform.position = Scene.portal.transform.position;
        Engine.Frame(Dt);
        Assert.True(tp.TP_Black_Panel.activeSelf);
        Assert.Equal(11, tp.vcam.Priority);
        // Loops until the ship leaves positive z, which happens when it is moved to the
        // destination at z -20.
        for (int i = 0; i < 200 && ship.transform.position.z > 0; i++) Engine.Frame(Dt);
        Assert.Equal(Scene.portal.destination.position, ship.transform.position);
        Assert.Equal(ship.transform.forward * 10, Body.velocity);
        Run(0.3f);
        Assert.False(tp.TP_Black_Panel.activeSelf);
        // Priority 11 while faded and 9 afterwards.
        Assert.Equal(9, tp.vcam.Priority);
        Assert.False(tp.VfxGraph.activeSelf);
    }
}
