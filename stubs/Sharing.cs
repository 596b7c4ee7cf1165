// Stand-in for the X-Series analyzer platform: parameter sharing, state factories, dependencies and
// the platform's calculation commands, as plain as the GSM mode's calls allow.
using System;
using System.Collections.Generic;
using System.Reflection;
using Agilent.SA.CommandProcessing;
using Agilent.SA.Data;
using Agilent.SA.Scpi;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Keysight.SCPI.UI.Controls.LccCcl;

namespace Agilent.SA.Application
{
    /// <summary>
    /// One entry of a mode's sharing table: the SCPI header of a shared parameter ("" or null for none).
    /// </summary>
    public class SharingInfo
    {
        public SharingInfo(string scpi, object scpiOptions, bool shareValue, bool shareState)
        {
            Scpi = scpi;
        }

        public SharingInfo(string scpi, bool shareValue, bool shareState)
            : this(scpi, null, shareValue, shareState)
        {
        }

        public string Scpi { get; }
    }

    /// <summary>
    /// The platform's state-sharing service; ApplicationBase reads its own sharing table, so there is nothing to keep here.
    /// </summary>
    public static class StateSharing
    {
        public static void Configure(ApplicationBase application, Dictionary<string, SharingInfo> sharingTable)
        {
        }
    }

    /// <summary>
    /// The trigger parameters of the platform's backplane, internal and stepped-bucket triggers;
    /// no GSM measurement holds them, so they add no entries.
    /// </summary>
    public static class BackplaneTriggerParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable)
        {
        }
    }

    public static class InternalTriggerParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable)
        {
        }
    }

    public static class SteppedBucketsParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable)
        {
        }
    }

    /// <summary>
    /// Puts the parameters that an object holds into the mode's data dictionary.
    /// </summary>
    public static class DataCollector
    {
        public static void Collect(object source, ApplicationBase application, bool addScpi, ScpiExtender scpiExtender)
        {
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                IParameter parameter = field.GetValue(source) as IParameter;
                if (parameter != null)
                {
                    application.DataDictionary[parameter.Key] = parameter;
                }
            }
        }
    }

    /// <summary>
    /// Creates the mode-wide states of a factory once they are all added.
    /// </summary>
    public class StateFactoryManager : IDisposable
    {
        private readonly List<ModeTriggerParamFactory> m_factories = new List<ModeTriggerParamFactory>();

        public StateFactoryManager(IDataDictionary dictionary, ScpiExtender scpiExtender)
        {
        }

        public void Add(ModeTriggerParamFactory factory, bool create)
        {
            if (create)
            {
                m_factories.Add(factory);
            }
        }

        public void Dispose()
        {
            m_factories.ForEach(f => f.CreateStates());
        }
    }

    /// <summary>
    /// The mode's trigger holdoff, shared through the sharing table.
    /// </summary>
    public class ModeTriggerParamFactory
    {
        private readonly IDataDictionary m_dictionary;

        public ModeTriggerParamFactory(IDataDictionary dictionary, ScpiExtender scpiExtender)
        {
            m_dictionary = dictionary;
        }

        public void CreateStates()
        {
            m_dictionary["Trigger Holdoff"] = new DoubleParameter("Trigger Holdoff", 0.0, "s");
            m_dictionary["Trigger Holdoff State"] = new BooleanParameter("Trigger Holdoff State", false);
        }
    }

    public static class AttenParamFactory
    {
        public static IRelativeAmplitudeParameter CreatePeakToAverageRatio(ScpiExtender scpiExtender, double defaultValue, bool addScpi)
        {
            return new DoubleParameter("Peak To Average Ratio", defaultValue, "dB");
        }
    }

    public static class NoiseReducStateFactory
    {
        public static IOnOffParameter CreateNfeState(bool defaultValue)
        {
            return new BooleanParameter("Noise Floor Extension", defaultValue);
        }

        public static void AddNfeScpi(ScpiExtender scpiExtender, IOnOffParameter nfeState, object adaptiveState)
        {
            scpiExtender.SetParameterCommand(nfeState, "[:SENSe]:CORRection:NOISe:FLOor[:STATe]");
        }
    }

    /// <summary>
    /// Watches the noise floor extension state for the platform's noise reduction, which has no hardware here.
    /// </summary>
    public class NoiseReducParamEvents
    {
        public NoiseReducParamEvents(IOnOffParameter nfeState, EventConnectionManager eventsManager)
        {
        }
    }

    /// <summary>
    /// Holds the dependency infos of a mode; the stand-in's parameters have no coupled values to resolve.
    /// </summary>
    public class DependencyResolver
    {
        public void Add(object info)
        {
        }

        public void Init()
        {
        }
    }

    public class RadioDeviceDepInfo
    {
        public RadioDeviceDepInfo(IDataDictionary dictionary)
        {
        }
    }

    public class ExtGainEnumDepInfo
    {
        public ExtGainEnumDepInfo(IDataDictionary dictionary, Type[] dependsOn)
        {
        }
    }

    /// <summary>
    /// The limit-test result of the current measurement and its query.
    /// </summary>
    public class CalcClimitsFail
    {
        private IBooleanParameter m_fail;

        public CalcClimitsFail(ApplicationBase application)
        {
        }

        public void InitializeDataObject()
        {
            m_fail = new BooleanParameter("Calculate Climits Fail", false);
        }

        public void AddScpi(ScpiTree theTree)
        {
            theTree.Add(new ScpiCommand(":CALCulate:CLIMits:FAIL", null, m_fail.Format));
        }
    }

    /// <summary>
    /// The compressed trace data queries, one for each trace index.
    /// </summary>
    public class CalcDataCompPeak
    {
        private readonly int m_maxTraceIndex;

        public CalcDataCompPeak(int maxTraceIndex, bool peak, ApplicationBase application)
        {
            m_maxTraceIndex = maxTraceIndex;
        }

        public void AddScpi(ScpiTree theTree)
        {
            for (int n = 1; n <= m_maxTraceIndex; n++)
            {
                // The stand-in's measurements produce no trace data.
                theTree.Add(new ScpiCommand(":CALCulate:DATA" + n + ":COMPress", null, () => "-230,\"Data corrupt or stale\""));
            }
        }
    }

    /// <summary>
    /// The backward-compatible trigger commands; they map onto trigger parameters that this stand-in does not hold.
    /// </summary>
    public class BwcTriggerCommands
    {
        public BwcTriggerCommands(ApplicationBase application)
        {
        }

        public void AddScpi(ScpiTree theTree)
        {
        }
    }

    /// <summary>
    /// Preselector centering of the platform's RF hardware.
    /// </summary>
    public class CommonPreselectorCenter
    {
    }

    /// <summary>
    /// The frequency actions of the platform's base-station measurement tools.
    /// </summary>
    public class BmtFreqImmActionUtilities
    {
    }
}
