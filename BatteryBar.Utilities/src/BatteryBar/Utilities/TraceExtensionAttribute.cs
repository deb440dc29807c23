/*
 * Marks a web service method so the SOAP runtime runs TraceExtension around its calls. The
 * attribute only stores a name and a priority, and it reports TraceExtension as the extension type
 * to create.
 */
using System;
using System.Web.Services.Protocols;

namespace BatteryBar.Utilities
{
    [AttributeUsage(AttributeTargets.Method)]
    public class TraceExtensionAttribute : SoapExtensionAttribute
    {
        /// <summary>
        /// This stays 0 unless it is set, and it is the priority handed to the SOAP runtime.
        /// </summary>
        private int m_Priority;
        private string m_Name;

        public TraceExtensionAttribute(string name)
        {
            Name = name;
        }

        public override Type ExtensionType
        {
            get { return typeof (TraceExtension); }
        }

        public override int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
    }
}
