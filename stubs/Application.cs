// Stand-in for the X-Series analyzer platform: the mode framework (ApplicationBase and IApplication).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Agilent.SA.CommandProcessing;
using Agilent.SA.Data;
using Agilent.SA.Measurements;
using Agilent.SA.Scpi;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Keysight.SCPI.UI.Controls.LccCcl;

namespace Agilent.SA.Application
{
    /// <summary>
    /// What the analyzer hands a mode at Initialize; the GSM mode reads nothing from it.
    /// </summary>
    public interface IApplicationInfo
    {
    }

    /// <summary>
    /// A mode as its view sees it.
    /// </summary>
    public interface IApplication
    {
        event EventHandler Presetting;
        event EventHandler Presetted;
        event EventHandler MeasurementSwappedEvent;

        string Name { get; }
        IDataDictionary DataDictionary { get; }
        IMeasurement CurrentMeasurement { get; set; }

        IMeasurement GetMeasurement(string name);
        void Preset(bool ieee);
    }

    /// <summary>
    /// The mode framework: measurements, shared parameters, preset, save and recall, start and the SCPI tree.
    /// </summary>
    public abstract class ApplicationBase : Component, IApplication
    {
        protected ScpiExtender _scpiExtender = new ScpiExtender();
        protected Dictionary<string, SharingInfo> _sharingTable = new Dictionary<string, SharingInfo>();

        private readonly List<IMeasurement> m_measurements = new List<IMeasurement>();
        private readonly Dictionary<string, Dictionary<string, object>> m_savedStates = new Dictionary<string, Dictionary<string, object>>();
        private ArrayList m_enabledMeasurements = new ArrayList();
        private IMeasurement m_currentMeasurement;
        private ScpiTree m_scpiTree;

        protected ApplicationBase()
        {
            DataDictionary = new DataDictionary();
            ContinuousMode = AddParameter(new BooleanParameter("Continuous Mode", true));
            EventsManager = new EventConnectionManager();
            DependencyResolver = new DependencyResolver();
            AddParameter(new DoubleParameter("ExtGainPreampDb", 0.0));
            foreach (string key in new[] { "ExtGainMsDb", "ExtGainBtsDb", "ExtGainMsLossDb", "ExtGainBtsLossDb" })
            {
                AddParameter(new DoubleParameter(key, 0.0)).Enabled = false;
            }
            AddParameter(new EnumParameter<ExtGain>(true, null) { Key = "ExtGainEnum" });
        }

        public event EventHandler Presetting;
        public event EventHandler Presetted;
        public event EventHandler StateRecalling;
        public event EventHandler StateRecalled;
        public event EventHandler MeasurementSwappedEvent;

        public string ApplicationName { get; set; }
        public string Name => ApplicationName;
        public int HelpContext { get; set; }
        public IDataDictionary DataDictionary { get; }
        public IBooleanParameter ContinuousMode { get; }
        public EventConnectionManager EventsManager { get; }
        public DependencyResolver DependencyResolver { get; }
        public ScpiExtender ScpiExtender => _scpiExtender;

        /// <summary>
        /// The mode's SCPI tree, built by AddScpi on first use.
        /// </summary>
        public ScpiTree ScpiTree
        {
            get
            {
                if (m_scpiTree == null)
                {
                    m_scpiTree = new ScpiTree();
                    AddScpi(m_scpiTree);
                }
                return m_scpiTree;
            }
        }

