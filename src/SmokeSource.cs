using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmokeSource : MonoBehaviour
{
    public Queue<Schemas.SmokeEventType> smokeEventQueue;
    public Schemas.SmokeEventType currentSmokeEvent;

    public float density;

    public Vector3 size;

    void Awake()
    {

    }

    /// <summary>
    /// Clamps density to 0 through 1 and reapplies size every frame so edits from outside take
    /// effect.
    /// </summary>
    void Update()
    {
        density = Mathf.Clamp01(density);
        transform.localScale = size;
    }
}
