/*
 * Acts as a title screen: each physics step quits on Escape and, on a key or gamepad face button,
 * loads the Main scene and four level scenes on top of it.
 */
using UnityEngine;
using UnityEngine.InputSystem; // required to use keyboard and mouse
using UnityEngine.SceneManagement;

public class launcher : MonoBehaviour
{
    void FixedUpdate()
    {
        // access the joypad
        var gamepad = Gamepad.current;

        // Escape to Quit
        if (Keyboard.current.escapeKey.isPressed) Application.Quit();

        // && binds tighter than ||, so the null check guards only the gamepad buttons; holding any
        // keyboard key alone is enough.
        if (Keyboard.current.anyKey.isPressed || gamepad != null && (gamepad.buttonSouth.wasPressedThisFrame || gamepad.buttonEast.wasPressedThisFrame || gamepad.buttonNorth.wasPressedThisFrame || gamepad.buttonWest.wasPressedThisFrame))
        {	
            // Single mode replaces all loaded scenes with Main, then the other four are added to
            // it.
            SceneManager.LoadScene("Main");
            SceneManager.LoadScene("start", LoadSceneMode.Additive);
            SceneManager.LoadScene("Ice1", LoadSceneMode.Additive);
            SceneManager.LoadScene("Sand2", LoadSceneMode.Additive);
            SceneManager.LoadScene("Sand3", LoadSceneMode.Additive);
        }
    }//FixedUpdate
}
