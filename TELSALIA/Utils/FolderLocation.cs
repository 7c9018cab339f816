/*
 * Lists folder locations, namely project data, persistent data, Resources and StreamingAssets,
 * with NONE at 0.
 */
namespace TELSALIA.Utils
{
    public enum FolderLocation
    {
        NONE,
        PROJECT_DATA,
        PERSISTENT_DATA,
        RESOURCES,
        STREAMING_ASSETS
    }
}
