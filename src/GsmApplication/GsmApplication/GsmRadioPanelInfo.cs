using Agilent.SA.ExtensionModules.UI;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// The Radio soft-key panel of Mode Setup.
    /// </summary>
    public class GsmRadioPanelInfo : PanelInfo
    {
        public GsmRadioPanelInfo()
        {
            AddKey("Device", "Radio Device");
            AddKey("Num of Carriers", "NumOfCarriers");
            AddKey("BTS Class", "BtsClass");
            AddKey("MC BTS Class", "MCBtsClass");
        }
    }
}
