/*
 * Payload classes for events raised in the Main scene: a beacon collider entered or left, a
 * project description to show or hide, and a change of terrain colour style. Each one sets its
 * get-only properties once in its constructor, so listeners can read them but not change them.
 */
using TELSALIA;
using TELSALIA.Events;

namespace Main
{
    #region Events

    // Beacon Event

    public class BeaconTriggerEnter_Evt : EventInfo_G
    {
        public BeaconCollider BeaconCollider { get; }

        public BeaconTriggerEnter_Evt(BeaconCollider _beaconCollider) : base(null)
        {
            BeaconCollider = _beaconCollider;
        }
    }

    public class BeaconTriggerExit_Evt : EventInfo_G
    {
        public BeaconCollider BeaconCollider { get; }

        public BeaconTriggerExit_Evt(BeaconCollider _beaconCollider) : base(null)
        {
            BeaconCollider = _beaconCollider;
        }
    }

    // Description Event

    public class ShowProjectDescription_Evt : EventInfo_G
    {
        public Project Project { get; }
        public int Year { get; }
        public string Description { get; }

        /// <summary>
        /// ProjectDescriptionView prints Year and Description together, except for Project.EXIT,
        /// which shows Description alone.
        /// </summary>
        public ShowProjectDescription_Evt(Project _project, int _year, string _description) : base(null)
        {
            Project = _project;
            Year = _year;
            Description = _description;
        }
    }

    public class HideProjectDescription_Evt : EventInfo_G { }

    // Terrain Event

    public class ChangeColorStyle_Evt : EventInfo_G
    {
        public ColorStyle ColorStyle { get; }

        public ChangeColorStyle_Evt(ColorStyle _colorStyle) : base(null)
        {
            ColorStyle = _colorStyle;
        }
    }

    #endregion
}
