/*
 * Tests GsmAppDisplay built over a freshly started GSM mode. It checks the view each measurement
 * gets, which view is shown, what the Frequency and Mode Setup soft keys open, and the Export and
 * Recall panels. It also checks how the shown keys follow SCPI changes and a mode preset. Show
 * keeps the mode in m_mode, so tests can drive SCPI on the same mode the display wraps. Keys
 * flattens the soft-key column into one string to compare.
 */
using System.Linq;
using System.Windows.Forms;
using Agilent.SA.Application.Controls;
using Agilent.SA.ExtensionModules;
using Agilent.SA.ExtensionModules.Measurement;
using Agilent.SA.ExtensionModules.Services;
using Agilent.SA.ExtensionModules.UI;
using Agilent.SA.GSM;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.MonitorSpectrum;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Xunit;

namespace GsmTests
{
    public class GsmAppDisplayTests : Analyzer
    {
        private GsmApplication m_mode;

        private GsmAppDisplay Show(string measName = null)
        {
            m_mode = Start(measName);
            return new GsmAppDisplay(new InstrumentStyle(), m_mode);
        }

        /// <summary>
        /// Each button reads label, line break, parameter value (see PanelBase.UpdateKey); the line
        /// break becomes a space and a disabled button gains " (off)", so a disabled Center Freq
        /// key at 935.2 MHz reads "Center Freq 935.2 MHz (off)"; keys are joined with "|".
        /// </summary>
        private static string Keys(GsmAppDisplay display)
        {
            return string.Join("|", display.PanelBase.Controls.OfType<Button>().Select(b => b.Text.Replace("\n", " ").Replace("\r", "") + (b.Enabled ? "" : " (off)")));
        }

        /// <summary>
        /// Single throws when the current panel has no key or more than one key with this label, so
        /// the label must belong to the panel shown now.
        /// </summary>
        private static void Press(GsmAppDisplay display, string label)
        {
            display.PanelBase.Press(display.PanelBase.CurrentPanel.Keys.Single(k => k.Label == label));
        }

        /// <summary>
        /// Each entry is measurement name, view class and STD, EDGE or an empty tag; CXA drops MON,
        /// ORFS, EORF, TSPur and ETSPur, and the touch UI drops PVT, ORFS and TSPur.
        /// </summary>
        [Theory]
        [InlineData(ProductFamilyEnum.MXA, false, "TXP TxPowerViewContainer STD|WAV GsmWaveformViewContainer |MON GsmMonitorSpecViewContainer |EEVM EdgeEvmViewContainer |PFER PferViewContainer |PVT PvTViewContainer STD|EPVT PvTViewContainer EDGE|ORFS OrfsViewContainer STD|EORF OrfsViewContainer EDGE|TSPur TxSpurViewContainer |ETSPur TxSpurViewContainer ")]
        [InlineData(ProductFamilyEnum.CXA, false, "TXP TxPowerViewContainer STD|WAV GsmWaveformViewContainer |EEVM EdgeEvmViewContainer |PFER PferViewContainer |PVT PvTViewContainer STD|EPVT PvTViewContainer EDGE")]
        [InlineData(ProductFamilyEnum.MXA, true, "TXP TxPowerViewContainer STD|WAV GsmWaveformViewContainer |MON GsmMonitorSpecViewContainer |EEVM EdgeEvmViewContainer |PFER PferViewContainer |EPVT PvTViewContainer EDGE|EORF OrfsViewContainer EDGE|ETSPur TxSpurViewContainer ")]
        public void EachMeasurementOfTheModeHasItsView(ProductFamilyEnum family, bool touch, string expected)
        {
            LicenseUtil.InstrumentProductFamily = family;
            EnumUtils.IsTouchUI = touch;
            GsmAppDisplay display = Show();

            // Cast throws if any view is not a ViewContainer; a null Mode gives the empty tag, so
            // entries such as WAV end in a space.
            Assert.Equal(expected, string.Join("|", display.Views.Cast<ViewContainer>().Select(v =>
                v.Measurement.Name + " " + v.GetType().Name + " " + (v.Mode == null ? "" : v.Mode == MeasMode.EDGE ? "EDGE" : "STD"))));
        }

        [Fact]
        public void ShownViewFollowsTheCurrentMeasurement()
        {
            GsmAppDisplay display = Show();
            // The mode starts on MON, so its monitor-spectrum view is the one shown first.
            Assert.IsType<GsmMonitorSpecViewContainer>(display.CurrentView);

            // Switching the measurement by SCPI makes the display replace the shown view with the
            // one it keeps for EPVT.
            m_mode.ScpiTree.Execute(":CONFigure:EPVT");

            ViewContainer view = Assert.IsAssignableFrom<ViewContainer>(display.CurrentView);
            Assert.Equal("EPVT", view.Measurement.Name);
        }

