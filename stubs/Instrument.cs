// Stand-in for the X-Series analyzer platform: the instrument's settings and services, which a host or a test sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Agilent.SA.Data;
using Agilent.SA.ExtensionModules.Services;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;

namespace Keysight.SA.InstConfInterfaces
{
    public enum ProductFamilyEnum
    {
        MXA,
        CXA,
        ESA,
        OneBoxTesterDreamCatcher,
        OneBoxTesterNcp
    }
}

namespace Agilent.SA.InstInterfaces
{
    /// <summary>
    /// The instrument's system data; "PlatformDatabase" holds the instrument's facts.
    /// </summary>
    public interface ISystemDataService
    {
        IDataDictionary DataDictionary { get; }
    }

    public class SystemDataService : ISystemDataService
    {
        public SystemDataService()
        {
            DataDictionary = new DataDictionary();
            DataDictionary["PlatformDatabase"] = new Hashtable
            {
                { "ListPowerStepMeasCanRun", true },
                { "MinFrequency", 2.0 },
                { "MaxFrequency", 26.5e9 }
            };
        }

        public IDataDictionary DataDictionary { get; }
    }
}

namespace Agilent.SA.ExtensionModules.Services
{
    public enum SaveRecallPanelType
    {
        Export
    }

    public interface ISaveRecallService
    {
        Control GetPanel(SaveRecallPanelType type, string applicationName);
    }

    public interface ISaveRecallUI
    {
        void Register(SaveRecallPanelType type, string applicationName, Control panel);
    }

    public class SaveRecallService : ISaveRecallService, ISaveRecallUI
    {
        private readonly Dictionary<string, Control> m_panels = new Dictionary<string, Control>();

        public Control GetPanel(SaveRecallPanelType type, string applicationName)
        {
            Control panel;
            return m_panels.TryGetValue(type + "/" + applicationName, out panel) ? panel : null;
        }

        public void Register(SaveRecallPanelType type, string applicationName, Control panel)
        {
            m_panels[type + "/" + applicationName] = panel;
        }
    }
}

namespace Agilent.SA.Utils
{
    public static class LicenseUtil
    {
        public static ProductFamilyEnum InstrumentProductFamily { get; set; }
    }

    public static class EnumUtils
    {
        public static bool IsTouchUI { get; set; }
    }

    /// <summary>
    /// What the instrument's RF input has.
    /// </summary>
    public static class IoUtils
    {
        public static bool PreselScpiAvailable { get; set; } = true;
        public static bool AttenIsAvailable { get; set; } = true;
        public static bool InternalPreampAvailable { get; set; } = true;
        public static bool RFInputPowerRangingAvailable { get; set; } = true;
    }

    /// <summary>
    /// The settings of the assembly that creates it.
    /// </summary>
    public class AssemblySettings
    {
        private readonly Assembly m_assembly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssemblySettings()
        {
            m_assembly = Assembly.GetCallingAssembly();
        }

        public string this[string key] => key == "ApplicationVersion" ? m_assembly.GetName().Version.ToString() : null;
    }

    public static class InstrumentServiceProvider
    {
        private static readonly object[] s_services = { new SystemDataService(), new SaveRecallService() };

        public static T GetService<T>()
        {
            return s_services.OfType<T>().FirstOrDefault();
        }
    }

    public static class FreqAdjUtilities
    {
        /// <summary>
        /// Clamps a center frequency into the instrument's frequency range.
        /// </summary>
        public static double SnapToValidRFCenterFreq(double centerFrequency, Hashtable platformDatabase)
        {
            return Math.Max((double)platformDatabase["MinFrequency"], Math.Min((double)platformDatabase["MaxFrequency"], centerFrequency));
        }
    }
}
