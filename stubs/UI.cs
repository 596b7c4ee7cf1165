// Stand-in for the X-Series analyzer platform: the mode's view, the soft-key panels, the Recall and
// Export panels and the event hooks of the front panel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Agilent.SA.ExtensionModules;
using Agilent.SA.Measurements;
using Keysight.SA.Data;

namespace Agilent.SA.ExtensionModules
{
    public class InstrumentStyle
    {
        public Color BackColor { get; set; } = Color.Black;
    }
}

namespace Agilent.SA.Application.Controls
{
    public class RecallPanel : UserControl
    {
        public RecallPanel()
        {
            TraceUpdateButton = new Button { Text = "Trace Update" };
            ImportDataButton = new Button { Text = "Import Data" };
            Controls.Add(TraceUpdateButton);
            Controls.Add(ImportDataButton);
        }

        public Button TraceUpdateButton { get; }
        public Button ImportDataButton { get; }
    }

    /// <summary>
    /// The save/recall Export panel of a mode; the stand-in's measurements have no results to export.
    /// </summary>
    public class SoappExportPanel : UserControl
    {
        public SoappExportPanel(IDataDictionary dictionary, IApplication application)
        {
        }
    }
}

namespace Keysight.SCPI.UI.Controls.LccCcl
{
    /// <summary>
    /// Keeps event hooks and attaches or detaches them all at once; connected from the start.
    /// </summary>
    public class EventConnectionManager
    {
        private readonly List<Tuple<object, EventInfo, Delegate>> m_hooks = new List<Tuple<object, EventInfo, Delegate>>();

        public bool IsConnected { get; private set; } = true;

        public void Add(object source, string eventName, Delegate handler)
        {
            Tuple<object, EventInfo, Delegate> hook = Tuple.Create(source, source.GetType().GetEvent(eventName), handler);
            m_hooks.Add(hook);
            if (IsConnected)
            {
                hook.Item2.AddEventHandler(source, handler);
            }
        }

        public void ConnectEvents()
        {
            if (!IsConnected)
            {
                m_hooks.ForEach(h => h.Item2.AddEventHandler(h.Item1, h.Item3));
                IsConnected = true;
            }
        }

        public void DisconnectEvents()
        {
            if (IsConnected)
            {
                m_hooks.ForEach(h => h.Item2.RemoveEventHandler(h.Item1, h.Item3));
                IsConnected = false;
            }
        }
    }
}

namespace Agilent.SA.ExtensionModules.UI
{
    /// <summary>
    /// Names a soft-key panel and the arguments its constructor takes.
    /// </summary>
    public class SoftPanelActivationInfo
    {
        public SoftPanelActivationInfo(Type panelType, object[] arguments = null)
        {
            PanelType = panelType;
            Arguments = arguments;
        }

        public Type PanelType { get; }
        public object[] Arguments { get; }
    }

    /// <summary>
    /// A soft key: its label, and the parameter whose value it shows or the panel it opens.
    /// </summary>
    public class SoftKey
    {
        public SoftKey(string label, string parameterKey)
        {
            Label = label;
            ParameterKey = parameterKey;
        }

        public string Label { get; }
        public string ParameterKey { get; }
        public int HelpContext { get; set; }
        public SoftPanelActivationInfo BranchContext { get; set; }
    }

    public class PanelInfo
    {
        public int HelpContext { get; set; }
        public List<SoftKey> Keys { get; } = new List<SoftKey>();

        protected SoftKey AddKey(string label, string parameterKey)
        {
            SoftKey key = new SoftKey(label, parameterKey);
            Keys.Add(key);
            return key;
        }
    }

    /// <summary>
    /// The platform's Mode Setup panel; the EventHandler it is given may change its keys.
    /// </summary>
    public class ModeSetupPanelInfo : PanelInfo
    {
        public ModeSetupPanelInfo(EventHandler customize)
        {
            RadioKey = AddKey("Radio", null);
            DemodKey = AddKey("Demod", null);
            RestoreModeDefaultsKey = AddKey("Restore Mode Defaults", null);
            customize?.Invoke(this, EventArgs.Empty);
        }

