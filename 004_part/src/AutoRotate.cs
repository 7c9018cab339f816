/*
 * Spins the object about world up at m_speed degrees per second from a per-frame coroutine.
 */
using System.Collections;
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    [SerializeField] [Range(0, 10)] private float m_speed = 1f;

    private void Awake()
    {
        StartCoroutine(UpdateAsync());
    }

    private IEnumerator UpdateAsync()
    {
        while (true)
        {
            // Left-multiplying applies the turn in world space, not local.
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * m_speed, Vector3.up) * transform.rotation;
            yield return null;
        }
    }
}
