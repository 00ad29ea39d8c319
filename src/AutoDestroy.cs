/*
 * When run as a coroutine, WaitForDestroy waits DestroyTime seconds, then destroys its object.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    public float DestroyTime = 2.0f;

    public IEnumerator WaitForDestroy()
    {
        yield return new WaitForSeconds(DestroyTime);
        Destroy(gameObject);
    }
}
