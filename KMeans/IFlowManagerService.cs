/*
 * Defines the speed modes and the algorithm's step stages, plus the service interface through
 * which points ask whether data and centroids may move and read the centroid move precision.
 */
using TELSALIA.Service;

namespace KMeans
{
    public enum AlgorithmSpeed
    {
        WAIT_FOR_CLICK,
        STEP_BY_STEP,
        CONTINUOUS
    }

    public enum AlgorithmStep
    {
        GENERATE_DATA,
        GENERATE_BARYCENTERS,
        AFFECT_DATA_TO_BARYCENTERS_FIRST_TIME,
        AFFECT_DATA_TO_BARYCENTERS,
        MOVE_BARYCENTERS,
        END_OF_ALGORITHM
    }

    public interface IFlowManagerService: IService_G
    {
        bool CanDataMove { get; }
        bool CanBarycenterMove { get; }

        float CentroidMovePrecision { get; }
    }
}
