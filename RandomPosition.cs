/*
 * Sways the object in the XZ plane around its start position, using per-axis frequencies and radii
 * picked at random once in Awake.
 */
using UnityEngine;

internal sealed class RandomPosition : MonoBehaviour
{
    private Vector3 position;

    private float frequencyX;
    private float radiusX;

    private float frequencyZ;
    private float radiusZ;

    #region MONO BEHAVIOUR

    private void Awake()
    {
        frequencyX = Random.Range(0.5f, 2f);
        radiusX = Random.Range(1f, 2f);
        frequencyZ = Random.Range(0.5f, 2f);
        radiusZ = Random.Range(1f, 2f);
        // Centre of the motion; each axis offset stays within its radius, at most 2 units.
        position = transform.position;
    }

    private void Update()
    {
        // Position in circle
        transform.position = position + new Vector3(Mathf.Cos(Time.time * frequencyX) * radiusX, 0, Mathf.Sin(Time.time * frequencyZ) * radiusZ);
    }

    #endregion
}
