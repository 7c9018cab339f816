/*
 * Spins the object about the world up axis by m_speed degrees per second, from a coroutine that
 * Awake starts and that never ends.
 */
using System.Collections;
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    [SerializeField, Range(0f, 10f)] private float m_speed = 1f;

    #region MONO BEHAVIOUR

    private void Awake() => StartCoroutine(UpdateAsync());

    private IEnumerator UpdateAsync()
    {
        while (true)
        {
            transform.rotation = Quaternion.AngleAxis(Time.deltaTime * m_speed, Vector3.up) * transform.rotation;
            yield return null;
        }
    }

    #endregion
}
