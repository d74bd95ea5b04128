/*
 * Runs one race: on start it spawns the player ship at the starting point, points the Cinemachine
 * camera at it, and a coroutine counts down three seconds before enabling inputs and stamping the
 * start time. Trigger lines report each crossing to NextLap, which turns their values into a lap
 * count and calls endRace once that count passes 2. ShipMovementController reads inputsEnabled to
 * gate steering and throttle, and startRace can run again at any time to reset the ship and
 * counters. One instance persists across scene loads and extras destroy themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    //static singleton
    private static GameManager instance;
    /// <summary>
    /// startTime is stamped when the countdown ends; Update and endRace both measure elapsed time
    /// from it.
    /// </summary>
    private float startTime, endTime;
    private float launchTimer;
    /// <summary>
    /// Value of the last start-line trigger touched, or 0 right after a lap change; it starts at 1
    /// so that entering a line with another value counts upward.
    /// </summary>
    private int lastStartLineValue = 1;
    /// <summary>
    /// Reset to -1 at each start, so the first counted crossing only brings it to 0.
    /// </summary>
    private int lap;

    //prefabs references
    public GameObject playerPrefab;
    public Transform startingPoint;
    public CinemachineVirtualCamera vcam;

    //player references
    [HideInInspector] public bool inputsEnabled;

    #region UI Elements
    public TextMeshProUGUI startTimerTxt;
    public TextMeshProUGUI raceTimerTxt;
    public TextMeshProUGUI lapTxt;
    public GameObject gameOverPanel;
    public TextMeshProUGUI endTimerTxt;
    #endregion

    private GameObject player;
    //singleton access
    public static GameManager Instance {
        get {
            if(instance == null){
                // Throws instead of returning null, so a scene without the manager fails at the
                // first access.
                throw new System.InvalidOperationException( "The singleton instance of GameManager must be initialized by the Unity Engine (i.e. the GameManager prefab must be on every scene)");
            }
            return instance;
        } //get
    }//Instance

    #region Unity Methods
     void Start()
    {
        inputsEnabled = false;
        // Spawned with identity rotation; startRace, called below, copies the starting point's
        // rotation.
        player = Instantiate(playerPrefab, startingPoint.position, Quaternion.identity);

        vcam.Follow = player.transform;
        vcam.LookAt = player.transform;

        
        startRace();
    }//start

    void Update()
    {
        // Runs every frame, even while the text is hidden during the countdown; e.g. 75.5 s
        // elapsed shows as 01:15:500.
        System.TimeSpan time = System.TimeSpan.FromSeconds(Time.time - startTime);
        
        raceTimerTxt.text = time.ToString(@"mm':'ss':'fff");
    }

    void FixedUpdate()
    {
        // Escape quits from any state of the race.
        if (Keyboard.current.escapeKey.isPressed) Application.Quit();
    }

    #endregion

    #region Game Logic
    public void startRace()
    {
        startTimerTxt.gameObject.SetActive(false);
        raceTimerTxt.gameObject.SetActive(false);
        lapTxt.gameObject.SetActive(false);

        lap = -1;
        lastStartLineValue = 1;
        inputsEnabled = false;

        player.transform.position = startingPoint.position;
        player.transform.rotation = startingPoint.rotation;
        // Clears momentum and spin left over from a previous run before the countdown.
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

        StartCoroutine(startRaceCR());
    }//startRace
    IEnumerator startRaceCR()
    {
        gameOverPanel.SetActive(false);

        float countdownDuration = 3f;
        float t = 0;
        launchTimer = countdownDuration;
        
        startTimerTxt.gameObject.SetActive(true);
        startTimerTxt.text = "";

        // t and launchTimer move in lockstep, so CeilToInt shows 3, 2, 1 (e.g. 2.4 left shows "3")
        // and "GO" appears on the frame the loop ends.
        while(t < countdownDuration){
            //update text
            t += Time.deltaTime;
            launchTimer -= Time.deltaTime;

            if (launchTimer > 0) {startTimerTxt.text = Mathf.CeilToInt(launchTimer).ToString(); }
            else {startTimerTxt.text = "GO";}
            //wait next frame
            yield return null;
        }//while

        // The clock starts and controls unlock at the same moment "GO" is reached.
        startTime = Time.time;
        inputsEnabled = true;
        
        
        
        // "GO" stays up for one second before the race timer replaces it.
        yield return new WaitForSeconds(1f);
        startTimerTxt.gameObject.SetActive(false);
        raceTimerTxt.gameObject.SetActive(true);

        yield return null;
    }//startRaceCR

    public void NextLap(int value)
    {
        // Touching the same line again is ignored. From 1, another line adds a lap; from 2,
        // another line removes one; both reset to 0, and from 0 the next line only records its
        // value. E.g. lines valued 1 and 2: start at 1, touch 2 gives lap 0 and state 0, touch 1
        // sets state 1, touch 2 gives lap 1.
        if (lastStartLineValue == value) { return; }
        //si je passe par arrière;
        else if(lastStartLineValue == 1)
        {
            lap ++;
            lastStartLineValue = 0;
        }
         //si je passe par avant
        else if(lastStartLineValue == 2)
        {
            lap --;
            lastStartLineValue = 0;
        }
        else { lastStartLineValue = value; }

        //update text
        lapTxt.gameObject.SetActive(true);
        lapTxt.SetText("Lap " + lap + "/2");

        // Lap reaching 3 ends the race, one past the "/2" shown in the text.
        if (lap > 2) { endRace();}
    }

    public void endRace()
    {
        endTime = Time.time;
        // Disabling inputs makes the ship's next input callbacks zero steering and throttle.
        inputsEnabled = false;

        System.TimeSpan time = System.TimeSpan.FromSeconds(endTime - startTime);
        
        endTimerTxt.text = time.ToString(@"mm':'ss':'fff");
        gameOverPanel.SetActive(true);
    }
    #endregion

    #region Singleton
    private void Awake() {
        // The first manager survives scene loads; any later copy destroys its own object.
        if(instance == null){//init manager
            DontDestroyOnLoad(gameObject);
            instance = this;
            
        }//if
        else if(instance != this){//dest extra managers
            Destroy(gameObject);
        }//else if
    }//Awake
    #endregion
}//GameManager
