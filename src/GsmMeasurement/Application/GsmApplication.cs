/*
 * Builds and runs the GSM application mode. Construction sets up mode-wide parameters. Initialize
 * then copies the platform table, records license state in that copy, creates only the
 * measurements the product family, UI and platform flags allow, registers them, picks a default,
 * and wires parameter sharing, dependencies and event handlers. The copied table is shared state:
 * keys such as FCMALicense and EdgeEvoLicense in it drive SetMeasurementLicense and
 * SetParameterStateForEdgeEvo, which run again after preset, state recall and license changes.
 * Preset and recall handlers also move the ARFCN limits, guarded by a flag that is raised while
 * data objects are preset.
 */
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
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
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Xsa.Measurement.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// Each measurement is kept in a field so license changes can enable or remove it after
    /// Initialize. A field stays null when Initialize skips that measurement for the current
    /// hardware or UI, so the registration and license code filter nulls out before using them.
    /// </summary>
    public class GsmApplication : ApplicationBase
    {
        #region Public consts
        /// <summary>
        /// Passed as the first argument when CalcDataCompPeak is built in InitializeComponent, so
        /// that helper is sized with the value 50.
        /// </summary>
        public const int MAX_NUM_OF_TRACE_INDEX = 50;

        /// <summary>
        /// Reserved value to be used to convert between the freqStep and divsToCenterFreq variables.
        /// </summary>
        public const double DIVS_TO_CENTER_FREQ_STEP = 1000.0;
        #endregion
        #region Private Variables        
        
        // All these properties are used to share info with measurement, etc. 
        private Hashtable m_platformDBItems = null;

        private CommonPreselectorCenter m_commonPreselCenter = null;                             //preselector tracking
        /// <summary>
        /// GMSK transmit power; the one measurement created on every product family, and the
        /// default on one-box testers.
        /// </summary>
        private TxPowerMeas m_txPowerGMSKMeasurement;
        /// <summary>
        /// Waveform exists on every family except the one-box testers and is the default when no
        /// monitor spectrum measurement was created.
        /// </summary>
        private GsmWaveformMeas m_waveformMeasurement = null;
        private GsmMonitorSpectrum m_monitorSpecMeasurement = null;
        private EdgeEvmMeasurement m_edgeEvmMeasurement;
        private PferMeas m_pferMeasurement = null;
        /// <summary>
        /// The two PvT fields share a type and differ only by the MeasMode passed in: the EDGE one
        /// is built on every family, the GMSK one only off one-box testers and off the touch UI.
        /// </summary>
        private PvTMeasurement m_pvtGmskMeasurement = null;
        private PvTMeasurement m_pvtEdgeMeasurement = null;
        /// <summary>
        /// GMSK ORFS is built with the "ORFS" name and EDGE ORFS with "EORF"; neither exists on the
        /// CXA family.
        /// </summary>
        private OrfsMeasurement m_gmskOrfsMeasurement;
        private OrfsMeasurement m_edgeOrfsMeasurement;
        /// <summary>
        /// The two spur measurements differ only by name ("TSPur" and "ETSPur"); both need a family
        /// other than CXA and ESA, and the GMSK one also needs a non-touch UI.
        /// </summary>
        private TxSpurMeasurement m_spurGmskMeasurement;
        private TxSpurMeasurement m_spurEdgeMeasurement;
        /// <summary>
        /// CGSM and LPS make up the list that GetFcmaMeasurements returns, so SetMeasurementLicense
        /// removes them whenever the FCMALicense flag is false.
        /// </summary>
        private GsmCombinedMeasurement m_cgsmMeasurement;
        private GsmListPowerStep m_lpsMeasurement;


        /// <summary>
        /// Built in InitializeComponent with MAX_NUM_OF_TRACE_INDEX; AddScpi attaches its SCPI
        /// commands.
        /// </summary>
        private CalcDataCompPeak m_calcDataCompPeak = null;
        /// <summary>
        /// Created and initialised during construction, so it already exists when Initialize passes
        /// it to DataCollector.Collect and when AddScpi adds its commands.
        /// </summary>
        private CalcClimitsFail m_calcClimitsFail = null;
        private BmtFreqImmActionUtilities m_bmtFreqImmActionUtilities = null;

        /// <summary>
        /// Enum parameter defaulting to FixedAtten; the value wraps around when stepped and is
        /// excluded from save and recall.
        /// </summary>
        private IEnumParameter m_optAttenMinClip = null;

        private IRelativeAmplitudeParameter m_peakToMeanRatio = null;

        /// <summary>
        /// Looked up from DataDictionary during Initialize; OnMeasurementSwitched sets it to true
        /// on every measurement swap.
        /// </summary>
        private IBooleanParameter m_calcClimitsFailResult = null;
        /// <summary>
        /// Read by SetParameterStateForEdgeEvo to choose which parameters to enable.
        /// GsmLicense_StateChanged sets it from the live license, and OnStateRecalled sets it from
        /// the EdgeEvoLicense flag in the platform table.
        /// </summary>
        private IBooleanParameter m_edgeEvoEnable = null;
        /// <summary>
        /// Immediate action stored in DataDictionary as "Preselector Center"; it gets a SCPI
        /// command only when IoUtils reports preselector SCPI as available.
        /// </summary>
        private ImmediateAction m_preselectorCenter = null;
        /// <summary>
        /// Raised by PresetDataObjects and cleared by OnPresetted after a factory preset.
        /// OnPresetting changes the ARFCN limits only while it is true.
        /// </summary>
        private bool m_gsmModePresetting = false;
        private IOnOffParameter m_noiseFloorExtension = null;
        /// <summary>
        /// Follows changes of m_noiseFloorExtension through EventsManager; per the note in
        /// InitializeComponent, it does not attach a handler of its own.
        /// </summary>
        private NoiseReducParamEvents m_noiseReducParamEvents = null;
        #endregion
        #region Constructor
        /// <summary>
        /// Runs before Initialize. InitializeComponent therefore has every parameter and helper it
        /// creates in place by the time Initialize collects data objects and AddScpi builds
        /// commands.
        /// </summary>
        public GsmApplication()
        {
            ApplicationName = "GSM";
            HelpContext = 3532;  //Help file id parameter.           
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// The order of steps matters here: the platform table must be read before the measurements
        /// are chosen, the measurements registered before licensing is applied, and m_edgeEvoEnable
        /// looked up before SetParameterStateForEdgeEvo reads it. measName goes only to
        /// SetDefaultOrSelectedMeasurement.
        /// </summary>
        public override void Initialize(IApplicationInfo appInfo, string measName)
        {
            //base.Initialize from ApplicationBase creates these members.
            base.Initialize(appInfo, measName);
            
            // The application version read here becomes the suffix of appPrefixName; for a version
            // string V the prefix is "Gsm.V", and every ConstructRelationWithMac call receives it.
            AssemblySettings appSettings = new AssemblySettings();
            string appver = appSettings["ApplicationVersion"];
            // Must run before the ListPowerStepMeasCanRun lookup below and before
            // SetMeasurementLicense, because both read m_platformDBItems, which stays null until
            // this call.
            GetPlatformInformation();
            string appPrefixName = "Gsm." + appver;

            MeasConfig gmskMeasConfig = new MeasConfig();
            // Baseband IQ support is switched on for TX power, EDGE EVM and PFER; the other
            // configs leave it at its default.
            gmskMeasConfig.SupportBBIQ = true;
            m_txPowerGMSKMeasurement = new TxPowerMeas(this, gmskMeasConfig, MeasMode.MeasGmsk);
            m_txPowerGMSKMeasurement.ConstructRelationWithMac(appPrefixName);
            // SweepAllowFft is true only on the CXA family, and HandlerSpan is
            // DIVS_TO_CENTER_FREQ_STEP there and 0 elsewhere. Every SetupHandler call in this
            // method passes the same five arguments.
            m_txPowerGMSKMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);

            MeasConfig eevmMeasConfig = new MeasConfig();
            eevmMeasConfig.SupportBBIQ = true;
            m_edgeEvmMeasurement = new EdgeEvmMeasurement("EEVM", this, eevmMeasConfig);
            m_edgeEvmMeasurement.ConstructRelationWithMac(appPrefixName);
            m_edgeEvmMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);

            MeasConfig pferMeasConfig = new MeasConfig();
            pferMeasConfig.SupportBBIQ = true;
            m_pferMeasurement = new PferMeas("PFER", this, pferMeasConfig);
            m_pferMeasurement.ConstructRelationWithMac(appPrefixName);
            m_pferMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);

            // EDGE PvT is created unconditionally, so it is registered on every branch below.
            m_pvtEdgeMeasurement = new PvTMeasurement("EPVT", this, new MeasConfig(), MeasMode.MeasEdge);
            m_pvtEdgeMeasurement.ConstructRelationWithMac(appPrefixName);
            m_pvtEdgeMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan,false,OnOffAuto.Off);

            // EDGE ORFS is skipped on the CXA family; shared components are enabled in its config,
            // as they are for GMSK ORFS and both spur measurements.
            if (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.CXA)
            {
                OrfsMeasConfig edgeOrfsConfig = new OrfsMeasConfig();
                edgeOrfsConfig.SupportSharedComponents = true;
                m_edgeOrfsMeasurement = new OrfsMeasurement("EORF", this, MeasMode.MeasEdge, edgeOrfsConfig);
                m_edgeOrfsMeasurement.ConstructRelationWithMac(appPrefixName);
                m_edgeOrfsMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);
            }

            // do not support waveform, pvt(gmsk), orfs(gmsk), and spur(gmsk) on NCP box tester.
            if (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.OneBoxTesterDreamCatcher && 
                LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.OneBoxTesterNcp)
            {
                // Everything in this branch runs only off one-box testers. Waveform is always
                // created here, which makes it a non-null fallback for the default measurement.
                WaveformMeasConfig waveMeasConfig = new WaveformMeasConfig();
                m_waveformMeasurement = new GsmWaveformMeas(this, waveMeasConfig);
                m_waveformMeasurement.ConstructRelationWithMac(appPrefixName);

                // Monitor spectrum is skipped on the CXA family, and then the default falls back
                // to waveform.
                if (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.CXA)
                {
                    //monitor spectrum
                    m_monitorSpecMeasurement = new GsmMonitorSpectrum(this, new MeasConfig());
                    m_monitorSpecMeasurement.ConstructRelationWithMac(appPrefixName);
                }

                // GMSK PvT is left null on the touch UI, and GMSK ORFS and GMSK spur follow the
                // same rule.
                if (!EnumUtils.IsTouchUI)
                {
                    m_pvtGmskMeasurement = new PvTMeasurement(this,new MeasConfig(), MeasMode.MeasGmsk);
                    m_pvtGmskMeasurement.ConstructRelationWithMac(appPrefixName);
                    m_pvtGmskMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);
                }

                // CXA excludes GMSK ORFS, both spur measurements and CGSM; for example, a CXA
                // without touch UI ends this branch with waveform, GMSK PvT and perhaps LPS.
                if (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.CXA)
                {
                    if (!EnumUtils.IsTouchUI)
                    {
                        OrfsMeasConfig orfsMeasConfig = new OrfsMeasConfig();
                        orfsMeasConfig.SupportSharedComponents = true;
                        m_gmskOrfsMeasurement = new OrfsMeasurement("ORFS", this, MeasMode.MeasGmsk, orfsMeasConfig);
                        m_gmskOrfsMeasurement.ConstructRelationWithMac(appPrefixName);
                        m_gmskOrfsMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);
                    }

                    // ESA keeps CGSM and GMSK ORFS but gets neither spur measurement.
                    if (LicenseUtil.InstrumentProductFamily != ProductFamilyEnum.ESA)
                    {
                        if (!EnumUtils.IsTouchUI)
                        {
                            MeasConfig gmskSpurMeasConfig = new MeasConfig();
                            gmskSpurMeasConfig.SupportSharedComponents = true;
                            m_spurGmskMeasurement = new TxSpurMeasurement("TSPur", this, gmskSpurMeasConfig);
                            m_spurGmskMeasurement.ConstructRelationWithMac(appPrefixName);
                        }
                        MeasConfig eevmSpurMeasConfig = new MeasConfig();
                        eevmSpurMeasConfig.SupportSharedComponents = true;
                        m_spurEdgeMeasurement = new TxSpurMeasurement("ETSPur", this, eevmSpurMeasConfig);
                        m_spurEdgeMeasurement.ConstructRelationWithMac(appPrefixName);
                    }

                    // CGSM is built whenever the family is not CXA; whether it stays listed
                    // depends on FCMALicense in SetMeasurementLicense.
                    m_cgsmMeasurement = new GsmCombinedMeasurement("CGSM", this, new MeasConfig());
                    m_cgsmMeasurement.ConstructRelationWithMac(appPrefixName);
                    m_cgsmMeasurement.SetupHandler(SweepAllowFft, true, HandlerSpan, false, OnOffAuto.Off);
                }


                // The entry is unboxed straight from the cloned platform table, so the key has to
                // be present and hold a bool for LPS to be considered at all.
                if ((bool)m_platformDBItems["ListPowerStepMeasCanRun"])
                {
                    m_lpsMeasurement = new GsmListPowerStep("LPSTep", this, new MeasConfig());
                    m_lpsMeasurement.ConstructRelationWithMac(appPrefixName);
                }

                // Registration goes through AddMeasurementIfExists, so measurements skipped above
                // for the family or UI are passed as null and silently left out.
                AddMeasurementIfExists(m_pvtEdgeMeasurement);
                AddMeasurementIfExists(m_edgeEvmMeasurement);
                AddMeasurementIfExists(m_edgeOrfsMeasurement);
                AddMeasurementIfExists(m_spurEdgeMeasurement);
                AddMeasurementIfExists(m_monitorSpecMeasurement);
                AddMeasurementIfExists(m_waveformMeasurement);
                AddMeasurementIfExists(m_pvtGmskMeasurement);
                AddMeasurementIfExists(m_pferMeasurement);
                AddMeasurementIfExists(m_gmskOrfsMeasurement);
                AddMeasurementIfExists(m_spurGmskMeasurement);
                AddMeasurementIfExists(m_txPowerGMSKMeasurement);
                AddMeasurementIfExists(m_cgsmMeasurement);
                AddMeasurementIfExists(m_lpsMeasurement);


                // Set the default measurement
                if (m_monitorSpecMeasurement != null)
                {
                    // Monitor spectrum is preferred as the default; measName is handed on with it
                    // for SetDefaultOrSelectedMeasurement to resolve.
                    SetDefaultOrSelectedMeasurement(m_monitorSpecMeasurement, measName);
                }
                else
                {
                    // Reached on the CXA family, where monitor spectrum was never created.
                    SetDefaultOrSelectedMeasurement(m_waveformMeasurement, measName);
                }
            }
            else
            {
                // One-box testers register five measurements. All five exist here, because these
                // families fail every CXA check above that would have skipped EDGE ORFS.
                AddMeasurementIfExists(m_pvtEdgeMeasurement);
                AddMeasurementIfExists(m_edgeEvmMeasurement);
                AddMeasurementIfExists(m_edgeOrfsMeasurement);               
                AddMeasurementIfExists(m_pferMeasurement);
                AddMeasurementIfExists(m_txPowerGMSKMeasurement);

                // Set the default measurement
                SetDefaultOrSelectedMeasurement(m_txPowerGMSKMeasurement, measName);
            }       
            
            // Uses the CalcClimitsFail helper created during construction; this happens before the
            // "Calculate Climits Fail" lookup a few lines below.
            DataCollector.Collect(m_calcClimitsFail, this, false, base.ScpiExtender);
            // Fills _sharingTable and hands it to StateSharing, before the data objects are
            // initialised by mode.
            ConfParameterSharing();
            InitializeDataObjectByMode();

            // SafeGet resolves these by key from DataDictionary. m_edgeEvoEnable has to be set
            // before SetParameterStateForEdgeEvo runs below, since that method reads its Value.
            m_calcClimitsFailResult = DataDictionary.SafeGet<IBooleanParameter>("Calculate Climits Fail");
            m_edgeEvoEnable = DataDictionary.SafeGet<IBooleanParameter>("Edge Evo Enable");

            // Dependency infos are added before the resolver's Init; in AddDependencyInfos the
            // radio device entry comes before the external-gain entry that names it as a
            // dependency.
            AddDependencyInfos();
            DependencyResolver.Init();
            this.MeasurementSwappedEvent += OnMeasurementSwitched;
            // This is the second "GSM" license subscription; GetPlatformInformation already
            // subscribed OnGsmLicenseStateChanged, and Dispose removes both.
            ILogicalLicenseHandler gsmLicenseHandler = LicenseHandlerHelper.GetLicenseHandler();
            gsmLicenseHandler.Subscribe("GSM", GsmLicense_StateChanged);

            // Applies the license and Edge Evo state once at startup; Preset,
            // GsmLicense_StateChanged and OnStateRecalled apply it again later.
            SetMeasurementLicense();
            SetParameterStateForEdgeEvo();

            // These four handlers are hooked last and are unhooked one by one in Dispose.
            Presetting += OnPresetting;
            Presetted += OnPresetted;
            StateRecalling += OnStateRecalling;
            StateRecalled += OnStateRecalled;
        }

        /// <summary>
        /// Lets Initialize pass every measurement field without testing each for null; a null
        /// argument adds nothing.
        /// </summary>
        private void AddMeasurementIfExists(IMeasurement measurement)
        {
            if (measurement != null)
            {
                this.AddMeasurement(measurement);
            }
           
        }

        /// <summary>
        /// True only on the CXA family; it is the first SetupHandler argument for every measurement
        /// that calls it.
        /// </summary>
        private bool SweepAllowFft
        {
            get
            {
                return LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.CXA;
            }
        }

        /// <summary>
        /// The CXA family gets DIVS_TO_CENTER_FREQ_STEP (1000.0) and every other family gets 0.
        /// </summary>
        private double HandlerSpan
        {
            get
            {
                if (LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.CXA)
                {
                    return DIVS_TO_CENTER_FREQ_STEP;  // do not want fine step
                }
                else
                {
                    return 0;  // keep red scallop smaller
                }
            }
        }

        #region General Control  //_____________________________________________________________________
        /// <summary>
        /// Called from the constructor; it uses _scpiExtender, DataDictionary and EventsManager
        /// from the base class to register mode-level parameters, the trigger state factory, the
        /// limit and peak helpers and noise floor extension.
        /// </summary>
        private void InitializeComponent()
        {
            ContinuousMode.SaveRecallType = SaveRecallType.FactoryPreset;
            m_peakToMeanRatio = AttenParamFactory.CreatePeakToAverageRatio(_scpiExtender, 0.1, false);

            m_optAttenMinClip = new EnumParameter<PowRfRangeOptCommandType>(true, null);
            m_optAttenMinClip.DefaultValue = PowRfRangeOptCommandType.FixedAtten;
            m_optAttenMinClip.DisabledErrorMessage = "";
            m_optAttenMinClip.FormatProvider = null;
            m_optAttenMinClip.Key = "Optimize Mechanical Atten Range";
            m_optAttenMinClip.Value = m_optAttenMinClip.DefaultValue;
            m_optAttenMinClip.WrapAround = true;
            m_optAttenMinClip.SaveRecallType = SaveRecallType.None;

            m_preselectorCenter = new ImmediateAction();
            DataDictionary.Add("Preselector Center", m_preselectorCenter);

            if (IoUtils.PreselScpiAvailable)
            {
                _scpiExtender.SetImmediateActionCommand(m_preselectorCenter, ScpiStrings.SensPowRfPcen);
            }

            using (StateFactoryManager sfm = new StateFactoryManager(DataDictionary, _scpiExtender))
            {
                sfm.Add(new ModeTriggerParamFactory(DataDictionary, _scpiExtender), true);
            }

            m_calcClimitsFail = new CalcClimitsFail(this);
            m_calcClimitsFail.InitializeDataObject();
            m_calcDataCompPeak = new CalcDataCompPeak(MAX_NUM_OF_TRACE_INDEX, true, this);

            m_gsmModePresetting = false;
            //Noise floor extension
            m_noiseFloorExtension = NoiseReducStateFactory.CreateNfeState(false);
            NoiseReducStateFactory.AddNfeScpi(_scpiExtender, m_noiseFloorExtension,null);
            // just want to monitor changes, not attach event handler
            m_noiseReducParamEvents = new NoiseReducParamEvents(m_noiseFloorExtension, EventsManager);
        }

        /// <summary>
        /// Acquire the platform data base, adjust the default center frequency and the license entries,
        /// and subscribe to license changes.
        /// </summary>
        private void GetPlatformInformation()
        {
            // The platform table comes from the system data service's dictionary, which is
            // separate from this application's DataDictionary.
            ISystemDataService systemDataService = InstrumentServiceProvider.GetService<ISystemDataService>();
            // The table is copied with Clone, a shallow copy in Hashtable, so the keys written
            // below go into the application's copy and leave the system table's entries as they
            // were.
            Hashtable platformDBItems = systemDataService.DataDictionary.SafeGet<Hashtable>("PlatformDatabase");

            //this means that we will be still using the DB value which will be the default for us
            m_platformDBItems = (Hashtable)platformDBItems.Clone();

            //snap to the valid center frequency
            double tempCF = FreqAdjUtilities.SnapToValidRFCenterFreq(935200000.00, m_platformDBItems);
            // Both default keys receive the same value: the fixed start frequency snapped by
            // FreqAdjUtilities against the platform table.
            m_platformDBItems["CFDefault"] = tempCF;
            m_platformDBItems["GsmCfDefault"] = tempCF;
            
            ILogicalLicenseHandler logicalHandler = LicenseHandlerHelper.GetLicenseHandler();

            // If the GSM license info is missing or its State is false, no license keys are
            // written, so IsFcmaLicensed and OnStateRecalled fall back to false through
            // ContainsKey.
            ILogicalLicenseInfo gsmLicenseInfo = logicalHandler.GetLicenseInfo("GSM");
            if (gsmLicenseInfo != null && gsmLicenseInfo.State == true)
            {
                m_platformDBItems["GsmApplicationLicense"] = gsmLicenseInfo;

                CheckLicenses(gsmLicenseInfo);
            }

            // OnGsmLicenseStateChanged keeps the license flags in m_platformDBItems current when
            // the GSM license changes after startup.
            logicalHandler.Subscribe("GSM", OnGsmLicenseStateChanged);

            // Publishes the application's copy, with its snapped defaults and license flags, under
            // the same key name it was read from.
            DataDictionary["PlatformDatabase"] = m_platformDBItems;

        }

        /// <summary>
        /// Writes the three license flags. When the info is null or its Property is not an
        /// ILicenseState&lt;GSMType&gt;, all three become false; otherwise each flag is asked from
        /// the license state.
        /// </summary>
        private void CheckLicenses(ILogicalLicenseInfo info)
        {
            // The null-conditional lets a null info fall into the all-false branch instead of
            // throwing.
            ILicenseState<GSMType> gsmLicense = info?.Property as ILicenseState<GSMType>;
            if (gsmLicense == null)
            {
                m_platformDBItems["EdgeEvoLicense"] = false;
                m_platformDBItems["EdgeEvoOscLicense"] = false;
                m_platformDBItems["FCMALicense"] = false;
            }
            else
            {
                // EdgeEvoOscLicense is filled from the same GSMType.EdgeEvo query as
                // EdgeEvoLicense, so the two always match after this method.
                m_platformDBItems["EdgeEvoLicense"] = gsmLicense.IsLicensed(GSMType.EdgeEvo);
                //this is for logical license only. The hw-based license doesn't need this.
                m_platformDBItems["EdgeEvoOscLicense"] = gsmLicense.IsLicensed(GSMType.EdgeEvo);

                m_platformDBItems["FCMALicense"] = gsmLicense.IsLicensed(GSMType.Fcma);
            }
        }

        /// <summary>
        /// Only LogicalLicenseChangedEventArgs is handled. An active license recomputes the flags
        /// through CheckLicenses; a null or inactive one clears EdgeEvoLicense and FCMALicense
        /// directly.
        /// </summary>
        private void OnGsmLicenseStateChanged(object sender, EventArgs e)
        {
            LogicalLicenseChangedEventArgs args = e as LogicalLicenseChangedEventArgs;
            if (args != null)
            {
                ILogicalLicenseInfo info = args.Info;
                if (info != null && info.State)
                {
                    CheckLicenses(info);
                }
                else
                {
                    m_platformDBItems["EdgeEvoLicense"] = false;
                    m_platformDBItems["FCMALicense"] = false;
                }
            }
        }

        /// <summary>
        /// Example for a non-one-box instrument without FCMA: the eleven-entry GSM list is enabled
        /// with nulls dropped, then CGSM and LPS are looked up and removed. On a one-box tester the
        /// FCMA list holds two nulls, so nothing is removed.
        /// </summary>
        private void SetMeasurementLicense()
        {
            bool fcmaLicense = IsFcmaLicensed();
            bool ncpOneBoxTester = LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.OneBoxTesterDreamCatcher ||
                LicenseUtil.InstrumentProductFamily == ProductFamilyEnum.OneBoxTesterNcp;           

            List<MeasurementBase> enableMeasurements = GetEnableMeasurements(fcmaLicense, ncpOneBoxTester);
            ArrayList enableMeas = new ArrayList();

            // Each instance is looked up again by Name through GetMeasurement, and that lookup
            // result is what goes into the ArrayList given to EnableMeasurements.
            List<IMeasurement> measToEnable = enableMeasurements
                .Where(x => x != null)
                .Select(x => GetMeasurement(x.Name)).ToList();
            measToEnable.ForEach(m => enableMeas.Add(m));

            EnableMeasurements(enableMeas);

            // Removal uses the same null filtering, since CGSM and LPS are null on families where
            // Initialize skipped them.
            if (!fcmaLicense)
            {
                List<MeasurementBase> measurementsToDisable = GetFcmaMeasurements();
                var measToDisable = measurementsToDisable
                   .Where(x => x != null)
                   .Select(x => GetMeasurement(x.Name))
                   .ToList();

                measToDisable.ForEach(RemoveMeasurement);

            }
        }
     
        /// <summary>
        /// Returns false when the table is null or has no FCMALicense key, which happens when the
        /// GSM license was inactive during GetPlatformInformation.
        /// </summary>
        private bool IsFcmaLicensed()
        {
            bool fcmaLicense = false;
            if (m_platformDBItems != null && m_platformDBItems.ContainsKey("FCMALicense"))
            {
                fcmaLicense = (bool)m_platformDBItems["FCMALicense"];
            }

            return fcmaLicense;
        }

        /// <summary>
        /// The one-box tester check comes first, so an FCMA license never adds CGSM or LPS there.
        /// </summary>
        private List<MeasurementBase> GetEnableMeasurements(bool fcmaLicense, bool isNcpOneBoxTester)
        {

            if (isNcpOneBoxTester)
            {
                return GetNcpOneBoxTesterMeasurements();
            }
            if (fcmaLicense)
            {
                return GetGsmMeasurementsWithFcma();
            }
            return GetGsmMeasurements();
        }

        /// <summary>
        /// Includes every GMSK and EDGE measurement plus monitor spectrum and waveform, but not
        /// CGSM or LPS; entries may be null and callers filter them.
        /// </summary>
        private List<MeasurementBase> GetGsmMeasurements()
        {
            return new List<MeasurementBase>
            {
                m_txPowerGMSKMeasurement,
                m_pvtGmskMeasurement,
                m_pferMeasurement,
                m_gmskOrfsMeasurement,
                m_spurGmskMeasurement,
                
                m_pvtEdgeMeasurement,
                m_edgeEvmMeasurement,
                m_edgeOrfsMeasurement,
                m_spurEdgeMeasurement,
                
                m_monitorSpecMeasurement,
                m_waveformMeasurement
            };
        }

        /// <summary>
        /// The full GSM list followed by CGSM and LPS.
        /// </summary>
        private List<MeasurementBase> GetGsmMeasurementsWithFcma()
        {
            var measurements = GetGsmMeasurements();
            measurements.AddRange(GetFcmaMeasurements());
            return measurements;
        }

        /// <summary>
        /// Also serves as the removal list when FCMALicense is false.
        /// </summary>
        private List<MeasurementBase> GetFcmaMeasurements()
        {
            return new List<MeasurementBase>
            {
                m_cgsmMeasurement,
                m_lpsMeasurement
            };

        }
        /// <summary>
        /// Matches the five measurements Initialize registers on one-box testers.
        /// </summary>
        private List<MeasurementBase> GetNcpOneBoxTesterMeasurements()
        {
            return new List<MeasurementBase>
            {
                m_txPowerGMSKMeasurement,
                m_pferMeasurement,
                m_pvtEdgeMeasurement,
                m_edgeEvmMeasurement,
                m_edgeOrfsMeasurement
                
            };

        }

        /// <summary>
        /// Every parameter is fetched by key on each call, so the method can run repeatedly, from
        /// Initialize, Preset, license changes and recall, and always works on the current
        /// dictionary objects.
        /// </summary>
        private void SetParameterStateForEdgeEvo()
        {
            IEnumParameter burstType = DataDictionary.SafeGet<IEnumParameter>("BurstType");
            GsmBurstType currentBurstType = (GsmBurstType)burstType.Value;
            IEnumParameter hsrPulseShapeFilterEnum = DataDictionary.SafeGet<IEnumParameter>("HsrPulseShapeFilter");
            IEnumParameter nsrPulseShapeFilterEnum = DataDictionary.SafeGet<IEnumParameter>("NsrPulseShapeFilter");
            IEnumParameter modSchemeParam = DataDictionary.SafeGet<IEnumParameter>("ModScheme");
            IBooleanParameter modSchemeAutoParam = DataDictionary.SafeGet<IBooleanParameter>("ModSchemeAuto");
            IEnumParameter modSchemeParamHsr = DataDictionary.SafeGet<IEnumParameter>("ModSchemeHsr");
            IBooleanParameter modSchemeAutoParamHsr = DataDictionary.SafeGet<IBooleanParameter>("ModSchemeHsrAuto");
            IEnumParameter parameterManualMethod = DataDictionary.SafeGet<IEnumParameter>("ManualMethod");
            IIntParameter numOfCarriers = DataDictionary.SafeGet<IIntParameter>("NumOfCarriers");
            IEnumParameter aqpskAutoDetParam = DataDictionary.SafeGet<IEnumParameter>("AqpskAutoDet");
            IDoubleParameter tanAqpskAlphaParam = DataDictionary.SafeGet<IDoubleParameter>("TanAqpskAlpha");
            IDoubleParameter aqpskScpir = DataDictionary.SafeGet<IDoubleParameter>("AqpskScpir");
            IEnumParameter btsClass = DataDictionary.SafeGet<IEnumParameter>("BtsClass");
            IBooleanParameter btsClassAuto = DataDictionary.SafeGet<IBooleanParameter>("BtsClassAuto");
            IEnumParameter mcBtsClass = DataDictionary.SafeGet<IEnumParameter>("MCBtsClass");
            IBooleanParameter mcBtsClassAuto = DataDictionary.SafeGet<IBooleanParameter>("MCBtsClassAutoDet");

            // With Edge Evo enabled, the high- and normal-symbol-rate filters, the HSR modulation
            // scheme and its auto flag, and the AQPSK parameters are enabled. The multi-carrier
            // BTS class pair follows IsEdgeEvoAndEnhancedCLicensed.
            if (m_edgeEvoEnable.Value)
            {
                // Both branches set the burst type default to One; only the disabled branch also
                // forces the current value.
                burstType.DefaultValue = GsmBurstType.One; //make sure everything gets factory preset by calling SetDefault()
                hsrPulseShapeFilterEnum.Enabled = true;
                nsrPulseShapeFilterEnum.Enabled = true;
                modSchemeParamHsr.Enabled = true;
                modSchemeAutoParamHsr.Enabled = true;
                aqpskAutoDetParam.Enabled = true;
                tanAqpskAlphaParam.Enabled = true;                
                mcBtsClass.Enabled = mcBtsClassAuto.Enabled = GsmCommonUtilities.IsEdgeEvoAndEnhancedCLicensed();
            }
            else
            {
                burstType.DefaultValue = GsmBurstType.One;
                // Burst types Two and Three are pushed back to the default One; type One and any
                // other value are left alone.
                if (currentBurstType == GsmBurstType.Two || currentBurstType == GsmBurstType.Three)
                    burstType.Value = burstType.DefaultValue;  //do not default in GSM Mode; check for no-licenses
                // A normal-rate scheme of Qam16 or Qam32 becomes GMSK; any other scheme is kept.
                if ((GsmModSchemeType)modSchemeParam.Value == GsmModSchemeType.Qam16 ||
                    (GsmModSchemeType)modSchemeParam.Value == GsmModSchemeType.Qam32)
                {
                    modSchemeParam.Value = GsmModSchemeType.GMSK;     //this cannot be changed with SetDefault so we do this.
                }
                hsrPulseShapeFilterEnum.Enabled = false;
                nsrPulseShapeFilterEnum.Enabled = false;
                modSchemeParamHsr.Enabled = false;
                modSchemeAutoParamHsr.Enabled = false;
                // The default reset sits between enabling and disabling the auto-detect parameter;
                // keep that order if these lines are moved.
                aqpskAutoDetParam.Enabled = true;  // since we can be in GSM mode with and without EvoLicense we need to make sure we proceed forward
                aqpskAutoDetParam.Value = aqpskAutoDetParam.DefaultValue;
                aqpskAutoDetParam.Enabled = false;
                tanAqpskAlphaParam.Enabled = false;
                // The carrier count is then forced to 1, which the BTS class check below relies
                // on.
                mcBtsClass.Enabled = mcBtsClassAuto.Enabled = false;
                //keep "Num Carriers" equal to "1"
                numOfCarriers.Value = 1;
            }
            // Example: BtsMs with three carriers becomes MultiBts, and with one carrier becomes
            // SingleBts. The auto flag is then set to true. Other class values are left alone.
            if ((GsmBtsClass)btsClass.Value == GsmBtsClass.BtsMs || (GsmBtsClass)btsClass.Value == GsmBtsClass.BtsBts)
            {
                btsClass.Value = numOfCarriers.Value > 1 ? GsmBtsClass.MultiBts : GsmBtsClass.SingleBts;
                btsClassAuto.Value = true;
            }
        }

        /// <summary>
        /// ExtGainEnumDepInfo is given RadioDeviceDepInfo as its dependency type, and the radio
        /// device info is added first.
        /// </summary>
        protected virtual void AddDependencyInfos()
        {
            DependencyResolver.Add(new RadioDeviceDepInfo(DataDictionary));   
            DependencyResolver.Add(new ExtGainEnumDepInfo(DataDictionary, new Type[] { typeof(RadioDeviceDepInfo) }));
        }

        /// <summary>
        /// The base tree and the init/pause/resume commands go in first, then the limit, peak and
        /// BWC trigger commands.
        /// </summary>
        protected override void AddScpi(ScpiTree theTree)
        {
            //Always call base 
            base.AddScpi(theTree);
            base.AddInitPauResCommands(theTree);

            m_calcClimitsFail.AddScpi(theTree);
            m_calcDataCompPeak.AddScpi(theTree);
            BwcTriggerCommands bwcTrigCommands = new BwcTriggerCommands(this);
            bwcTrigCommands.AddScpi(theTree);
        }

        /// <summary>
        /// The preamp external gain is disabled and the four MS/BTS gain and loss values enabled.
        /// Then the external gain enum is set from the radio device before base.DoStart runs.
        /// </summary>
        protected override void DoStart()
        {
            // set extgain parameter
            DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainPreampDb").Enabled = false;
            // for GSM use the enum
            DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainMsDb").Enabled = true;
            DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainBtsDb").Enabled = true;
            DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainMsLossDb").Enabled = true;
            DataDictionary.SafeGet<IRelativeAmplitudeParameter>("ExtGainBtsLossDb").Enabled = true;
            IEnumParameter extGainParam = DataDictionary.SafeGet<IEnumParameter>("ExtGainEnum");
            // The radio device parameter is fetched with SafeGetValue, while the other lookups
            // here use SafeGet.
            IEnumParameter<RadioDevice> radioDeviceParam = DataDictionary.SafeGetValue<IEnumParameter<RadioDevice>>("Radio Device");

            // MS selects ExtGain.Off and BTS selects ExtGain.Gain; any other device leaves the
            // enum at its current value.
            switch(radioDeviceParam.Value)
            {
                case RadioDevice.Ms:
                    // default for MS is down on the range table based on BGA or PGA.
                    extGainParam.Value = ExtGain.Off;
                    break;
                case RadioDevice.Bts:
                    // default for BTS is positive on the range table based on BGA or PGA
                    extGainParam.Value = ExtGain.Gain;
                    break;
                default:
                    break;              
            }

            base.DoStart();
        }
        #endregion

        /// <summary> Override Preset method to modify license. </summary>
        public override void Preset(bool ieee)
        {
            // base.Preset runs first; the measurement list and Edge Evo parameter state are then
            // reapplied from the current license flags.
            base.Preset(ieee);
            SetMeasurementLicense();
            SetParameterStateForEdgeEvo();
        }

        //overriding otherwise with SetDefault from EvoParameter it reverts to RC201
        public override void PresetDataObjects(IDataDictionary dictionary, SaveRecallType type)
        {
            // The flag is raised before base.PresetDataObjects, so the Presetting handler sees it
            // during a factory preset of data objects.
            m_gsmModePresetting = true;
            base.PresetDataObjects(dictionary, type);
        }
        #region Configure sharing table
        /// <summary>
        /// Each entry pairs a DataDictionary key with the SCPI path it is shared under. Entries
        /// with null or empty paths still take part in sharing, only without a command. The
        /// finished table goes to StateSharing.Configure.
        /// </summary>
        private void ConfParameterSharing()
        {

            #region General

            // Radio and channel entries use literal SCPI strings; the trigger, gating and input
            // entries further down use ScpiStrings constants.
            _sharingTable.Add("Radio Device", new SharingInfo("[:SENSe]:RADio:DEVice", null, true, true));
            _sharingTable.Add("RadioBand", new SharingInfo("[:SENSe]:RADio:STANdard:BAND", null, true, true));
            _sharingTable.Add("BTSType", new SharingInfo("[:SENSe]:RADio:DEVice:BASE[:TYPE]", null, true, true));
            _sharingTable.Add("FreqHoppingOn", new SharingInfo("[:SENSe]:RADio:CARRier:HOP", null, true, true));
            _sharingTable.Add("Carrier", new SharingInfo("[:SENSe]:RADio:CARRier[:TYPE]", null, true, true));
            _sharingTable.Add("PwrCtrlLvl", new SharingInfo("[:SENSe]:RADio:PCLevel", null, true, true));
            _sharingTable.Add("PwrCtrlLvlStateAutorange", new SharingInfo("[:SENSe]:RADio:PCLevel:AUTO", null, true, true));
            _sharingTable.Add("BurstAlign", new SharingInfo("[:SENSe]:SYNC:ALIGnment", null, true, true));
            _sharingTable.Add("CarrierBandpassFilter", new SharingInfo("[:SENSe]:RADio:CARRier:NUMBer", null, true, true));
            _sharingTable.Add("CarrierBandpassFilterAuto", new SharingInfo("[:SENSe]:RADio:CARRier:NUMBer:AUTO", null, true, true));
            _sharingTable.Add("RFSyncDelay", new SharingInfo("[:SENSe]:SYNC:BURSt:RFAMplitude:DELay", null, true, true));

            _sharingTable.Add("BurstSearchThreshold", new SharingInfo("[:SENSe]:SYNC:BURSt:STHReshold", null, true, true));

            _sharingTable.Add("NumOfCarriers", new SharingInfo("[:SENSe]:CHANnel:CARRier:COUNt", null, true, true));
            _sharingTable.Add("CarrierIntervalList", new SharingInfo("[:SENSe]:CHANnel:CARRier:LIST:INTerval", null, true, true));
            _sharingTable.Add("RefCarrier", new SharingInfo("[:SENSe]:CHANnel:CARRier:RCARrier", null, true, true));
            _sharingTable.Add("CarrierCouplingList", new SharingInfo("[:SENSe]:CHANnel:CARRier:LIST:COUPle", null, true, true));
            _sharingTable.Add("CarrierPwrPresentList", new SharingInfo("[:SENSe]:CHANnel:CARRier:LIST:PPResent", null, true, true));
            _sharingTable.Add("BtsClass", new SharingInfo("[:SENSe]:CHANnel:CARRier:BASE:CLASs", null, true, true));
            _sharingTable.Add("BtsClassAuto", new SharingInfo("[:SENSe]:CHANnel:CARRier:BASE:CLASs:AUTO", null, true, true));
            _sharingTable.Add("CarrierFreqAllocation", new SharingInfo("[:SENSe]:CHANnel:CARRier:FALLocation", null, true, true));
            _sharingTable.Add("CarrierFreqAllocBreakPoint", new SharingInfo("[:SENSe]:CHANnel:CARRier:FALLocation:NCONtiguous:ABPoint", null, true, true));
            _sharingTable.Add("CarrierFreqAllocSeparation", new SharingInfo("[:SENSe]:CHANnel:CARRier:FALLocation:NCONtiguous:FSEParation", null, true, true));

            // These array entries have no SCPI path and are shared by key alone, next to the list
            // entries that carry commands.
            _sharingTable.Add("CarrierCouplingArray", new SharingInfo(null, null, true, true));
            _sharingTable.Add("CarrierPwrPresentArray", new SharingInfo(null, null, true, true));
            _sharingTable.Add("CarrierIntervalArray", new SharingInfo(null, null, true, true));

            _sharingTable.Add("MCBtsClass", new SharingInfo("[:SENSe]:CHANnel:CARRier:BASE:MCCLass", null, true, true));
            _sharingTable.Add("MCBtsClassAutoDet", new SharingInfo("[:SENSe]:CHANnel:CARRier:BASE:MCCLass:AUTO", null, true, true));
            _sharingTable.Add("ARFCN", new SharingInfo("[:SENSe]:CHANnel:ARFCn", null, true, true));
            _sharingTable.Add("TimeSlot", new SharingInfo("[:SENSe]:CHANnel:SLOT", null, true, true));
            _sharingTable.Add("TimeSlotStateOn", new SharingInfo("[:SENSe]:CHANnel:SLOT:AUTO", null, true, true));
            _sharingTable.Add("BurstType", new SharingInfo("[:SENSe]:CHANnel:BURSt", null, true, true));
            _sharingTable.Add("TSC", new SharingInfo("[:SENSe]:CHANnel:TSCode", null, true, true));
            _sharingTable.Add("TSCStateAutoDet", new SharingInfo("[:SENSe]:CHANnel:TSCode:AUTO", null, true, true));

            #region Edge Evo
            _sharingTable.Add("HsrPulseShapeFilter", new SharingInfo("[:SENSe]:RADio:PSHape[:HSRate]", null, true, true));
            _sharingTable.Add("NsrPulseShapeFilter", new SharingInfo("[:SENSe]:RADio:PSHape:NSRate", null, true, true));
            _sharingTable.Add("UdefFilterCoeffsList", new SharingInfo("[:SENSe]:RADio:PSHape:NSRate:UDFilter", null, true, true));

            // Shared with an empty SCPI string, so the Edge Evo flag is shared without a command
            // of its own.
            _sharingTable.Add("Edge Evo Enable", new SharingInfo("", null, true, true));
            string sensePrefix = "[:SENSe]";
            // The prefixes combine by concatenation; for example, AqpskScpir shares
            // "[:SENSe]:SYNC:NORMal:MODulation:AQPSk:ALPHa:SCPir".
            string modSyncNormalPrefix = sensePrefix + ":SYNC:NORMal:MODulation";
            string modSyncHsrdPrefix = sensePrefix + ":SYNC:HSRate:MODulation";
            string syncConfMeth = sensePrefix + ":SYNC:CONFigure:METHod";

            _sharingTable.Add("AqpskScpir", new SharingInfo(modSyncNormalPrefix + ":AQPSk:ALPHa:SCPir", null, true, true));
            _sharingTable.Add("TanAqpskAlpha", new SharingInfo(modSyncNormalPrefix + ":AQPSk:ALPHa:ARCTan", null, true, true));
            _sharingTable.Add("AlphaOfAlphaQpsk", new SharingInfo(modSyncNormalPrefix + ":AQPSk:ALPHa", null, true, true));
            _sharingTable.Add("AqpskAutoDet", new SharingInfo(modSyncNormalPrefix + ":AUTO:AQPSk", null, true, true));
            _sharingTable.Add("ModScheme", new SharingInfo(modSyncNormalPrefix, null, true, true));
            _sharingTable.Add("ModSchemeAuto", new SharingInfo(modSyncNormalPrefix + ":AUTO", null, true, true));
            _sharingTable.Add("ModSchemeHsr", new SharingInfo(modSyncHsrdPrefix, null, true, true));
            _sharingTable.Add("ModSchemeHsrAuto", new SharingInfo(modSyncHsrdPrefix + ":AUTO", null, true, true));
            _sharingTable.Add("ManualMethod", new SharingInfo(syncConfMeth, null, true, true));

            _sharingTable.Add("Normal16qamTailBits1", new SharingInfo(modSyncNormalPrefix + ":QAM16:TB1", null, true, true));
            _sharingTable.Add("Normal16qamTailBits2", new SharingInfo(modSyncNormalPrefix + ":QAM16:TB2", null, true, true));
            _sharingTable.Add("Normal32qamTailBits1", new SharingInfo(modSyncNormalPrefix + ":QAM32:TB1", null, true, true));
            _sharingTable.Add("Normal32qamTailBits2", new SharingInfo(modSyncNormalPrefix + ":QAM32:TB2", null, true, true));

            _sharingTable.Add("HsrQpskTailBits1", new SharingInfo(modSyncHsrdPrefix + ":QPSK:TB1", null, true, true));
            _sharingTable.Add("HsrQpskTailBits2", new SharingInfo(modSyncHsrdPrefix + ":QPSK:TB2", null, true, true));
            _sharingTable.Add("Hsr16qamTailBits1", new SharingInfo(modSyncHsrdPrefix + ":QAM16:TB1", null, true, true));
            _sharingTable.Add("Hsr16qamTailBits2", new SharingInfo(modSyncHsrdPrefix + ":QAM16:TB2", null, true, true));
            _sharingTable.Add("Hsr32qamTailBits1", new SharingInfo(modSyncHsrdPrefix + ":QAM32:TB1", null, true, true));
            _sharingTable.Add("Hsr32qamTailBits2", new SharingInfo(modSyncHsrdPrefix + ":QAM32:TB2", null, true, true));
            #endregion

            //This is added by BMT since BMT should not change this.
            _sharingTable.Add("BmtARFCN", new SharingInfo("", null, true, true));
            // Like BmtARFCN above, these frequency-plan values are shared with empty SCPI strings.
            _sharingTable.Add("BmtFrequency", new SharingInfo("", null, true, true));
            _sharingTable.Add("ChannelSpacing", new SharingInfo("", null, true, true));
            _sharingTable.Add("TxRxSpacing", new SharingInfo("", null, true, true));
            _sharingTable.Add("UplinkReferenceFrequency", new SharingInfo("", null, true, true));
            _sharingTable.Add("ArfcnOffset", new SharingInfo("", null, true, true));
            #endregion


            //Frequency
            _sharingTable.Add("Center Frequency", new SharingInfo(ScpiStrings.SensFreqCent, null, true, true));
            // The step and step state keys are shared with the center frequency itself.
            _sharingTable.Add("Center Frequency Step", new SharingInfo(ScpiStrings.SensFreqCentStep, null, true, true));
            _sharingTable.Add("Center Frequency Step State", new SharingInfo(ScpiStrings.SensFreqCentStepAuto, null, true, true));

            //Trigger
            _sharingTable.Add("Video Trigger Level", new SharingInfo(ScpiStrings.TrigSeqVidLev, null, true, true));
            _sharingTable.Add("Video Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqVidSlop, null, true, true));
            _sharingTable.Add("Video Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqVidDel, null, true, true));
            _sharingTable.Add("Video Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqVidDelStat, null, true, true));
            _sharingTable.Add("Line Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqLineSlop, null, true, true));
            _sharingTable.Add("Line Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqLineDel, null, true, true));
            _sharingTable.Add("Line Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqLineDelStat, null, true, true));
            _sharingTable.Add("External Array Trigger Level", new SharingInfo(ScpiStrings.TrigSeqExtLev, null, true, true));
            _sharingTable.Add("External Array Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqExtSlop, null, true, true));
            _sharingTable.Add("External Array Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqExtDel, null, true, true));
            _sharingTable.Add("External Array Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqExtDelStat, null, true, true));
            _sharingTable.Add("External Array Trigger Zero Span Delay Comp", new SharingInfo(ScpiStrings.TrigSeqExtDelComp, null, true, true));
            _sharingTable.Add("RFBurst Trigger Level Abs", new SharingInfo(ScpiStrings.TrigSeqRfbLevAbs, null, true, true)); 
            _sharingTable.Add("RFBurst Trigger Level Type", new SharingInfo(ScpiStrings.TrigSeqRfbLevType, null, true, true));
            _sharingTable.Add("RFBurst Trigger Level Rel", new SharingInfo(ScpiStrings.TrigSeqRfbLevRel, null, true, true)); 
            _sharingTable.Add("RFBurst Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqRfbSlop, null, true, true));
            _sharingTable.Add("RFBurst Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqRfbDel, null, true, true));
            _sharingTable.Add("RFBurst Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqRfbDelStat, null, true, true));
            _sharingTable.Add("RFBurst Trigger Zero Span Delay Comp", new SharingInfo(ScpiStrings.TrigSeqRfbDelComp, null, true, true));
            _sharingTable.Add("RFBurst Trigger Freq Selectivity", new SharingInfo(ScpiStrings.TrigSeqRfbFselStat, null, true, true));
            _sharingTable.Add("Periodic Timer Period", new SharingInfo(ScpiStrings.TrigSeqFramPer, null, true, true));
            // This entry and GateMinFast use the three-argument SharingInfo constructor; the other
            // entries pass a null and two true flags.
            _sharingTable.Add("Periodic Timer Offset RUI",
                new SharingInfo(ScpiStrings.TrigSeqFramAdj, false, true));
            _sharingTable.Add("Periodic Timer Offset MUI",
                new SharingInfo(ScpiStrings.TrigSeqFramOffs, null, true, true));
            _sharingTable.Add("Periodic Timer Reset Offset Display", new SharingInfo(ScpiStrings.TrigSeqFramOffsDispRes, null, true, true));
            _sharingTable.Add("Periodic Timer Sync Source", new SharingInfo(ScpiStrings.TrigSeqFramSync, null, true, true));
            _sharingTable.Add("GateFrameSyncHoldoff", new SharingInfo(ScpiStrings.TrigSeqFramSyncHold, null, true, true));
            _sharingTable.Add("GateFrameSyncHoldoffState", new SharingInfo(ScpiStrings.TrigSeqFramSyncHoldStat, null, true, true));
            _sharingTable.Add("Periodic Timer Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqFramDel, null, true, true));
            _sharingTable.Add("Periodic Timer Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqFramDelStat, null, true, true));
            _sharingTable.Add("Protocol Event Delay", new SharingInfo(ScpiStrings.TrigSeqProtEvtDel, null, true, true));
            _sharingTable.Add("Protocol Event Delay State", new SharingInfo(ScpiStrings.TrigSeqProtEvtDelStat, null, true, true));
            _sharingTable.Add("Protocol ChanDetection Event Delay", new SharingInfo(ScpiStrings.TrigSeqProtChDetDel, null, true, true));
            _sharingTable.Add("Protocol ChanDetection Event Delay State", new SharingInfo(ScpiStrings.TrigSeqProtChDetDelStat, null, true, true));
            _sharingTable.Add("Protocol FrameAligned Event Delay", new SharingInfo(ScpiStrings.TrigSeqProtFrameDel, null, true, true));
            _sharingTable.Add("Protocol FrameAligned Event Delay State", new SharingInfo(ScpiStrings.TrigSeqProtFrameDelStat, null, true, true));
            _sharingTable.Add("Automatic Trigger Time", new SharingInfo(ScpiStrings.TrigSeqAtrTime, null, true, true));
            _sharingTable.Add("Automatic Trigger Time State", new SharingInfo(ScpiStrings.TrigSeqAtrStat, null, true, true));
            _sharingTable.Add("Trigger Holdoff", new SharingInfo(ScpiStrings.TrigSeqHold, null, true, true));
            _sharingTable.Add("Trigger Holdoff State", new SharingInfo(ScpiStrings.TrigSeqHoldStat, null, true, true));
            _sharingTable.Add("Trigger Holdoff Type", new SharingInfo(ScpiStrings.TrigSeqHoldType, null, true, true));
            // The RF burst and frame trigger bandwidth paths are literal strings rather than
            // ScpiStrings constants.
            _sharingTable.Add("RFBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH", null, true, true));
            _sharingTable.Add("RFBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:RFBurst:PATH:AUTO", null, true, true));
            _sharingTable.Add("Period Timer RfBurst Trigger Bandwidth", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH", null, true, true));
            _sharingTable.Add("Period Timer RfBurst Trigger Bandwidth Auto", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:PATH:AUTO", null, true, true));

            _sharingTable.Add("BBIQ Mag Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIqmLev, null, true, true)); 
            _sharingTable.Add("BBIQ Mag Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIqmSlop, null, true, true));
            _sharingTable.Add("BBIQ Mag Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIqmDel, null, true, true));
            _sharingTable.Add("BBIQ Mag Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIqmDelStat, null, true, true));
            _sharingTable.Add("BBIQ I Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIdemLev, null, true, true)); 
            _sharingTable.Add("BBIQ I Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIdemSlop, null, true, true));
            _sharingTable.Add("BBIQ I Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIdemDel, null, true, true));
            _sharingTable.Add("BBIQ I Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIdemDelStat, null, true, true));
            _sharingTable.Add("BBIQ Q Trigger Level", new SharingInfo(ScpiStrings.TrigSeqQdemLev, null, true, true));
            _sharingTable.Add("BBIQ Q Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqQdemSlop, null, true, true));
            _sharingTable.Add("BBIQ Q Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqQdemDel, null, true, true));
            _sharingTable.Add("BBIQ Q Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqQdemDelStat, null, true, true));
            _sharingTable.Add("BBIQ I Input Trigger Level", new SharingInfo(ScpiStrings.TrigSeqIinpLev, null, true, true));
            _sharingTable.Add("BBIQ I Input Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqIinpSlop, null, true, true));
            _sharingTable.Add("BBIQ I Input Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqIinpDel, null, true, true));
            _sharingTable.Add("BBIQ I Input Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqIinpDelStat, null, true, true));
            _sharingTable.Add("BBIQ Q Input Trigger Level", new SharingInfo(ScpiStrings.TrigSeqQinpLev, null, true, true));
            _sharingTable.Add("BBIQ Q Input Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqQinpSlop, null, true, true));
            _sharingTable.Add("BBIQ Q Input Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqQinpDel, null, true, true));
            _sharingTable.Add("BBIQ Q Input Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqQinpDelStat, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Level", new SharingInfo(ScpiStrings.TrigSeqAiqmLev, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Slope", new SharingInfo(ScpiStrings.TrigSeqAiqmSlop, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Delay", new SharingInfo(ScpiStrings.TrigSeqAiqmDel, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger Delay State", new SharingInfo(ScpiStrings.TrigSeqAiqmDelStat, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger CF", new SharingInfo(ScpiStrings.TrigSeqAiqmCent, null, true, true));
            _sharingTable.Add("BBIQ Aux Mag Trigger BW", new SharingInfo(ScpiStrings.TrigSeqAiqmBand, null, true, true));
            // Backplane, internal trigger and stepped-bucket entries are added by their helper
            // classes into the same table.
            BackplaneTriggerParamSharing.AddSharingInfo(_sharingTable);
            InternalTriggerParamSharing.AddSharingInfo(_sharingTable);
            SteppedBucketsParamSharing.AddSharingInfo(_sharingTable);

            //Attenuation

            _sharingTable.Add("Mechanical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAtt : string.Empty, null, true, true));
            // When IoUtils reports no attenuator, the attenuation entries are shared with an empty
            // path instead of their SCPI command.
            _sharingTable.Add("Mechanical Atten Auto", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttAuto : string.Empty, null, true, true));
            _sharingTable.Add("Electrical Atten", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEatt : string.Empty, null, true, true));
            _sharingTable.Add("Electrical Atten State", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEattStat : string.Empty, null, true, true));
            _sharingTable.Add("Pre-Adjust Atten", new SharingInfo(ScpiStrings.SensPowRfRangOptAtt, null, true, true));
            _sharingTable.Add("RF Input Range", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfRangAuto : string.Empty, null, true, true));
            _sharingTable.Add("Mechanical Atten Step Size", new SharingInfo(IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttStep : string.Empty, null, true, true));

            //Pre-Amp
            _sharingTable.Add("Internal Preamp", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainStat : string.Empty, null, true, true));
            // The preamp entries and the preselector adjust entry follow the same rule, using the
            // InternalPreampAvailable and PreselScpiAvailable flags.
            _sharingTable.Add("Internal Preamp Band", new SharingInfo(IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainBand : string.Empty, null, true, true));

            //Prea-Selector Scpi Available
            _sharingTable.Add("Preselector Adjust", new SharingInfo(IoUtils.PreselScpiAvailable ? ScpiStrings.SensPowRfPadj : string.Empty, null, true, true));

            _sharingTable.Add("IsBandZero", new SharingInfo("", null, true, true));
            _sharingTable.Add("FrontEnd Gain", new SharingInfo(ScpiStrings.ServPowFeGain, null, true, true));
            _sharingTable.Add("FrontEnd Gain Mode", new SharingInfo(ScpiStrings.ServPowFeGainMode, null, true, true));
            // The range and mixer offset entries get their commands only when RF input power
            // ranging is available.
            _sharingTable.Add("RangeInDbm", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRange : string.Empty, null, true, true));
            _sharingTable.Add("Mixer Level Offset", new SharingInfo(IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRangeMixOffset : string.Empty, null, true, true));

            //Gating
            _sharingTable.Add("GateState", new SharingInfo(ScpiStrings.SensSweEgatStat, null, true, true));
            _sharingTable.Add("GateView", new SharingInfo(ScpiStrings.SensSweEgatView, null, true, true));
            _sharingTable.Add("GateDelay", new SharingInfo(ScpiStrings.SensSweEgatDel, null, true, true));
            _sharingTable.Add("GateLength", new SharingInfo(ScpiStrings.SensSweEgatLeng, null, true, true));
            _sharingTable.Add("GateMethod", new SharingInfo(ScpiStrings.SensSweEgatMeth, null, true, true));
            _sharingTable.Add("GateSource", new SharingInfo(ScpiStrings.SensSweEgatSour, null, true, true));
            _sharingTable.Add("GateControl", new SharingInfo(ScpiStrings.SensSweEgatCont, null, true, true));
            _sharingTable.Add("GatePolarity", new SharingInfo(ScpiStrings.SensSweEgatPol, null, true, true));
            _sharingTable.Add("GateViewSweepTime", new SharingInfo(ScpiStrings.SensSweEgatTime, null, true, true));
            _sharingTable.Add("GateMinFast", new SharingInfo(ScpiStrings.SensSweEgatMinf, true, false));
            _sharingTable.Add("GateHoldoff", new SharingInfo(ScpiStrings.SensSweEgatHold, null, true, true));
            _sharingTable.Add("GateHoldoffAuto", new SharingInfo(ScpiStrings.SensSweEgatHoldAuto, null, true, true));
            _sharingTable.Add("GateDelayCompensation", new SharingInfo(ScpiStrings.SensSweEgateDelCompType, null, true, true));

            //BBIQ
            _sharingTable.Add("BBIQ Range Auto", new SharingInfo(ScpiStrings.SensVoltIqRangAuto, null, true, true));
            _sharingTable.Add("BBIQ Range QSameAsI", new SharingInfo(ScpiStrings.SensVoltIqMirr, null, true, true));
            _sharingTable.Add("BBIQ I Range", new SharingInfo(ScpiStrings.SensVoltIqIRangLev, null, true, true));
            _sharingTable.Add("BBIQ Q Range", new SharingInfo(ScpiStrings.SensVoltIqQRangLev, null, true, true));

            // The microwave path and preselector bypass paths depend on preselector SCPI
            // availability.
            _sharingTable.Add("Microwave Path Control", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PATH" : string.Empty, null, true, true));
            _sharingTable.Add("Microwave Preselector Bypass BWC", new SharingInfo(IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PRESelector[:STATe]" : string.Empty, null, true, true));
            // Configures sharing once, with every entry added above.
            StateSharing.Configure(this, _sharingTable);
        }
        #endregion
        /// <summary>
        /// Callback function from the license handler only be called when the iLoad(SW proteciton) license is changed.
        /// </summary>
        private void GsmLicense_StateChanged(object sender, EventArgs args)
        {
            // Only license change arguments update the Edge Evo flag; the measurement list and
            // parameter state are reapplied even when the cast fails.
            LogicalLicenseChangedEventArgs ilEventArgs = args as LogicalLicenseChangedEventArgs;
            if (ilEventArgs != null)
            {
                ILogicalLicenseInfo gsmLicenseInfo = ilEventArgs.Info;
                ILicenseState<GSMType> gsmLicense = gsmLicenseInfo?.Property as ILicenseState<GSMType>;

                // EdgeEvoEnable turns true only when the property is an ILicenseState<GSMType>
                // that licenses EdgeEvo; a null info or another property type gives false.
                if (gsmLicense != null && gsmLicense.IsLicensed(GSMType.EdgeEvo))
                {
                    m_edgeEvoEnable.Value = true;
                }
                else
                {
                    m_edgeEvoEnable.Value = false;
                }
                
            }
            // SetMeasurementLicense reads FCMALicense from the platform table, which
            // OnGsmLicenseStateChanged updates for the same license.
            SetMeasurementLicense();
            SetParameterStateForEdgeEvo();
        }


        /// <summary>
        /// On disposing, the four handlers hooked at the end of Initialize are removed, and both
        /// "GSM" license subscriptions are dropped when a handler is returned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MeasurementSwappedEvent -= OnMeasurementSwitched;
                Presetting -= OnPresetting;
                Presetted -= OnPresetted;
                StateRecalling -= OnStateRecalling;
                StateRecalled -= OnStateRecalled;
                ILogicalLicenseHandler gsmLicenseHandler = LicenseHandlerHelper.GetLicenseHandler();
                if (gsmLicenseHandler != null)
                {
                    // Removes the subscription made in GetPlatformInformation; the next line
                    // removes the one made in Initialize.
                    gsmLicenseHandler.UnSubscribe("GSM", OnGsmLicenseStateChanged);
                    gsmLicenseHandler.UnSubscribe("GSM", GsmLicense_StateChanged);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the "Calculate Climits Fail" result to true whenever the measurement is swapped.
        /// </summary>
        private void OnMeasurementSwitched(object sender, EventArgs e)
        {
            m_calcClimitsFailResult.Value = true;
        }

        private void OnPresetting(object sender, EventArgs e)
        {
            // The sender is unboxed as SaveRecallType flags, so a sender of any other type throws
            // here.
            SaveRecallType input = (SaveRecallType)sender;
            // The limits change only when the flags include FactoryPreset and the presetting flag
            // was raised by PresetDataObjects.
            if (((input & SaveRecallType.FactoryPreset) == SaveRecallType.FactoryPreset) && m_gsmModePresetting)
            {
                //Set ARFCN min value back to RC201 after preset completes
                IIntParameter p = DataDictionary.SafeGet<IIntParameter>("ARFCN");
                // This narrows ARFCN to 1–124; OnStateRecalling widens it to 1–885.
                p.MinValue = 1;
                p.MaxValue = 124;
            }
        }

        private void OnPresetted(object sender, EventArgs e)
        {
            // Any factory preset clears the flag, so the next factory preset narrows ARFCN only if
            // PresetDataObjects raises the flag again.
            SaveRecallType input = (SaveRecallType)sender;
            if ((input & SaveRecallType.FactoryPreset) == SaveRecallType.FactoryPreset)
            {
                m_gsmModePresetting = false;
            }
        }

        private void OnStateRecalling(object sender, EventArgs e)
        {
            //Set ARFCN min value back to instrument with SC209 after preset completes
            IIntParameter p = DataDictionary.SafeGet<IIntParameter>("ARFCN");
            // Widened before every recall, with no flag check, so a recalled ARFCN above 124 still
            // falls within the limits.
            p.MinValue = 1;
            p.MaxValue = 885;
        }

        private void OnStateRecalled(object sender, EventArgs e)
        {
            // A null table, a missing key or a false value all leave Edge Evo disabled, after
            // which the Evo parameter state is reapplied.
            if (m_platformDBItems != null && m_platformDBItems.ContainsKey("EdgeEvoLicense") &&
                (bool)m_platformDBItems["EdgeEvoLicense"])
            {
                m_edgeEvoEnable.Value = true;
            }
            else
            {
                m_edgeEvoEnable.Value = false;
            }
            SetParameterStateForEdgeEvo();
        }

        public override IMeasurement CurrentMeasurement
        {
            get { return base.CurrentMeasurement; }
            set
            {
                // A null assignment is ignored, so the current measurement stays as it was.
                if (value != null)
                    base.CurrentMeasurement = value;
            }
        }
    }
}
