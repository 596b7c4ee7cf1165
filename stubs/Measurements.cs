// Stand-in for the GSM measurement library of the X-Series analyzer: the measurements need the RF
// hardware and its DSP, so they compute nothing; they hold the GSM radio parameters, and their view
// containers show the measurement's name and mode.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Agilent.SA.Application;
using Agilent.SA.Data;
using Agilent.SA.ExtensionModules.Measurement;
using Agilent.SA.ExtensionModules.UI;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Xsa.Measurement.Core;

namespace Agilent.SA.Types
{
    public enum RadioDevice
    {
        Bts,
        Ms
    }

    public enum GsmBurstType
    {
        One,
        Two,
        Three
    }

    public enum GsmModSchemeType
    {
        GMSK,
        Psk8,
        Qpsk,
        Qam16,
        Qam32
    }

    public enum GsmBtsClass
    {
        SingleBts,
        MultiBts,
        BtsMs,
        BtsBts
    }

    public enum GsmMCBtsClass
    {
        WideArea,
        MediumRange,
        LocalArea
    }

    public enum GsmPulseShapeFilter
    {
        Narrow,
        Wide
    }

    public enum GsmSyncMethod
    {
        ModScheme,
        BurstType
    }

    public enum ExtGain
    {
        Off,
        Gain,
        Loss
    }

    public enum OnOffAuto
    {
        Off,
        On,
        Auto
    }

    public enum PowRfRangeOptCommandType
    {
        FixedAtten,
        MinClip
    }
}

namespace Agilent.SA.Measurements
{
    public enum MeasMode
    {
        MeasGmsk,
        MeasEdge,
        STD = MeasGmsk,
        EDGE = MeasEdge
    }

    public interface IMeasurement
    {
        string Name { get; }
        IDataDictionary DataDictionary { get; }

        void Start();
    }

    public static class GsmCommonUtilities
    {
        public static bool IsEdgeEvoAndEnhancedCLicensed()
        {
            ILogicalLicenseInfo info = LicenseHandlerHelper.GetLicenseHandler().GetLicenseInfo("GSM");
            ILicenseState<GSMType> state = info?.Property as ILicenseState<GSMType>;
            return info != null && info.State && state != null && state.IsLicensed(GSMType.EdgeEvo) && state.IsLicensed(GSMType.EnhancedC);
        }
    }
}

namespace Xsa.Measurement.Core
{
    public class MeasConfig
    {
        public bool SupportBBIQ { get; set; }
        public bool SupportSharedComponents { get; set; }
    }

    public class OrfsMeasConfig : MeasConfig
    {
    }

    public class WaveformMeasConfig : MeasConfig
    {
    }

    /// <summary>
    /// A GSM measurement: its name and its own data dictionary with the GSM radio parameters.
    /// </summary>
    public abstract class MeasurementBase : IMeasurement
    {
        protected MeasurementBase(string name, IApplication application)
        {
            Name = name;
            DataDictionary = new DataDictionary();
            Hashtable platformDatabase = application.DataDictionary.SafeGet<Hashtable>("PlatformDatabase");
            Add(new DoubleParameter("Center Frequency", (double)platformDatabase["CFDefault"], "Hz"));
            Add(new IntParameter("ARFCN", 1, 1, 124));
            Add(new IntParameter("NumOfCarriers", 1, 1, 12));
            Add(new DoubleParameter("TanAqpskAlpha", 0.0));
            Add(new DoubleParameter("AqpskScpir", 0.0, "dB"));
            Add(new BooleanParameter("ModSchemeAuto", true));
            Add(new BooleanParameter("ModSchemeHsrAuto", true));
            Add(new BooleanParameter("BtsClassAuto", true));
            Add(new BooleanParameter("MCBtsClassAutoDet", true));
            Add(new BooleanParameter("Edge Evo Enable", false));
            Add(new EnumParameter<RadioDevice>(true, null) { Key = "Radio Device" });
            Add(new EnumParameter<GsmBurstType>(true, null) { Key = "BurstType" });
            Add(new EnumParameter<GsmModSchemeType>(true, null) { Key = "ModScheme" });
            Add(new EnumParameter<GsmModSchemeType>(true, null) { Key = "ModSchemeHsr" });
            Add(new EnumParameter<GsmPulseShapeFilter>(true, null) { Key = "HsrPulseShapeFilter" });
            Add(new EnumParameter<GsmPulseShapeFilter>(true, null) { Key = "NsrPulseShapeFilter" });
            Add(new EnumParameter<GsmSyncMethod>(true, null) { Key = "ManualMethod" });
            Add(new EnumParameter<OnOffAuto>(true, null) { Key = "AqpskAutoDet" });
            Add(new EnumParameter<GsmBtsClass>(true, null) { Key = "BtsClass" });
            Add(new EnumParameter<GsmMCBtsClass>(true, null) { Key = "MCBtsClass" });
        }

        public string Name { get; }
        public IDataDictionary DataDictionary { get; }

        /// <summary>
        /// Starts a sweep; there is no RF hardware, so nothing is measured.
        /// </summary>
        public void Start()
        {
        }

        /// <summary>
        /// Joins the measurement to the platform's measurement container (none here).
        /// </summary>
        public void ConstructRelationWithMac(string appPrefixName)
        {
        }

