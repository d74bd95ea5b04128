/*
 * Passes the player entering this trigger to NextLap with this line's value, which decides the lap
 * direction.
 */
using UnityEngine;

public class StartLine : MonoBehaviour
{   public int value;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player")){
            GameManager.Instance.NextLap(value);
        } //if
    }//onTriggerEnter
}//StartLine
