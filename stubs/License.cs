// Stand-in for the X-Series analyzer platform: the licence server. It always refuses: no setting,
// argument or class makes it grant a licence.
using System;
using System.Collections.Generic;
using Agilent.SA.LogicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenseInterfaces
{
    public enum GSMType
    {
        EdgeEvo,
        Fcma,
        EnhancedC
    }

    public interface ILogicalLicenseInfo
    {
        bool State { get; }
        object Property { get; }
    }

    public interface ILicenseState<T>
    {
        bool IsLicensed(T feature);
    }

    public class LogicalLicenseChangedEventArgs : EventArgs
    {
        public LogicalLicenseChangedEventArgs(ILogicalLicenseInfo info)
        {
            Info = info;
        }

        public ILogicalLicenseInfo Info { get; }
    }
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
    public interface ILogicalLicenseHandler
    {
        ILogicalLicenseInfo GetLicenseInfo(string name);
        void Subscribe(string name, EventHandler handler);
        void UnSubscribe(string name, EventHandler handler);
    }

    public static class LicenseHandlerHelper
    {
        private static readonly LogicalLicenseHandler s_handler = new LogicalLicenseHandler();

        public static ILogicalLicenseHandler GetLicenseHandler()
        {
            return s_handler;
        }
    }

    public class LogicalLicenseHandler : ILogicalLicenseHandler
    {
        private readonly Dictionary<string, EventHandler> m_subscribers = new Dictionary<string, EventHandler>();

        public ILogicalLicenseInfo GetLicenseInfo(string name)
        {
            return new RefusedLicense();
        }

        public void Subscribe(string name, EventHandler handler)
        {
            EventHandler handlers;
            m_subscribers.TryGetValue(name, out handlers);
            m_subscribers[name] = handlers + handler;
        }

        public void UnSubscribe(string name, EventHandler handler)
        {
            EventHandler handlers;
            if (m_subscribers.TryGetValue(name, out handlers))
            {
                m_subscribers[name] = handlers - handler;
            }
        }

        /// <summary>
        /// Tells the subscribers of a licence its (refused) state again.
        /// </summary>
        public void NotifySubscribers(string name)
        {
            EventHandler handlers;
            if (m_subscribers.TryGetValue(name, out handlers) && handlers != null)
            {
                handlers(this, new LogicalLicenseChangedEventArgs(GetLicenseInfo(name)));
            }
        }

        private class RefusedLicense : ILogicalLicenseInfo, ILicenseState<GSMType>
        {
            public bool State => false;
            public object Property => this;

            public bool IsLicensed(GSMType feature)
            {
                return false;
            }
        }
    }
}
