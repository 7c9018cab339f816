/*
 * Event payloads for the project lifecycle, each carrying the Project it concerns and passing null
 * to EventInfo_G. Listeners such as Project_G compare that Project with their own to ignore events
 * meant for other projects.
 */
using TELSALIA.Events;
using UnityEngine;

namespace TELSALIA
{
    public abstract class AbstractProject_Evt : EventInfo_G
    {
        public Project Project { get; }

        protected AbstractProject_Evt(Project _project) : base(null)
        {
            Project = _project;
        }
    }

    public class LoadProject_Evt : AbstractProject_Evt
    {
        public LoadProject_Evt(Project _project) : base(_project)
        {

        }
    }

    public class UnloadProject_Evt : AbstractProject_Evt
    {
        public UnloadProject_Evt(Project _project) : base(_project)
        {

        }
    }

    public class StartProject_Evt : AbstractProject_Evt
    {
        public StartProject_Evt(Project _project) : base(_project)
        {

        }
    }

    public class StopProject_Evt : AbstractProject_Evt
    {
        public StopProject_Evt(Project _project) : base(_project)
        {

        }
    }

    public class ProjectVisited_Evt : AbstractProject_Evt
    {
        public ProjectVisited_Evt(Project _project) : base(_project)
        {

        }
    }
}
