using TELSALIA;

namespace Main
{
    /// <summary>
    /// Names and scenes of the projects the hub opens.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The name shown to the player, as in "Loading X project".
        /// </summary>
        public static string GetDisplayName(Project _project) => _project switch
        {
            Project.CONVEX_HULL => "Convex Hull",
            Project.K_MEANS => "K-Means",
            Project.KNEE => "Knee",
            Project.MAIN => "Torvotor World",
            Project.PORTALS => "Portals",
            _ => _project.ToString(),
        };

        /// <summary>
        /// The scene that holds a project.
        /// </summary>
        public static string GetScene(Project _project) => _project switch
        {
            Project.CONVEX_HULL => "Scene_convexHull",
            Project.K_MEANS => "Scene_kmeans",
            Project.KNEE => "Scene_knee",
            Project.MAIN => "Scene_main",
            Project.PORTALS => "Scene_portals",
            _ => throw new System.ArgumentException($"No scene for project {_project}"),
        };
    }
}
