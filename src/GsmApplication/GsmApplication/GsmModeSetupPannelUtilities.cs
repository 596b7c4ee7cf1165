using System;
using System.Linq;
using Agilent.SA.ExtensionModules.UI;
using Keysight.SA.Data;
using Keysight.SCPI.UI.Controls.LccCcl;

namespace Agilent.SA.GSM
{
    /// <summary>
    /// Keeps the shown keys of the Radio and Demod panels in step with their parameters' values and Enabled states.
    /// </summary>
    public class GsmModeSetupPannelUtilities
    {
        private readonly PanelBase m_panelBase;

        public GsmModeSetupPannelUtilities(IDataDictionary dictionary, PanelBase panelBase, EventConnectionManager eventConnectionManager)
        {
            m_panelBase = panelBase;
            foreach (SoftKey key in new GsmRadioPanelInfo().Keys.Concat(new GsmDemodPanelInfo().Keys))
            {
                IParameter parameter = dictionary.SafeGet<IParameter>(key.ParameterKey);
                if (parameter != null)
                {
                    eventConnectionManager.Add(parameter, "Changed", new EventHandler(OnParameterChanged));
                }
            }
        }

        /// <summary>
        /// Brings every shown key up to date once after a preset, while the hooks were off.
        /// </summary>
        public void PresetKeyStates()
        {
            if (m_panelBase.CurrentPanel != null)
            {
                m_panelBase.CurrentPanel.Keys.ForEach(m_panelBase.UpdateKey);
            }
        }

        private void OnParameterChanged(object sender, EventArgs e)
        {
            string parameterKey = ((IParameter)sender).Key;
            if (m_panelBase.CurrentPanel != null)
            {
                m_panelBase.CurrentPanel.Keys.Where(k => k.ParameterKey == parameterKey).ToList().ForEach(m_panelBase.UpdateKey);
            }
        }
    }
}
