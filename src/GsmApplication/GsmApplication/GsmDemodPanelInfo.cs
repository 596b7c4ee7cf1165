using Agilent.SA.ExtensionModules.UI;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// The Demod soft-key panel of Mode Setup; its EDGE Evo keys follow the EDGE Evo licence.
    /// </summary>
    public class GsmDemodPanelInfo : PanelInfo
    {
        public GsmDemodPanelInfo()
        {
            AddKey("Burst Type", "BurstType");
            AddKey("Mod Scheme", "ModScheme");
            AddKey("HSR Mod Scheme", "ModSchemeHsr");
            AddKey("HSR Pulse Shape", "HsrPulseShapeFilter");
            AddKey("NSR Pulse Shape", "NsrPulseShapeFilter");
            AddKey("AQPSK Auto Detect", "AqpskAutoDet");
            AddKey("tan(AQPSK Alpha)", "TanAqpskAlpha");
        }
    }
}
