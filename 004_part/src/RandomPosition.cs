/*
 * Moves the object around its starting point on the XZ plane, using per-instance random
 * frequencies set in Awake.
 */
using UnityEngine;

internal sealed class RandomPosition : MonoBehaviour
{
    private Vector3 position;
    private float frequencyX, radiusX, frequencyZ, radiusZ;

    private void Awake()
    {
        frequencyX = Random.Range(0.5f, 2f);
        radiusX = Random.Range(1, 2);
        frequencyZ = Random.Range(0.5f, 2f);
        radiusZ = Random.Range(1, 2);
        position = transform.position;
    }

    private void Update()
    {
        // Differing X and Z frequencies give a Lissajous path; Y stays at the start height.
        transform.position = position + new Vector3(Mathf.Cos(Time.time * frequencyX) * radiusX, 0f,
                                                    Mathf.Sin(Time.time * frequencyZ) * radiusZ);
    }
}