        [Fact]
        public void FrequencyKeyShowsCenterFreqAndArfcn()
        {
            GsmAppDisplay display = Show();
            // Mode Setup is shown first, so the check below proves that Frequency replaces the
            // current panel.
            display.PressModeSetup();

            display.PressFrequency();

            Assert.IsType<GsmFrequencyPanelInfo>(display.PanelBase.CurrentPanel);
            // 935.2 MHz is the mode's default center frequency and ARFCN 1 its default channel.
            Assert.Equal("Center Freq 935.2 MHz|ARFCN 1", Keys(display));
        }

        [Fact]
        public void ModeSetupOpensRadioAndDemodWithEdgeEvoKeysOff()
        {
            GsmAppDisplay display = Show();

            display.PressModeSetup();
            ModeSetupPanelInfo modeSetup = Assert.IsType<ModeSetupPanelInfo>(display.PanelBase.CurrentPanel);
            // Help contexts in order: the panel, Radio, Demod and Restore Mode Defaults; they are
            // set while the panel is built.
            Assert.Equal(new[] { 5520, 5521, 5522, 2307 }, new[] { modeSetup.HelpContext, modeSetup.RadioKey.HelpContext, modeSetup.DemodKey.HelpContext, modeSetup.RestoreModeDefaultsKey.HelpContext });
            Press(display, "Radio");
            // MC BTS Class is off because Edge Evo is disabled by default, as GsmApplicationTests
            // also checks.
            Assert.Equal("Device Bts|Num of Carriers 1|BTS Class SingleBts|MC BTS Class WideArea (off)", Keys(display));

            // Pressing Radio branched the column to the Radio panel, and Press only searches the
            // current panel, so Mode Setup is opened again before Demod.
            display.PressModeSetup();
            Press(display, "Demod");
            // Every Edge Evo key on the Demod panel is shown off; Burst Type and Mod Scheme stay
            // on.
            Assert.Equal("Burst Type One|Mod Scheme GMSK|HSR Mod Scheme GMSK (off)|HSR Pulse Shape Narrow (off)|NSR Pulse Shape Narrow (off)|AQPSK Auto Detect Off (off)|tan(AQPSK Alpha) 0 (off)", Keys(display));
        }

        [Fact]
        public void ExportPanelIsRegisteredAndRecallButtonsHidden()
        {
            GsmAppDisplay display = Show();

            // Building the display registers the Export panel for the GSM mode with the
            // save/recall service.
            Assert.IsType<SoappExportPanel>(InstrumentServiceProvider.GetService<ISaveRecallService>().GetPanel(SaveRecallPanelType.Export, "GSM"));
            RecallPanel recall = (RecallPanel)display.PanelBase.AppPanelProvider[typeof(RecallPanel)];
            // The display hides the Trace Update and Import Data buttons of the shared Recall
            // panel.
            Assert.False(recall.TraceUpdateButton.Visible);
            Assert.False(recall.ImportDataButton.Visible);
        }

        [Fact]
        public void PresetHoldsTheKeysThenBringsThemUpToDate()
        {
            GsmAppDisplay display = Show();
            display.PressModeSetup();
            Press(display, "Demod");
            // A SCPI change reaches the shown key at once, so Two is there before the preset.
            m_mode.ScpiTree.Execute(":SENS:CHAN:BURS TWO");
            Assert.StartsWith("Burst Type Two|", Keys(display));
            string keysDuringPreset = null;
            // The handler runs during the preset: it turns Burst Type off and records the keys
            // right then.
            m_mode.Presetting += (sender, e) =>
            {
                m_mode.DataDictionary.SafeGet<IParameter>("BurstType").Enabled = false;
                keysDuringPreset = Keys(display);
            };

            display.PressModePreset();

            // While Presetting runs, the Enabled change made in the handler is not shown yet,
            // though the value already reads One.
            Assert.StartsWith("Burst Type One|", keysDuringPreset);
            // Once the preset ends the keys are brought up to date, and Burst Type shows off.
            Assert.StartsWith("Burst Type One (off)|", Keys(display));
            // Later SCPI changes still refresh the keys, so nothing stays held after the preset.
            m_mode.ScpiTree.Execute(":SYNC:NORM:MOD PSK8");
            Assert.StartsWith("Burst Type One (off)|Mod Scheme Psk8|", Keys(display));
        }

        [Fact]
        public void ScpiChangeUpdatesTheShownRadioKey()
        {
            GsmAppDisplay display = Show();
            display.PressModeSetup();
            Press(display, "Radio");

            // Changing the device by SCPI updates the Radio panel that is already shown, without
            // any key being pressed.
            m_mode.ScpiTree.Execute(":RAD:DEV MS");

            Assert.StartsWith("Device Ms|", Keys(display));
        }
    }
}
