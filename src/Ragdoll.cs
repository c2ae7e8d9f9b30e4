/*
 * Removes the spawned ragdoll object twenty seconds after it appears in the scene.
 */
using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 20);
    }
    void Update()
    {
        
    }
}
