/*
 * Eases the object toward the target plus offset each physics step; smoothSpeed 5 at a 0.02 s step
 * closes 10% of the remaining gap.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;
    public float smoothSpeed;
    void FixedUpdate()
    {
        if(target != null)
        {
            Vector3 smoothedPos = Vector3.Lerp(transform.position, target.position + offset, smoothSpeed * Time.deltaTime);
            transform.position = smoothedPos;
        }
    }
}
