/*
 * Base for the GSM test classes. Start builds and initializes a GsmApplication and keeps it.
 * Dispose, which xUnit calls after each test, disposes every started mode and sets fixed values
 * for four static settings: the product family, the touch UI flag, the preselector SCPI flag and
 * the platform maximum frequency. These settings are shared by all tests, so the assembly turns
 * off parallel test runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.SA.GSM;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.InstConfInterfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GsmTests
{
    /// <summary>
    /// Starts the GSM mode the way the analyzer does, and puts the instrument's settings back after each test.
    /// </summary>
    public abstract class Analyzer : IDisposable
    {
        private readonly List<GsmApplication> m_modes = new List<GsmApplication>();

        protected static Hashtable PlatformDatabase =>
            InstrumentServiceProvider.GetService<ISystemDataService>().DataDictionary.SafeGet<Hashtable>("PlatformDatabase");

        protected GsmApplication Start(string measName = null)
        {
            GsmApplication mode = new GsmApplication();
            mode.Initialize(null, measName);
            m_modes.Add(mode);
            return mode;
        }

        public void Dispose()
        {
            m_modes.ForEach(m => m.Dispose());
            LicenseUtil.InstrumentProductFamily = ProductFamilyEnum.MXA;
            EnumUtils.IsTouchUI = false;
            IoUtils.PreselScpiAvailable = true;
            PlatformDatabase["MaxFrequency"] = 26.5e9;
        }
    }
}
