/*
 * Tests the GSM mode itself through SCPI replies and data-dictionary parameters. It checks which
 * measurements exist for each product family and UI, how the Edge Evo settings follow the licence,
 * and what Mode Preset, save and recall restore. It also checks the external gain set when a
 * measurement starts, the limit-fail result, the center-frequency default and what a disposed mode
 * still listens to. Run executes lines in order and joins their replies, and Parameter reads one
 * entry of the mode's data dictionary.
 */
using System.Linq;
using Agilent.SA.GSM;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Xunit;

namespace GsmTests
{
    public class GsmApplicationTests : Analyzer
    {
        /// <summary>
        /// Candidate names in the order the expected strings use; no case expects CGSM or LPSTep,
        /// so each run also checks that those two are absent.
        /// </summary>
        private static readonly string[] s_allMeasurements =
            { "TXP", "EEVM", "PFER", "EPVT", "EORF", "WAV", "MON", "PVT", "ORFS", "TSPur", "ETSPur", "CGSM", "LPSTep" };

        /// <summary>
        /// Set commands reply with an empty string, so Run(mode, ":CHAN:ARFC 800", ":CHAN:ARFC?")
        /// gives "|800", and a run of error-free set commands gives only separators.
        /// </summary>
        private static string Run(GsmApplication mode, params string[] lines)
        {
            return string.Join("|", lines.Select(mode.ScpiTree.Execute));
        }

        private static T Parameter<T>(GsmApplication mode, string key)
        {
            return mode.DataDictionary.SafeGet<T>(key);
        }

        /// <summary>
        /// Columns: family, touch UI, measurement to start on, expected measurements and the one
        /// current after start. An unknown name such as NONE falls back as null does, and the start
        /// measurement is MON, WAV on CXA or TXP on the one-box testers.
        /// </summary>
        [Theory]
        [InlineData(ProductFamilyEnum.MXA, false, null, "TXP EEVM PFER EPVT EORF WAV MON PVT ORFS TSPur ETSPur", "MON")]
        [InlineData(ProductFamilyEnum.MXA, false, "PVT", "TXP EEVM PFER EPVT EORF WAV MON PVT ORFS TSPur ETSPur", "PVT")]
        [InlineData(ProductFamilyEnum.MXA, false, "NONE", "TXP EEVM PFER EPVT EORF WAV MON PVT ORFS TSPur ETSPur", "MON")]
        [InlineData(ProductFamilyEnum.CXA, false, null, "TXP EEVM PFER EPVT WAV PVT", "WAV")]
        [InlineData(ProductFamilyEnum.ESA, false, null, "TXP EEVM PFER EPVT EORF WAV MON PVT ORFS", "MON")]
        [InlineData(ProductFamilyEnum.OneBoxTesterNcp, false, null, "TXP EEVM PFER EPVT EORF", "TXP")]
        [InlineData(ProductFamilyEnum.OneBoxTesterDreamCatcher, false, null, "TXP EEVM PFER EPVT EORF", "TXP")]
        [InlineData(ProductFamilyEnum.MXA, true, null, "TXP EEVM PFER EPVT EORF WAV MON ETSPur", "MON")]
        public void MeasurementSetFollowsTheInstrumentAndFcmaIsRemoved(ProductFamilyEnum family, bool touch, string measName, string expected, string current)
        {
            LicenseUtil.InstrumentProductFamily = family;
            EnumUtils.IsTouchUI = touch;
            GsmApplication mode = Start(measName);

            // GetMeasurement gives null for a name the mode does not have.
            Assert.Equal(expected, string.Join(" ", s_allMeasurements.Where(n => mode.GetMeasurement(n) != null)));
            Assert.Equal(current, mode.CurrentMeasurement.Name);
        }

        [Fact]
        public void RefusedLicenceKeepsEdgeEvoOffAndReappliesItsRules()
        {
            GsmApplication mode = Start();

            Assert.False(Parameter<IBooleanParameter>(mode, "Edge Evo Enable").Value);
            string[] evoKeys = { "HsrPulseShapeFilter", "NsrPulseShapeFilter", "ModSchemeHsr", "ModSchemeHsrAuto", "TanAqpskAlpha", "AqpskAutoDet", "MCBtsClass", "MCBtsClassAutoDet" };
            // All eight Edge Evo settings start disabled; the key is passed as the failure
            // message.
            Assert.All(evoKeys, k => Assert.False(Parameter<IParameter>(mode, k).Enabled, k));
            Assert.Equal(1, Parameter<IIntParameter>(mode, "NumOfCarriers").Value);

            // These settings are moved off their defaults so the replies after the licence
            // notification show which ones it resets.
            Run(mode, ":SYNC:NORM:MOD QAM16", ":CHAN:BURS TWO", ":CHAN:CARR:COUN 3", ":CHAN:CARR:BASE:CLAS BTSMS", ":CHAN:CARR:BASE:CLAS:AUTO OFF");
            Assert.Equal("QAM16|TWO|3|BTSMS|0", Run(mode, ":SYNC:NORM:MOD?", ":CHAN:BURS?", ":CHAN:CARR:COUN?", ":CHAN:CARR:BASE:CLAS?", ":CHAN:CARR:BASE:CLAS:AUTO?"));

            ((LogicalLicenseHandler)LicenseHandlerHelper.GetLicenseHandler()).NotifySubscribers("GSM");

            // After the GSM licence notification Edge Evo stays off, and all five settings return
            // to GMSK, ONE, 1, SINGLEBTS and auto on.
            Assert.Equal("GMSK|ONE|1|SINGLEBTS|1", Run(mode, ":SYNC:NORM:MOD?", ":CHAN:BURS?", ":CHAN:CARR:COUN?", ":CHAN:CARR:BASE:CLAS?", ":CHAN:CARR:BASE:CLAS:AUTO?"));
        }

