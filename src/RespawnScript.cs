/*
 * Respawns any object tagged Player that enters this trigger, through its CarsProperty.
 */
using UnityEngine;

public class RespawnScript : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
           other.gameObject.GetComponent<CarsProperty>().Spawn();
        }

    }
}
