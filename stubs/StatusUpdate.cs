// Stands in for the maker's disk-access library, which no registry serves: the status types
// the program reads, written from its callers.
namespace DRAVEVIO.Robotics.RIM
{
    /// <summary>
    /// Receives every report of a disk service run.
    /// </summary>
    public interface IStatusUpdate
    {
        void SetStatus(StateT state, Status status, string additional);
    }

    public enum StateT { RUNNING, PROMPTING, FAILURE, DONE }

    /// <summary>
    /// Each name has its text in the program's resources.
    /// </summary>
    public enum Status { WRITING_DISK, PRODUCT_DIR_ERROR, DISK_NOT_FOUND, WRITE_ERROR, DISK_WRITTEN, ABORTED }

    public enum PlatformType { Panel, TestRack }
}
