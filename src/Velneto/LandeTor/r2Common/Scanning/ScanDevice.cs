using System.Collections.Generic;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// A scanner attached to the workstation and the resolutions (dots per inch) it supports.
    /// </summary>
    public class ScanDevice
    {
        public ScanDevice(string aDeviceName, List<int> aSupportedDPIs)
        {
            DeviceName = aDeviceName;
            SupportedDPIs = aSupportedDPIs ?? new List<int>();
        }

        public string DeviceName { get; private set; }

        public List<int> SupportedDPIs { get; private set; }

        public override string ToString()
        {
            return DeviceName;
        }
    }
}
