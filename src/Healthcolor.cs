/*
 * Tints a material and light each frame, mapping shared health 0–100 onto the gradient's 0–1.
 */
using UnityEngine;

public class Healthcolor : MonoBehaviour
{
    public Gradient gradient;
    public Material mat;
    public Light lighta;
    void Update()
    {
        mat.color = gradient.Evaluate(GameManager.health / 100);
        lighta.color = gradient.Evaluate(GameManager.health / 100);
    }
}