        public SoftKey RadioKey { get; }
        public SoftKey DemodKey { get; }
        public SoftKey RestoreModeDefaultsKey { get; }
    }

    /// <summary>
    /// The soft-key column: shows the keys of the current panel with their parameters' values.
    /// </summary>
    public class PanelBase : FlowLayoutPanel
    {
        private readonly IDataDictionary m_dictionary;
        private readonly Dictionary<SoftKey, Button> m_buttons = new Dictionary<SoftKey, Button>();

        public PanelBase(IDataDictionary dictionary)
        {
            m_dictionary = dictionary;
            FlowDirection = FlowDirection.TopDown;
            Width = 170;
            AppPanelProvider = new Dictionary<Type, Control> { { typeof(RecallPanel), new RecallPanel() } };
        }

        public Dictionary<Type, Control> AppPanelProvider { get; }
        public PanelInfo CurrentPanel { get; private set; }

        public void SetContext(Type panelType)
        {
            SetContext(new SoftPanelActivationInfo(panelType));
        }

        public void SetContext(SoftPanelActivationInfo info)
        {
            CurrentPanel = (PanelInfo)Activator.CreateInstance(info.PanelType, info.Arguments);
            Controls.Clear();
            m_buttons.Clear();
            foreach (SoftKey key in CurrentPanel.Keys)
            {
                Button button = new Button { Width = 160, Height = 50, BackColor = SystemColors.Control };
                button.Click += (sender, e) => Press(key);
                m_buttons[key] = button;
                Controls.Add(button);
                UpdateKey(key);
            }
        }

        public void Press(SoftKey key)
        {
            if (key.BranchContext != null)
            {
                SetContext(key.BranchContext);
            }
        }

        /// <summary>
        /// Shows a key's parameter value and Enabled state as they are now.
        /// </summary>
        public void UpdateKey(SoftKey key)
        {
            IParameter parameter = key.ParameterKey == null ? null : m_dictionary.SafeGet<IParameter>(key.ParameterKey);
            m_buttons[key].Text = parameter == null ? key.Label : key.Label + Environment.NewLine + parameter;
            m_buttons[key].Enabled = parameter == null || parameter.Enabled;
        }
    }

    /// <summary>
    /// A mode's view: the current measurement's view beside the soft-key column.
    /// </summary>
    public class ApplicationView : UserControl
    {
        protected IApplication _application;

        private readonly Panel m_viewHost = new Panel { Dock = DockStyle.Fill };
        private readonly Dictionary<IMeasurement, Control> m_views = new Dictionary<IMeasurement, Control>();

        public ApplicationView()
        {
        }

        public ApplicationView(InstrumentStyle style, IApplication application)
        {
            _application = application;
            BackColor = style.BackColor;
            PanelBase = new PanelBase(application.DataDictionary) { Dock = DockStyle.Right };
            Controls.Add(m_viewHost);
            Controls.Add(PanelBase);
            application.MeasurementSwappedEvent += (sender, e) => ShowCurrentView();
        }

        public IApplication Application => _application;
        public IDataDictionary DataDictionary => _application.DataDictionary;
        public PanelBase PanelBase { get; }
        public ICollection<Control> Views => m_views.Values;
        public Control CurrentView => m_viewHost.Controls.Count > 0 ? m_viewHost.Controls[0] : null;

        /// <summary>
        /// The hardkeys that the host's front panel presses.
        /// </summary>
        public void PressFrequency()
        {
            ProcessFrequency();
        }

        public void PressModeSetup()
        {
            ProcessModeSetup();
        }

        public void PressModePreset()
        {
            _application.Preset(false);
        }

        protected void AddView(IMeasurement measurement, Type viewType, object[] arguments)
        {
            m_views[measurement] = (Control)Activator.CreateInstance(viewType, arguments);
            ShowCurrentView();
        }

        protected virtual void ProcessFrequency()
        {
        }

        protected virtual void ProcessModeSetup()
        {
        }

        private void ShowCurrentView()
        {
            Control view;
            if (m_views.TryGetValue(_application.CurrentMeasurement, out view) && view != CurrentView)
            {
                m_viewHost.Controls.Clear();
                m_viewHost.Controls.Add(view);
            }
        }
    }
}
