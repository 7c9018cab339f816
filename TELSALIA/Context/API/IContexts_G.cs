/*
 * Declares a service for contexts that are named by string ID and nested under a parent, and for
 * modes attached to contexts. It also offers queries for existence and for what is current.
 */
using TELSALIA.Service;

namespace TELSALIA.Context.API
{
    public interface IContexts_G : IService_G
    {
        /// <summary>
        /// CreateContext and DestroyContext default to the same parent ID.
        /// </summary>
        void CreateContext(string _ID, string _parentID = "CONTEXT_APPLICATION", System.Action _onDestroy = null);
        void DestroyContext(string _ID, string _parentID = "CONTEXT_APPLICATION");

        void AddModeToContext(string _contextID, string _modeID);

        void RemoveModeToContext(string _contextID, string _modeID);

        bool HasContext(string _ID);
        bool HasCurrentContext(string _ID);

        bool HasMode(string _ID);
        bool HasCurrentMode(string _ID);
        bool HasModeInContext(string _contextID, string _modeID);
    }
}