        /// <summary>
        /// Sets up the sweep handler of the RF hardware (none here).
        /// </summary>
        public void SetupHandler(bool sweepAllowFft, bool useFineStep, double span, bool fastSweep, OnOffAuto ifGain)
        {
        }

        private void Add(IParameter parameter)
        {
            DataDictionary.Add(parameter.Key, parameter);
        }
    }
}

namespace Agilent.SA.ExtensionModules.Measurement
{
    /// <summary>
    /// A measurement's view: shows its name and mode, and sets its soft panel as the context when shown.
    /// </summary>
    public class ViewContainer : UserControl
    {
        private readonly PanelBase m_panelBase;
        private readonly SoftPanelActivationInfo m_activationInfo;

        public ViewContainer(IMeasurement measurement, ApplicationView view, MeasMode? mode, SoftPanelActivationInfo activationInfo)
        {
            Measurement = measurement;
            Mode = mode;
            m_panelBase = view.PanelBase;
            m_activationInfo = activationInfo;
            Dock = DockStyle.Fill;
            Controls.Add(new Label
            {
                Text = measurement.Name + (mode == null ? "" : mode == MeasMode.EDGE ? " (EDGE)" : " (GSM)") + Environment.NewLine + "no RF hardware: no results",
                Dock = DockStyle.Fill,
                ForeColor = Color.Yellow,
                TextAlign = ContentAlignment.MiddleCenter
            });
        }

        public IMeasurement Measurement { get; }
        public MeasMode? Mode { get; }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                m_panelBase.SetContext(m_activationInfo);
            }
        }
    }
}

namespace Agilent.SA.Measurements.TxPower
{
    public class TxPowerMeas : MeasurementBase
    {
        public TxPowerMeas(IApplication application, MeasConfig config, MeasMode mode)
            : base("TXP", application)
        {
        }
    }

    public class TxPowerViewContainer : ViewContainer
    {
        public TxPowerViewContainer(IMeasurement measurement, ApplicationView view, MeasMode mode, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, mode, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.EdgeEvm
{
    public class EdgeEvmMeasurement : MeasurementBase
    {
        public EdgeEvmMeasurement(string name, IApplication application, MeasConfig config)
            : base(name, application)
        {
        }
    }

    public class EdgeEvmViewContainer : ViewContainer
    {
        public EdgeEvmViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.GmskPfer
{
    public class PferMeas : MeasurementBase
    {
        public PferMeas(string name, IApplication application, MeasConfig config)
            : base(name, application)
        {
        }
    }

    public class PferViewContainer : ViewContainer
    {
        public PferViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.PvT
{
    public class PvTMeasurement : MeasurementBase
    {
        public PvTMeasurement(string name, IApplication application, MeasConfig config, MeasMode mode)
            : base(name, application)
        {
        }

        public PvTMeasurement(IApplication application, MeasConfig config, MeasMode mode)
            : base("PVT", application)
        {
        }
    }

    public class PvTViewContainer : ViewContainer
    {
        public PvTViewContainer(IMeasurement measurement, ApplicationView view, MeasMode mode, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, mode, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.Orfs
{
    public class OrfsMeasurement : MeasurementBase
    {
        public OrfsMeasurement(string name, IApplication application, MeasMode mode, OrfsMeasConfig config)
            : base(name, application)
        {
        }
    }

    public class OrfsViewContainer : ViewContainer
    {
        public OrfsViewContainer(IMeasurement measurement, ApplicationView view, MeasMode mode, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, mode, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.Waveform
{
    public class GsmWaveformMeas : MeasurementBase
    {
        public GsmWaveformMeas(IApplication application, WaveformMeasConfig config)
            : base("WAV", application)
        {
        }
    }

    public class GsmWaveformViewContainer : ViewContainer
    {
        public GsmWaveformViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.MonitorSpectrum
{
    public class GsmMonitorSpectrum : MeasurementBase
    {
        public GsmMonitorSpectrum(IApplication application, MeasConfig config)
            : base("MON", application)
        {
        }
    }

    public class GsmMonitorSpecViewContainer : ViewContainer
    {
        public GsmMonitorSpecViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.TxSpur
{
    public class TxSpurMeasurement : MeasurementBase
    {
        public TxSpurMeasurement(string name, IApplication application, MeasConfig config)
            : base(name, application)
        {
        }
    }

    public class TxSpurViewContainer : ViewContainer
    {
        public TxSpurViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.CombinedGsm
{
    public class GsmCombinedMeasurement : MeasurementBase
    {
        public GsmCombinedMeasurement(string name, IApplication application, MeasConfig config)
            : base(name, application)
        {
        }
    }

    public class CGsmViewContainer : ViewContainer
    {
        public CGsmViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}

namespace Agilent.SA.Measurements.ListPowerStep
{
    public class GsmListPowerStep : MeasurementBase
    {
        public GsmListPowerStep(string name, IApplication application, MeasConfig config)
            : base(name, application)
        {
        }
    }

    public class GsmLPSViewContainer : ViewContainer
    {
        public GsmLPSViewContainer(IMeasurement measurement, ApplicationView view, SoftPanelActivationInfo activationInfo)
            : base(measurement, view, null, activationInfo)
        {
        }
    }
}
