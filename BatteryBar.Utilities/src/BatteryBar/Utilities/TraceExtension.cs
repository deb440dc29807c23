using System.IO;
using System.Text;
using System.Web.Services.Protocols;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// Writes the SOAP messages of a marked web-service method to the debug log and passes them on
    /// unchanged.
    /// </summary>
    public class TraceExtension : SoapExtension
    {
        private Stream _wireStream;
        private Stream _chainedStream;
        private string _name;

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return ((TraceExtensionAttribute)attribute).Name;
        }

        public override object GetInitializer(System.Type serviceType)
        {
            return serviceType.Name;
        }

        public override void Initialize(object initializer)
        {
            _name = initializer as string;
        }

        public override Stream ChainStream(Stream stream)
        {
            _wireStream = stream;
            _chainedStream = new MemoryStream();
            return _chainedStream;
        }

        public override void ProcessMessage(SoapMessage message)
        {
            switch (message.Stage)
            {
                case SoapMessageStage.AfterSerialize:
                    // The message was written to our buffer: log it and send it on.
                    _chainedStream.Position = 0;
                    Log("request", _chainedStream);
                    _chainedStream.Position = 0;
                    _chainedStream.CopyTo(_wireStream);
                    break;
                case SoapMessageStage.BeforeDeserialize:
                    // The answer is on the wire: copy it to our buffer, log it, and let it be read.
                    _wireStream.CopyTo(_chainedStream);
                    _chainedStream.Position = 0;
                    Log("response", _chainedStream);
                    _chainedStream.Position = 0;
                    break;
            }
        }

        private void Log(string what, Stream stream)
        {
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            DebugLog.Log(DebugLog.LogLevel.Debug, "SOAP " + _name + " " + what + ": " + text);
        }
    }
}
