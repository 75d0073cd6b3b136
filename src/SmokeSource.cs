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

    /// <summary>
    /// A person the smoke reaches is in smoke (Person.insideSmoke) while it has any density, and
    /// no longer once out of it.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        Person person = other.GetComponent<Person>();
        if (person)
            person.insideSmoke = density > 0f;
    }

    void OnTriggerExit(Collider other)
    {
        Person person = other.GetComponent<Person>();
        if (person)
            person.insideSmoke = false;
    }
}
