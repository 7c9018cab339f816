using TELSALIA;

namespace Portal
{
    /// <summary>
    /// Trigger volume around a portal; faces wait for the player to leave it before showing their
    /// preview again.
    /// </summary>
    public class AreaCollider : AbstractInteractibleCollider_G
    {
    }
}