        public virtual IMeasurement CurrentMeasurement
        {
            get { return m_currentMeasurement; }
            set
            {
                if (value != m_currentMeasurement)
                {
                    m_currentMeasurement = value;
                    MeasurementSwappedEvent?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public virtual void Initialize(IApplicationInfo appInfo, string measName)
        {
        }

        public void AddMeasurement(IMeasurement measurement)
        {
            m_measurements.Add(measurement);
        }

        public void RemoveMeasurement(IMeasurement measurement)
        {
            if (measurement != null)
            {
                m_measurements.Remove(measurement);
            }
        }

        public IMeasurement GetMeasurement(string name)
        {
            return m_measurements.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public void EnableMeasurements(ArrayList measurements)
        {
            m_enabledMeasurements = measurements;
        }

        /// <summary>
        /// Makes the named measurement current if it was added, else the default one.
        /// </summary>
        public void SetDefaultOrSelectedMeasurement(IMeasurement defaultMeasurement, string measName)
        {
            CurrentMeasurement = GetMeasurement(measName) ?? defaultMeasurement;
        }

        /// <summary>
        /// Every key of the sharing table that a measurement holds becomes one object, the same in
        /// the mode's dictionary and in every measurement's.
        /// </summary>
        public void InitializeDataObjectByMode()
        {
            foreach (string key in _sharingTable.Keys)
            {
                List<IMeasurement> holders = m_measurements.Where(m => m.DataDictionary.ContainsKey(key)).ToList();
                if (holders.Count > 0)
                {
                    object shared = holders[0].DataDictionary[key];
                    DataDictionary[key] = shared;
                    holders.ForEach(m => m.DataDictionary[key] = shared);
                }
            }
        }

        public virtual void Preset(bool ieee)
        {
            PresetDataObjects(DataDictionary, SaveRecallType.FactoryPreset);
            Presetting?.Invoke(SaveRecallType.FactoryPreset, EventArgs.Empty);
            m_measurements.ForEach(m => PresetDataObjects(m.DataDictionary, SaveRecallType.FactoryPreset));
            Presetted?.Invoke(SaveRecallType.FactoryPreset, EventArgs.Empty);
        }

        public virtual void PresetDataObjects(IDataDictionary dictionary, SaveRecallType type)
        {
            foreach (IParameter parameter in dictionary.Values.OfType<IParameter>().Where(p => (p.SaveRecallType & type) == type))
            {
                parameter.SetDefault();
            }
        }

        protected virtual void DoStart()
        {
            CurrentMeasurement?.Start();
        }

        protected virtual void AddScpi(ScpiTree theTree)
        {
            theTree.Add(new ScpiCommand("*RST", text => { Preset(true); return null; }, null));
            theTree.Add(new ScpiCommand("*SAV", SaveState, null));
            theTree.Add(new ScpiCommand("*RCL", RecallState, null));
            foreach (IMeasurement measurement in m_measurements)
            {
                theTree.Add(new ScpiCommand(":CONFigure:" + measurement.Name, text => SelectMeasurement(measurement), null));
            }
            theTree.Add(new ScpiCommand(":CONFigure", null, () => CurrentMeasurement.Name));
            _scpiExtender.Commands.ForEach(theTree.Add);
            foreach (KeyValuePair<string, SharingInfo> entry in _sharingTable)
            {
                IParameter parameter = DataDictionary.SafeGet<IParameter>(entry.Key);
                if (!string.IsNullOrEmpty(entry.Value.Scpi) && parameter != null)
                {
                    theTree.Add(ScpiCommand.ForParameter(entry.Value.Scpi, parameter));
                }
            }
        }

        protected void AddInitPauResCommands(ScpiTree theTree)
        {
            theTree.Add(new ScpiCommand(":INITiate[:IMMediate]", text => { DoStart(); return null; }, null));
            // The stand-in's measurements compute nothing, so there is no sweep to pause or resume.
            theTree.Add(new ScpiCommand(":INITiate:PAUSe", text => null, null));
            theTree.Add(new ScpiCommand(":INITiate:RESume", text => null, null));
        }

        private T AddParameter<T>(T parameter) where T : IParameter
        {
            DataDictionary.Add(parameter.Key, parameter);
            return parameter;
        }

        private string SelectMeasurement(IMeasurement measurement)
        {
            if (!m_enabledMeasurements.Contains(measurement))
            {
                return ScpiTree.SettingsConflict;
            }
            CurrentMeasurement = measurement;
            return null;
        }

        private string SaveState(string register)
        {
            m_savedStates[register] = DataDictionary.Where(e => e.Value is IParameter)
                .ToDictionary(e => e.Key, e => ((IParameter)e.Value).ObjectValue);
            return null;
        }

        private string RecallState(string register)
        {
            Dictionary<string, object> state;
            if (!m_savedStates.TryGetValue(register, out state))
            {
                return "-200,\"Execution error\"";
            }
            StateRecalling?.Invoke(this, EventArgs.Empty);
            foreach (KeyValuePair<string, object> entry in state)
            {
                ((IParameter)DataDictionary[entry.Key]).ObjectValue = entry.Value;
            }
            StateRecalled?.Invoke(this, EventArgs.Empty);
            return null;
        }
    }
}
