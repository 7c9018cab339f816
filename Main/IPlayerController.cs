using TELSALIA.Service;

namespace Main
{
    /// <summary>
    /// Service of the hub's character: its key inputs run only between StartInputs and StopInputs.
    /// </summary>
    public interface IPlayerController : IService_G
    {
        void StartInputs();
        void StopInputs();
    }
}
