using UnityEngine;

public class Teleport : MonoBehaviour
{
    public Transform destination;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        // Only Player-tagged colliders are sent to this trigger's destination.
        if (other.gameObject.CompareTag("Player")){
            TpManager.Instance.teleport(other.gameObject, destination);
        } //if
    }
}
