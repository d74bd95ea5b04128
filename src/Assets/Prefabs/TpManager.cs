/*
 * Plays a teleport sequence: a trigger calls teleport, whose coroutine raises this manager's
 * virtual camera priority, shows a VFX object and a black panel, fades the panel's image from
 * white to black, waits, moves the player to the destination moving forward at 10 units per
 * second, fades back and hides everything. One instance persists across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.UI ;

public class TpManager : MonoBehaviour
{
    //static singleton
    private static TpManager instance;

    //start
    public GameObject TP_Black_Panel;
    public GameObject VfxGraph;
    public CinemachineVirtualCamera vcam;

    //singleton access
    public static TpManager Instance {
        get {
            if(instance == null){
                throw new System.InvalidOperationException( "The singleton instance of TpManager must be initialized by the Unity Engine (i.e. the TpManager prefab must be on every scene)");
            }
            return instance;
        } //get
    }//Instance
    
    // Start is called before the first frame update
    void Start()
    {
        // Starts hidden, with the camera at low priority.
        leaveTp();
    }//Start

    public void teleport(GameObject player, Transform destination)
    {
        StartCoroutine(startTeleportation(player, destination));
        
    }//teleport

    IEnumerator startTeleportation(GameObject player, Transform destination)
    {
        //panel on
        enterTp();
        Image panelImg = TP_Black_Panel.GetComponentInChildren<Image>();
        // Yielding the nested coroutine waits until the fade completes.
        yield return changePanelColor(panelImg, Color.white, Color.black, 0.5f);

        //wait - teleport
        yield return new WaitForSeconds(2f);
        // The 2-second wait above hides the jump behind the black panel.
        player.transform.position = destination.position;
        player.transform.rotation = destination.rotation;
        // Velocity is set after the rotation so it follows the destination's forward direction.
        player.GetComponent<Rigidbody>().velocity = player.transform.forward * 10f;

        //panel off
        yield return changePanelColor(panelImg, Color.black, Color.white, 0.25f);

        leaveTp();

        yield return null;
    }//startTeleportation

    void enterTp()
    {
        // 11 during teleport and 9 in leaveTp, so this camera takes over from any at priority 10.
        vcam.Priority = 11;
        VfxGraph.SetActive(true);
        TP_Black_Panel.SetActive(true);
    }

    void leaveTp()
    {
        vcam.Priority = 9;

        TP_Black_Panel.SetActive(false);
        VfxGraph.SetActive(false);
    }

    #region UI Coroutines
    IEnumerator changePanelColor(Image panelImg, Color startColor, Color endColor, float duration)
    {
        float t = 0;

        while (t < duration)
        {
            t += Time.deltaTime;
            // On the last frame t/duration can exceed 1; Color.Lerp clamps it, so the fade ends
            // exactly at endColor.
            panelImg.color = Color.Lerp(startColor, endColor, t/duration);
            yield return null;
        }//while t < duration
    }//ChangePanelColor
    #endregion

    #region Singleton
    /// <summary>
    /// The first manager survives scene loads; any later copy destroys its own object.
    /// </summary>
    private void Awake() {
        if(instance == null){//init manager
            DontDestroyOnLoad(gameObject);
            instance = this;
            
        }//if
        else if(instance != this){//dest extra managers
            Destroy(gameObject);
        }//else if
    }//Awake
    #endregion
}//TpManager
