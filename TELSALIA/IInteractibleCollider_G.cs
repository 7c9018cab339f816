namespace TELSALIA
{
    /// <summary>
    /// Marks a collider whose collision and trigger messages are forwarded to the event system.
    /// </summary>
    public interface IInteractibleCollider_G
    {
    }
}
