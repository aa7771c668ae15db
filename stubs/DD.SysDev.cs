// Stand-in for the maker's system device supervision driver, DD.SysDev (not to be had):
// the real driver talks to the drive; this one only holds whether the topology is initialized.

namespace DD.SysDev.Architecture
{
    /// <summary>
    /// System device supervision driver.
    /// </summary>
    public interface ISystemDevice
    {
        /// <summary>
        /// Is the device topology initialized ?
        /// </summary>
        bool IsTopologyInitialized { get; }
    }

    /// <summary>
    /// Stand-in device driver brick, acting as the system device.
    /// </summary>
    public class DeviceBrick : ISystemDevice
    {
        /// <summary>
        /// Is the device topology initialized ?
        /// </summary>
        public bool IsTopologyInitialized { get; set; }
    }
}
