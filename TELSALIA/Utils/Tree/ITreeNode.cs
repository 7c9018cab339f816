/*
 * Generic tree node contract that exposes only an ID of the chosen type.
 */
namespace TELSALIA.Utils.Tree
{
    public interface ITreeNode<IDType>
    {
        IDType ID { get; }
    }
}
