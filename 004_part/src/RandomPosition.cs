using UnityEngine;

internal sealed class RandomPosition : MonoBehaviour
{
    private Vector3 position;
    private float randomX, randomX2, randomZ, randomZ2;

    private void Awake()
    {
        randomX = Random.Range(0.5f, 2f);
        // The integer overload excludes its maximum, so both amplitudes are always 1.
        randomX2 = Random.Range(1, 2);
        randomZ = Random.Range(0.5f, 2f);
        randomZ2 = Random.Range(1, 2);
        // Offsets are added to this cached start, so the path never drifts.
        position = transform.position;
    }

    private void Update()
    {
        transform.position = position + new Vector3(Mathf.Cos(Time.time * randomX) * randomX2, 0f,
                                                    Mathf.Sin(Time.time * randomZ) * randomZ2);
    }
}