        [Fact]
        public void ModePresetRestoresDefaultsAndTheArfcnRange()
        {
            GsmApplication mode = Start();
            // The *SAV and *RCL pair comes first because a recall widens the ARFCN range, which is
            // what lets 800 be kept here.
            Run(mode, "*SAV 1", "*RCL 1", ":RAD:DEV MS", ":CHAN:ARFC 800");
            Assert.Equal("MS|800", Run(mode, ":RAD:DEV?", ":CHAN:ARFC?"));
            // Forced on so the check after *RST shows that the preset re-applies the Edge Evo
            // rule.
            Parameter<IParameter>(mode, "HsrPulseShapeFilter").Enabled = true;

            Run(mode, "*RST", ":CHAN:ARFC 500");

            // After *RST the device is BTS again and 500 is clipped to 124, so the preset narrows
            // the ARFCN range that the recall widened.
            Assert.Equal("BTS|124", Run(mode, ":RAD:DEV?", ":CHAN:ARFC?"));
            Assert.False(Parameter<IParameter>(mode, "HsrPulseShapeFilter").Enabled);
        }

        [Fact]
        public void RecallRestoresValuesWidensTheArfcnRangeAndKeepsEdgeEvoOff()
        {
            GsmApplication mode = Start();
            Run(mode, ":CHAN:ARFC 50", "*SAV 1", ":CHAN:ARFC 60", ":RAD:DEV MS");
            // Changed after the save, so the recall must set it back.
            Parameter<IBooleanParameter>(mode, "Edge Evo Enable").Value = true;

            // An empty reply means the recall raised no error; it restores ARFCN 50 and device BTS
            // and turns Edge Evo off again.
            Assert.Equal("", Run(mode, "*RCL 1"));
            Assert.Equal("50|BTS", Run(mode, ":CHAN:ARFC?", ":RAD:DEV?"));
            Assert.False(Parameter<IBooleanParameter>(mode, "Edge Evo Enable").Value);
            // TrimStart drops the empty reply of the set command; 800 is kept, so the recall also
            // widened the range.
            Assert.Equal("800", Run(mode, ":CHAN:ARFC 800", ":CHAN:ARFC?").TrimStart('|'));
            // Register 2 was never saved, so recalling it answers an error.
            Assert.NotEqual("", Run(mode, "*RCL 2"));
        }

        [Fact]
        public void StartSetsTheExternalGainFromTheRadioDevice()
        {
            GsmApplication mode = Start();
            IEnumParameter extGain = Parameter<IEnumParameter>(mode, "ExtGainEnum");

            // Each command must reply empty; removing the separators makes any reply fail the
            // check.
            Assert.Equal("", Run(mode, ":INIT", ":INIT:PAUS", ":INIT:RES").Replace("|", ""));
            // With the default BTS device, the starts above set ExtGain to Gain, disable the
            // preamp entry and enable the four MS and BTS entries.
            Assert.Equal(ExtGain.Gain, extGain.Value);
            Assert.False(Parameter<IParameter>(mode, "ExtGainPreampDb").Enabled);
            Assert.All(new[] { "ExtGainMsDb", "ExtGainBtsDb", "ExtGainMsLossDb", "ExtGainBtsLossDb" }, k => Assert.True(Parameter<IParameter>(mode, k).Enabled, k));

            // With device MS, a measurement start sets external gain to Off.
            Run(mode, ":RAD:DEV MS", ":INITiate:IMMediate");
            Assert.Equal(ExtGain.Off, extGain.Value);
        }

        [Fact]
        public void MeasurementSwitchSetsTheLimitFailResult()
        {
            GsmApplication mode = Start();

            // Before the switch the limit-fail result is 0 and the CONF reply is empty; switching
            // to PVT sets it to 1.
            Assert.Equal("0|", Run(mode, ":CALCulate:CLIMits:FAIL?", ":CONFigure:PVT"));
            Assert.Equal("1|PVT", Run(mode, ":CALC:CLIM:FAIL?", ":CONF?"));
            // Setting null is ignored: PVT stays current.
            mode.CurrentMeasurement = null;
            Assert.Equal("PVT", mode.CurrentMeasurement.Name);
        }

        [Fact]
        public void CenterFrequencyDefaultIsSnappedIntoTheInstrumentRange()
        {
            // The default center frequency is 935.2 MHz; with the platform maximum lowered to 900
            // MHz, a newly started mode snaps it to 900 MHz. Analyzer.Dispose puts the maximum
            // back.
            Assert.Equal("935200000", Run(Start(), ":FREQ:CENT?"));

            PlatformDatabase["MaxFrequency"] = 900e6;
            Assert.Equal("900000000", Run(Start(), ":FREQ:CENT?"));
        }

        [Fact]
        public void DisposedModeNoLongerHearsTheLicenceServer()
        {
            GsmApplication mode = Start();
            Run(mode, ":SYNC:NORM:MOD QAM16");

            // After Dispose the licence notification leaves QAM16 in place, whereas a live mode is
            // set back to GMSK.
            mode.Dispose();
            ((LogicalLicenseHandler)LicenseHandlerHelper.GetLicenseHandler()).NotifySubscribers("GSM");

            Assert.Equal("QAM16", Run(mode, ":SYNC:NORM:MOD?"));
        }
    }
}
