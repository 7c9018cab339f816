/*
 * Service interface through which the portal code reaches the current PlayerController.
 */
using TELSALIA.Service;

namespace Portal
{
    public interface IPlayerController : IService_G
    {
        PlayerController Instance { get; }
    }
}
