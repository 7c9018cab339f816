using UnityEngine;

internal sealed class RandomPosition : MonoBehaviour
{
    private Vector3 position;

    private float randomX;
    private float randomX2;

    private float randomZ;
    private float randomZ2;

    #region MONO BEHAVIOUR

    private void Awake()
    {
        // X and Z get separate frequencies and radii, which gives a drifting ellipse path rather
        // than a circle.
        randomX = Random.Range(0.5f, 2f);
        randomX2 = Random.Range(1f, 2f);
        randomZ = Random.Range(0.5f, 2f);
        randomZ2 = Random.Range(1f, 2f);
        position = transform.position;
    }

    /// <summary>
    /// Offsets from the Awake position, so moving the object elsewhere is overwritten every frame.
    /// </summary>
    private void Update()
    {
        // Position in circle
        transform.position = position + new Vector3(Mathf.Cos(Time.time * randomX) * randomX2, 0, Mathf.Sin(Time.time * randomZ) * randomZ2);
    }

    #endregion.
}
