/*
 * Empty event payload types for restart, speed-change and next-step signals.
 */
using TELSALIA.Events;
using TELSALIA.API;

namespace KMeans
{
    public class RestartAlgorithm_Evt : EventInfo_G
    { }

    public class AlgorithmSpeedUpdated_Evt : EventInfo_G
    { }

    public class NextStep_Evt : EventInfo_G
    { }
}
