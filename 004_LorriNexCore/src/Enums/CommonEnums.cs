/*
 * Groups enums for client kind, connection state and platform inside one static class.
 */
namespace LorriNex.Core.Enums
{
    public static class CommonEnums
    {
        public enum CertManClientType
        {
            DesktopCertMan=0,
            JavaScriptHandler
        }

        public enum ConnectionTypes
        {
            WaitingForConnection = 0,
            Connected,
            Disconnected
        }

        public enum PlatformType
        {
            Windows=0,
            Debian,
            Mac,
            RedHat,
            Linux,
            Browser,
            /// <summary>
            /// Fixed at 99, apart from Windows through Browser, which run 0 to 5.
            /// </summary>
            UnknownLinux=99

        }
    }
}
