/*
 * Supplies the identity fields that go with each request to the game's services: app version,
 * user, device, current language and platform. Each public property calls its getter on every
 * read, so nothing is cached and a language change shows up in the next request. User and device
 * both come from BfgUDID, so they carry the same value, and the platform is fixed as "android".
 * MakeRequest bundles all five values into one JsonRequest.
 */
using System.Net.NetworkInformation;
using BfgUtils = Com.Dalrivel.Belvadex.Bfgutils.BfgUtils;

namespace Match.BFGServices
{
    public static class Identity
    {
        public static string Version => GetVersion();
        public static string User => GetUser();
        public static string Device => GetDevice();
        public static string Language => GetLanguage();
        public static string Platform => GetPlatform();

        private static string GetLanguage()
        {
            return Lime.Localization.GetCurrentLanguage();
        }

        private static string GetVersion()
        {
            return Application.GetBuiltInVersion();
        }

        private static string GetUser()
        {
            // The user identifier is the device identifier, so the "user" and "device" fields of
            // MakeRequest always match.
            return GetDevice();
        }

        private static string GetDevice()
        {
            return BfgUtils.BfgUDID();
        }

        private static string GetPlatform()
        {
            return "android";
        }

        private static string GetMacAddress()
        {
            string macAddress = string.Empty;

            // Only the first interface whose status is Up is read, because of the break below;
            // with no such interface the result stays empty.
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddress += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddress;
        }

        /// <summary>
        /// A request to the game's services that carries this identity.
        /// </summary>
        public static Json.JsonRequest MakeRequest()
        {
            return new Json.JsonRequest { { "version", Version }, { "user", User }, { "device", Device }, { "language", Language }, { "platform", Platform } };
        }
    }
}
