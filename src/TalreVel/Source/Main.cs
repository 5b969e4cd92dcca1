/*
 * Connects the main window to a MainManager and an AutorizationClass. Lifecycle, connection and
 * language calls go to the manager, and electronic-key calls go to the authorization object.
 * Construction loads the key settings from Settings\Exe\AuthorizationServerKey.txt under the
 * start-up path and routes the authorization object's dialogs to the window. Access-level resets
 * and new user passwords are queued in one shared BrilatoDevice_WriteDataParams and handed to the
 * device through Params4Write. Initialize runs either from the constructor when initialize is true
 * or later from the caller.
 */
using CommonNamespace;
using TalreVel.Brilato;
using static TalreVel.Brilato.BrilatoDevice;
using System;
using System.Text;
using System.Globalization;
using System.Windows;

namespace TalreVel.Source
{
    class Main
    {
        private MainWindow _mainWnd;
        private MainManager _mainManager;

        private AutorizationClass _auth;
        private AuthorizationKeySettings _authSettings;
        /// <summary>
        /// Shared by both write requests; each clears it before adding, so the device is handed
        /// only the latest request.
        /// </summary>
        private BrilatoDevice_WriteDataParams _writeDataParams;

        internal MainManager MainManager
        {
            get { return _mainManager; }
        }

        /// <summary>
        /// Built once from App.StartupPath when the object is created.
        /// </summary>
        private string _authSettingsPath = string.Format("{0}\\Settings\\Exe\\AuthorizationServerKey.txt", App.StartupPath);

        public Main(MainWindow mainWnd, AppSettings appSettings, bool initialize)
        {
            _mainWnd = mainWnd;

            _writeDataParams = new BrilatoDevice_WriteDataParams();
            _mainManager = new MainManager(_mainWnd, appSettings);

            // When Load returns null, default settings are created and saved, so the file is
            // present on the next start.
            if ((_authSettings = AuthorizationKeySettings.Load(_authSettingsPath)) == null)
            {
                _authSettings = new AuthorizationKeySettings();
                _authSettings.Save(_authSettingsPath);
            }
            if ((_auth = new AutorizationClass( _authSettings)) != null)
            {
                // Key-handling messages then appear through the window's MyMessageBox.
                _auth.callMyMessageBox = new AutorizationClass.MyMessageBoxDelegate(_mainWnd.MyMessageBox);
            }

            if (initialize)
                Initialize();
        }

        internal void Initialize()
        {
            _mainManager.Initialize();
        }

        internal void UnInitialize()
        {
            _mainManager.UnInitialize();
        }

        internal bool OpenConnection
        {
            get
            {
                return _mainManager.OpenConnection;
            }
            set
            {
                _mainManager.OpenConnection = value;
            }
        }

        internal void OnLanguageChanged(CultureInfo language)
        {
            _mainManager.OnLanguageChanged(language);
        }

        internal bool FindElectronicKey(bool findTech)
        {
            string strError = "";

            // findTech false accepts any key type other than None_KeyType, and true accepts only a
            // technological access key. The lookup's error text is discarded.
            if (!findTech)
            {
                //поиск любого ключа
                return !(_auth.FindAnyKey(ref strError) == AutorizationClass.KeyType.None_KeyType);
            }
            else
                return (_auth.FindTechAccessKey(ref strError));
        }

        internal bool CryptOnElectronicKey(byte[] array, int length,
            UInt16 devtype, UInt32 serial,
            StringByReference strerror)
        {
            bool bRet;
            string strTmp = "";

            // Technological flowmeters, judged by devtype, are encrypted with the tech access key,
            // which ignores devtype and serial. Other devices pass both to CryptAutorizationData.
            // length is cast to byte, so 260 would become 4.
            if (BrilatoDevice_Version.IsTechnologicalFlowmeter(devtype))
            {
                bRet = _auth.CryptDataTechAccessKey( array, (byte)length, ref strTmp);
                // strerror.Value receives the key routine's message in both branches.
                strerror.Value = strTmp;
            }
            else
            {
                bRet =  _auth.CryptAutorizationData( array, (byte)length, devtype,
                            serial, ref strTmp );
                strerror.Value = strTmp;
            }

            return bRet;
        }

        internal void ResetAccessLevel()
        {
            // Nothing changes unless the user answers Yes.
            if (MessageBox.Show(StringProvider.GetString("ConfigmationResetAccessLevel"), StringProvider.GetString("MessageBoxes_Confirmation"),
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                //сброс пароля пользователя
                this.MainManager.BrilatoDevice.StrUserPassword = "";

                //сброс авторизации пользователя
                BrilatoDevice_ParamsDescr.Param param = null;
                // The access level is reset by queuing a write of 0 to the AccessLevel parameter;
                // assigning Params4Write hands that list to the device.
                param = this.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.AccessLevel);
                _writeDataParams.Clear();
                _writeDataParams.Params4Write.Add(new BrilatoDevice_WriteData(param, (UInt16)0));
                this.MainManager.BrilatoDevice.Params4Write = _writeDataParams;
            }
        }

        internal void NewUserPassword()
        {
            int i;
            object objTmp = null;
            byte[] dt, arraywrite;
            string[] str = new string[2];

            if (_mainWnd != null)
            {
                // The first prompt asks for the password and the second for its confirmation. A
                // cancel or a non-string result at either prompt returns with nothing written.
                for (i = 0; i < 2; i++)
                {
                    objTmp = _mainWnd.RequestUserPassword(i == 0 ? StringProvider.GetString("UserPassword") : StringProvider.GetString("ConfirmUserPassword"),
                        StringProvider.GetString("NewPassword"), "");
                    if (objTmp != null && objTmp.GetType() == typeof(String))
                    {
                        str[i] = (string)objTmp;
                    }
                    else
                        //отмена смены пароля пользователя
                        return;
                }

                if (str[0].Equals(str[1]))
                {
                    BrilatoDevice_ParamsDescr.Param param = null;
                    param = this.MainManager.BrilatoDevice.Data.GetParam(BrilatoDevice_ParamsDescr.Param.tPublicType.UserPassword);

                    // The buffer has the parameter's length. The ASCII bytes are cut to fit or
                    // zero-padded, e.g. length 8 and "abc" gives 'a','b','c' followed by five
                    // zeros.
                    arraywrite = new byte[param.Length];
                    // objTmp still holds the confirmation entry, which equals str[0] at this
                    // point. Encoding.ASCII turns any non-ASCII character into '?'.
                    dt = System.Text.Encoding.ASCII.GetBytes((string)objTmp);
                    if (dt.Length > arraywrite.Length)
                        Array.Copy(dt, 0, arraywrite, 0, arraywrite.Length);
                    else
                        Array.Copy(dt, 0, arraywrite, 0, dt.Length);

                    // Clearing first drops any earlier queued write, such as an access-level
                    // reset, before the password is added.
                    _writeDataParams.Clear();
                    _writeDataParams.Params4Write.Add(new BrilatoDevice_WriteData(param, arraywrite));

                    this.MainManager.BrilatoDevice.Params4Write = _writeDataParams;
                }
                else
                    //уведомляем о расхождении паролей
                    MessageBox.Show(StringProvider.GetString("UserPasswordDoesntMatch"), StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
