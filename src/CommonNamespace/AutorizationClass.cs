using System;
using System.Windows;

namespace CommonNamespace
{
    /// <summary>
    /// The access-key check of the program, over the USB keys that Autorization talks to. An
    /// access key authorizes any flowmeter, a technological access key the technological ones. A
    /// server key hands the check to a key server, which is not part of this program: with only a
    /// server key plugged in the check is refused.
    /// </summary>
    internal class AutorizationClass
    {
        public enum KeyType
        {
            None_KeyType = 0,
            Access_KeyType,
            Server_KeyType,
            TechAccess_KeyType
        }

        public delegate MessageBoxResult MyMessageBoxDelegate(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon);

        /// <summary>
        /// Shows the refusal of the server check to the operator; nothing is shown when null.
        /// </summary>
        public MyMessageBoxDelegate callMyMessageBox;

        /// <summary>
        /// Length of the block a key is asked to encrypt to show that it is plugged in and answers.
        /// </summary>
        private const byte PROBE_LENGTH = 8;

        private Autorization _autorization = new Autorization();

        /// <summary>
        /// The USB keys need none of the settings.
        /// </summary>
        public AutorizationClass(AuthorizationKeySettings settings)
        {
        }

        private bool FindKey(Autorization.tType type, ref string strError)
        {
            return _autorization.CryptAutorizationData(new byte[PROBE_LENGTH], PROBE_LENGTH, type, ref strError);
        }

        public KeyType FindAnyKey(ref string strError)
        {
            if (FindKey(Autorization.tType.Access_AutorizationUsb, ref strError)) return KeyType.Access_KeyType;
            if (FindKey(Autorization.tType.Server_AutorizationUsb, ref strError)) return KeyType.Server_KeyType;
            if (FindKey(Autorization.tType.TechAccess_AutorizationUsb, ref strError)) return KeyType.TechAccess_KeyType;
            return KeyType.None_KeyType;
        }

        public bool FindTechAccessKey(ref string strError)
        {
            return FindKey(Autorization.tType.TechAccess_AutorizationUsb, ref strError);
        }

        /// <summary>
        /// Has the technological access key encrypt the first length bytes of array in place.
        /// </summary>
        public bool CryptDataTechAccessKey(byte[] array, byte length, ref string strError)
        {
            return _autorization.CryptAutorizationData(array, length, Autorization.tType.TechAccess_AutorizationUsb, ref strError);
        }

        /// <summary>
        /// Has the access key encrypt the first length bytes of array in place for the flowmeter
        /// devtype / serial. With no access key but a server key, the check is refused.
        /// </summary>
        public bool CryptAutorizationData(byte[] array, byte length, UInt16 devtype, UInt32 serial, ref string strError)
        {
            if (_autorization.CryptAutorizationData(array, length, Autorization.tType.Access_AutorizationUsb, ref strError))
                return true;

            string strServer = "";
            if (FindKey(Autorization.tType.Server_AutorizationUsb, ref strServer))
            {
                strError = string.Format(StringProvider.GetString("UsbAccessKey_ServerNotAvailable"), devtype, serial);
                if (callMyMessageBox != null)
                    callMyMessageBox(strError, StringProvider.GetString("MessageBoxes_Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return false;
        }
    }
}
