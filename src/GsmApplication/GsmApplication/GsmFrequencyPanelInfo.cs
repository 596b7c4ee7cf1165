using Agilent.SA.ExtensionModules.UI;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// The FREQ soft-key panel of the GSM mode.
    /// </summary>
    public class GsmFrequencyPanelInfo : PanelInfo
    {
        public GsmFrequencyPanelInfo()
        {
            AddKey("Center Freq", "Center Frequency");
            AddKey("ARFCN", "ARFCN");
        }
    }
}
