/*
 * Sets the animator's Active flag while a collider carrying a CharacterFoot is inside this
 * trigger, and clears it when that collider leaves.
 */
using Main;
using TELSALIA;
using UnityEngine;

public class PlayerListener : AbstractInteractibleCollider_G
{
    [SerializeField]
    private Animator m_animator;

    protected override void OnTriggerEnter(Collider _collider)
    {
        // The base handling runs for every collider, before the foot filter below.
        base.OnTriggerEnter(_collider);

        if (!_collider.GetComponent<CharacterFoot>())
             return;

        m_animator.SetBool("Active", true);
    }

    protected override void OnTriggerExit(Collider _collider)
    {
        base.OnTriggerExit(_collider);

        if (!_collider.GetComponent<CharacterFoot>())
            return;

        m_animator.SetBool("Active", false);
    }
}
