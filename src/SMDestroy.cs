/*
 * Destroys its game object Timelife seconds after it starts.
 */
using UnityEngine;

public class SMDestroy : MonoBehaviour
{

    public float Timelife = 5.0f;

    void Start()
    {
        Destroy(gameObject, Timelife);
    }
}
