/*
 * Holds a device identifier and a license string as two public fields.
 */
namespace Ralnotec.Profiler.DAL
{
    public class DeviceInfo
    {
        public string DeviceID;
        public string License;
    }
}
