/*
 * Jitters the object around its start position, offsetting each axis by Perlin noise scaled by
 * force; speed sets how fast the noise advances.
 */
using UnityEngine;

public class LightFlickering : MonoBehaviour
{
    private float startTime;
    private Transform transform;
    private Vector3 startPosition;

    public float force = 1;
    public float speed = 1;

    // Use this for initialization
    void Awake()
    {
        transform = GetComponent<Transform>();
        startPosition = transform.position;

        // Integer arguments pick a whole offset from 0 to 999, so instances sample different
        // noise.
        startTime = Random.Range(0, 1000);
    }

    // Update is called once per frame
    void Update()
    {
        float time = startTime + Time.time * speed;

        // Apply perlin noise
        transform.position = startPosition + (Vector3.up * Mathf.PerlinNoise(time, 0) + Vector3.right * Mathf.PerlinNoise(time, time) + Vector3.forward * Mathf.PerlinNoise(0, time)) * force; 
    }
}
