/*
 * Builds and runs the GSM application's display on top of ApplicationView. The main constructor
 * first creates one EventConnectionManager and passes it to the mode-setup utilities. It then
 * hooks the application's preset events, registers an export panel with save/recall, adds a view
 * for each measurement the application provides, and hides two recall-panel buttons. During a
 * preset the event manager is disconnected, and afterwards it is reconnected and soft-key states
 * are reset. The frequency and mode-setup hardkeys switch the soft-panel context, and the
 * mode-setup callback sets help IDs and the branch panels of its keys.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Agilent.SA.CommandProcessing;
using Agilent.SA.Data;
using Agilent.SA.ExtensionModules;
using Agilent.SA.ExtensionModules.Measurement;
using Agilent.SA.ExtensionModules.Services;
using Agilent.SA.ExtensionModules.UI;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.CombinedGsm;
using Agilent.SA.Measurements.EdgeEvm;
using Agilent.SA.Measurements.GmskPfer;
using Agilent.SA.Measurements.ListPowerStep;
using Agilent.SA.Measurements.MonitorSpectrum;
using Agilent.SA.Measurements.Orfs;
using Agilent.SA.Measurements.PvT;
using Agilent.SA.Measurements.TxPower;
using Agilent.SA.Measurements.TxSpur;
using Agilent.SA.Measurements.Waveform;
using Agilent.SA.Scpi;
using Agilent.SA.Utils;
using Keysight.SCPI.UI.Controls.LccCcl;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// Summary description for AppDisplay.
    /// </summary>
    public class GsmAppDisplay : ApplicationView
    {
        /// <summary>
        /// Passed to m_gsmModeSetupPanelUtils through its constructor, so both objects use the same
        /// manager. OnPresetting disconnects it and OnPresetted reconnects it.
        /// </summary>
        private EventConnectionManager m_eventConnectionManager;
        /// <summary>
        /// After events are reconnected, OnPresetted calls PresetKeyStates on this object.
        /// </summary>
        private GsmModeSetupPannelUtilities m_gsmModeSetupPanelUtils;

        /// <summary>
        /// Kept in a field after it is registered as the save/recall Export panel.
        /// </summary>
        private SoappExportPanel m_soappExportPanel;

        /// <summary>
        /// Required designer variable
        /// </summary>
        private Container components = null;

        /// <summary>
        /// Only builds the designer container. It creates no event manager or utilities, hooks no
        /// preset events and adds no views, so those fields stay null.
        /// </summary>
        public GsmAppDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GsmAppDisplay(InstrumentStyle theStyle, IApplication theApp)
            : base(theStyle, theApp)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Must exist before the utilities below, which receive it as a constructor argument.
            m_eventConnectionManager = new EventConnectionManager();
            m_gsmModeSetupPanelUtils = new GsmModeSetupPannelUtilities(DataDictionary, PanelBase, m_eventConnectionManager);

            // These two handlers form a pair: OnPresetting disconnects the events and OnPresetted
            // reconnects them.
            theApp.Presetting += OnPresetting;
            theApp.Presetted += OnPresetted;

            // These steps use DataDictionary, PanelBase and Application, which the base
            // constructor receives through theStyle and theApp.
            AddSaveRecallStuff();
            CreateMeasurementDisplay();
            InitializeRecallSoftPanel();
        }

        private void OnPresetting(object sender, EventArgs e)
        {
            // Disable acting on any meas result changed events
            // Expensive to recieve and process notification events from SCPI set commands during preset
            // Just disable the notification events during preset
            m_eventConnectionManager.DisconnectEvents();
        }

        private void OnPresetted(object sender, EventArgs e)
        {
            // Restore hooking of meas result changed events
            if (!m_eventConnectionManager.IsConnected)
            {
                // The IsConnected check skips ConnectEvents when the events are already connected,
                // for example when Presetted arrives without a disconnect before it.
                m_eventConnectionManager.ConnectEvents();
            }

            // Preset soft key states  
            m_gsmModeSetupPanelUtils.PresetKeyStates();
        }

        /// <summary>
        /// Add the save/recall stuff for our application
        /// </summary>
        private void AddSaveRecallStuff()
        {
            // The service is cast to ISaveRecallUI. A service that does not implement it throws
            // InvalidCastException here, and a null service fails at the Register call.
            ISaveRecallUI saveRecallUI = (ISaveRecallUI)InstrumentServiceProvider.GetService<ISaveRecallService>();

            // Create the Export panel
            m_soappExportPanel = new SoappExportPanel(DataDictionary, Application);

            // Register the Export Panel with Save/Recall
            saveRecallUI.Register(SaveRecallPanelType.Export, _application.Name, m_soappExportPanel);
        }

        /// <summary>
        /// Creates the framework for measurement and window displays
        /// </summary>
        private void CreateMeasurementDisplay()
        {
            // With no Application, no measurement views are added.
            if (Application != null)
            {
                // Reused for every lookup. A measurement is added only when GetMeasurement returns
                // non-null, so measurements the application lacks simply get no view.
                IMeasurement measurement;

                measurement = Application.GetMeasurement("TXP");
                if(measurement != null)
                {
                    // TxPower, PvT and Orfs containers get a MeasMode between this display and the
                    // activation info; the other containers do not. Every view's activation info
                    // names GsmFrequencyPanelInfo.
                    AddView(measurement, typeof(TxPowerViewContainer), new object[]{measurement, this,
                        MeasMode.STD,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("WAV");
                if(measurement != null)
                {
                    AddView(measurement, typeof(GsmWaveformViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("MON");
                if(measurement != null)
                {
                    AddView(measurement, typeof(GsmMonitorSpecViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("EEVM");
                if(measurement != null)
                {
                    AddView(measurement, typeof(EdgeEvmViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("PFER");
                if(measurement != null)
                {
                    AddView(measurement, typeof(PferViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("PVT");
                // PVT is skipped when EnumUtils.IsTouchUI is true, while EPVT below has no such
                // check.
                if (measurement != null && !EnumUtils.IsTouchUI)
                {
                    AddView(measurement, typeof(PvTViewContainer), new object[]{measurement, this,
                                                                                   MeasMode.STD,
                                                                                   new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("EPVT");
                if(measurement != null)
                {
                    // Uses the same container type as PVT; the only difference in the arguments is
                    // MeasMode.EDGE instead of MeasMode.STD.
                    AddView(measurement, typeof(PvTViewContainer), new object[]{measurement, this,
                                                                                   MeasMode.EDGE,
                                                                                   new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("ORFS");
                // ORFS is skipped on the touch UI, but EORF below is not.
                if(measurement != null && !EnumUtils.IsTouchUI)
                {
                    AddView(measurement, typeof(OrfsViewContainer), new object[]{measurement, this,
                        MeasMode.STD,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("EORF");
                if(measurement != null)
                {
                    AddView(measurement, typeof(OrfsViewContainer), new object[]{measurement, this,
                        MeasMode.EDGE,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("TSPur");
                // TSPur is skipped on the touch UI. ETSPur below uses the same container with the
                // same argument layout and no MeasMode.
                if(measurement != null && !EnumUtils.IsTouchUI)
                {
                    AddView(measurement, typeof(TxSpurViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("ETSPur");
                if(measurement != null)
                {
                    AddView(measurement, typeof(TxSpurViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("CGSM");
                if(measurement != null)
                {
                    AddView(measurement, typeof(CGsmViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }

                measurement = Application.GetMeasurement("LPSTep");
                if(measurement != null)
                {
                    AddView(measurement, typeof(GsmLPSViewContainer), new object[]{measurement, this,
                        new SoftPanelActivationInfo(typeof(GsmFrequencyPanelInfo))});
                }
            }
        }

        /// <summary>
        /// This function handles the response to frequency hardkey
        /// </summary>
        protected override void ProcessFrequency()
        {
            // Opens the same GsmFrequencyPanelInfo panel that each measurement view receives as
            // its activation info.
            PanelBase.SetContext(typeof(GsmFrequencyPanelInfo));
        }

        /// <summary>
        /// This function handles the response to mode setup hardkey
        /// </summary>
        protected override void ProcessModeSetup()
        {
            // OnModeSetupPanel is passed to the panel as an argument. The handler treats its
            // sender as the ModeSetupPanelInfo to configure.
            PanelBase.SetContext(new SoftPanelActivationInfo(typeof(ModeSetupPanelInfo), new object[] { new EventHandler(OnModeSetupPanel) }));
        }

        private void InitializeRecallSoftPanel()
        {
            // The as cast yields null when the provider has no RecallPanel or returns another
            // type; in that case no buttons are hidden.
            RecallPanel recallPanel = PanelBase.AppPanelProvider[typeof(RecallPanel)] as RecallPanel;
            if (recallPanel != null)
            {
                // NOTE: you can use the following lines to turn off specific controls on the panel
                recallPanel.TraceUpdateButton.Visible = false;
                recallPanel.ImportDataButton.Visible = false;
            }
        }

        private void OnModeSetupPanel(object sender, EventArgs ea)
        {
            // If the sender is not a ModeSetupPanelInfo, nothing is changed.
            ModeSetupPanelInfo modeSetupPanelInfo = sender as ModeSetupPanelInfo;
            if (modeSetupPanelInfo != null)
            {
                modeSetupPanelInfo.HelpContext = 5520;
                modeSetupPanelInfo.RadioKey.HelpContext = 5521;
                modeSetupPanelInfo.DemodKey.HelpContext = 5522;
                modeSetupPanelInfo.RestoreModeDefaultsKey.HelpContext = 2307;
                // The Radio and Demod keys branch to the GSM-specific radio and demod panels.
                modeSetupPanelInfo.RadioKey.BranchContext = new SoftPanelActivationInfo(typeof(GsmRadioPanelInfo));
                modeSetupPanelInfo.DemodKey.BranchContext = new SoftPanelActivationInfo(typeof(GsmDemodPanelInfo));
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Both constructors create components through InitializeComponent. The null check
            // covers a call made before that.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base class is disposed whether or not disposing is true.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
