/*
 * Holds string keys for display text, and GetString turns one key into text by sending any
 * non-empty key on to TalreVel.App.GetString. Almost every constant's value is the exact text of
 * its own identifier. AppName and the five bare Toolbar_ keys are the only ones that differ, and
 * no two members share a value. Eight public static fields at the top are writable, while every
 * other key is const. No other state is kept, so nothing needs to be set up or called in any order
 * on this side, and the regions only group keys without changing any lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CommonNamespace
{
    /// <summary>
    /// The class has no access modifier, so it is internal and only its own assembly can name these
    /// keys. Every const is compiled into the code of that one assembly that uses it. The class is
    /// not static, so it can be instantiated, but every member is static and an instance reaches
    /// nothing extra.
    /// </summary>
    class StringProvider
    {
        /// <summary>
        /// OK through Defaults are mutable static fields, not const, so any code can reassign them
        /// at runtime. GetString(StringProvider.OK) sends whatever the field holds at that moment.
        /// Because they are fields, they cannot serve as switch case labels, attribute arguments or
        /// default parameter values, where C# requires a constant.
        /// </summary>
        public static string OK = "OK";
        public static string Cancel = "Cancel";
        public static string Abort = "Abort";
        public static string Retry = "Retry";
        public static string Ignore = "Ignore";
        /// <summary>
        /// Yes and No hold the bare words "Yes" and "No". BrilatoDevice_Lists_YesNo_Yes and
        /// BrilatoDevice_Lists_YesNo_No carry their full prefixes, so the two pairs are separate
        /// keys and their texts can be set apart.
        /// </summary>
        public static string Yes = "Yes";
        public static string No = "No";
        /// <summary>
        /// Defaults is the last of the eight writable fields. Everything declared after it is a
        /// compile-time constant whose value cannot change while the program runs.
        /// </summary>
        public static string Defaults = "Defaults";

        /// <summary>
        /// This key sits before GetString and away from the other keys, but placement inside the
        /// class has no effect. The value "MainMenuLanguage" is what reaches App.GetString whenever
        /// this constant is passed.
        /// </summary>
        public const string MainMenuLanguage = "MainMenuLanguage";

        /// <summary>
        /// Resolves a key to its display text. An empty key returns an empty string at once and
        /// never reaches App.GetString. Any other key goes to TalreVel.App.GetString unchanged,
        /// including one not declared in this class, and whatever that returns is returned as it
        /// is.
        /// </summary>
        public static string GetString(string tag)
        {
            // The empty check must run first, and it uses string.Equals, an ordinal comparison, so
            // only a zero-length tag is caught; a single space is passed on for lookup. A null tag
            // throws NullReferenceException here, because Equals is called on the tag itself, so
            // App.GetString is never reached.
            if (tag.Equals("")) return ""; return TalreVel.App.GetString(tag);
        }



        /// <summary>
        /// This is the only key before the toolbar group whose value differs from its identifier:
        /// GetString(StringProvider.AppName) sends "AppNameUser", not "AppName". A text search for
        /// the identifier will not show the string that App.GetString actually receives.
        /// </summary>
        public const string AppName = "AppNameUser";
        /// <summary>
        /// Callers compile against the identifier, but only the value string travels to
        /// App.GetString. Renaming a constant therefore leaves every lookup unchanged, while
        /// editing its string changes the key requested and every caller still compiles.
        /// </summary>
        public const string AppDescr = "AppDescr";
        public const string AppVersion = "AppVersion";
        public const string AppCompany = "AppCompany";
        public const string AppCopyright = "AppCopyright";
        public const string About = "About";
        /// <summary>
        /// GraphDrawing and GraphProperties are standalone keys. GraphProperties_CurveName and the
        /// other GraphProperties_ keys further down are separate strings, so giving text to this
        /// key gives none to those.
        /// </summary>
        public const string GraphDrawing = "GraphDrawing";
        public const string GraphProperties = "GraphProperties";
        /// <summary>
        /// OperationCompleted and ModemInitter_OperationComplete differ in both prefix and ending.
        /// They resolve to separate texts even though they read alike.
        /// </summary>
        public const string OperationCompleted = "OperationCompleted";
        public const string OperationFailed = "OperationFailed";
        /// <summary>
        /// UnknownConnectionType is a separate key from the three AppSettings_Connection_Type_
        /// choices and the ConnectionListTab_ keys. Each of them resolves on its own.
        /// </summary>
        public const string UnknownConnectionType = "UnknownConnectionType";
        public const string UnknownProtocolType = "UnknownProtocolType";
        /// <summary>
        /// ExitApplication is a separate key from MenuItemFile_Exit, so an exit prompt and a menu
        /// caption can carry different text.
        /// </summary>
        public const string ExitApplication = "ExitApplication";

        #region Modbus

        /// <summary>
        /// The Modbus exception keys share the ModbusException_ prefix and are plain strings. No
        /// number is tied to any of them in this class, so whichever code picks a key also decides
        /// which text appears.
        /// </summary>
        public const string ModbusException_UnknownException = "ModbusException_UnknownException";
        public const string ModbusException_NoError = "ModbusException_NoError";
        public const string ModbusException_IllegalFunction = "ModbusException_IllegalFunction";
        public const string ModbusException_IllegalDataAddress = "ModbusException_IllegalDataAddress";
        public const string ModbusException_IllegalDataValue = "ModbusException_IllegalDataValue";
        public const string ModbusException_SlaveDeviceFailure = "ModbusException_SlaveDeviceFailure";
        public const string ModbusException_Acknowledge = "ModbusException_Acknowledge";
        public const string ModbusException_SlaveDeviceBusy = "ModbusException_SlaveDeviceBusy";
        /// <summary>
        /// ModbusException_Empty1 and ModbusException_Empty2 are ordinary non-empty keys, and
        /// GetString sends them on like any other. This differs from an empty tag, which returns ""
        /// with no lookup.
        /// </summary>
        public const string ModbusException_Empty1 = "ModbusException_Empty1";
        public const string ModbusException_MemoryParityError = "ModbusException_MemoryParityError";
        public const string ModbusException_Empty2 = "ModbusException_Empty2";
        public const string ModbusException_GatewayPathAnavalible = "ModbusException_GatewayPathAnavalible";
        public const string ModbusException_GatewayTargetDeviceFailureToResponde = "ModbusException_GatewayTargetDeviceFailureToResponde";

        /// <summary>
        /// The ModbusLogicError_ keys form a second Modbus group with their own prefix. A logic
        /// error and a device exception therefore never share a key, even where their wording is
        /// close.
        /// </summary>
        public const string ModbusLogicError_UnknownFunction = "ModbusLogicError_UnknownFunction";
        public const string ModbusLogicError_UnknownFunctionInReply = "ModbusLogicError_UnknownFunctionInReply";
        public const string ModbusLogicError_WrongReplyFormat = "ModbusLogicError_WrongReplyFormat";
        public const string ModbusLogicError_WrongNumberOfBytesReceived = "ModbusLogicError_WrongNumberOfBytesReceived";

        #endregion

        #region Message

        /// <summary>
        /// There are four MessageBoxes_ keys, each its own string. GetString(MessageBoxes_Error)
        /// sends "MessageBoxes_Error" and cannot return the text set for MessageBoxes_Exception.
        /// </summary>
        public const string MessageBoxes_Exception = "MessageBoxes_Exception";
        public const string MessageBoxes_Information = "MessageBoxes_Information";
        public const string MessageBoxes_Confirmation = "MessageBoxes_Confirmation";
        public const string MessageBoxes_Error = "MessageBoxes_Error";

        #endregion

        #region Commands

        /// <summary>
        /// Commands_Connect, MenuItemActions_Connect and Toolbar_Connect are three distinct values.
        /// One action can be labelled differently in each place, and changing one text leaves the
        /// other two as they were.
        /// </summary>
        public const string Commands_Connect = "Commands_Connect";
        public const string Commands_Disconnect = "Commands_Disconnect";
        public const string Commands_DiagnosticsSetup = "Commands_DiagnosticsSetup";
        public const string Commands_UserPasswordSetup = "Commands_UserPasswordSetup";
        /// <summary>
        /// Commands_ResetAccesLevel and MenuItemActions_ResetAccessLevel are different strings as
        /// written, each resolved on its own. Passing one where the other is meant requests a
        /// different key.
        /// </summary>
        public const string Commands_ResetAccesLevel = "Commands_ResetAccesLevel";

        #endregion

        #region Parser

        /// <summary>
        /// This key has no prefix, like the keys at the top of the class. The enclosing region name
        /// plays no part in the string sent.
        /// </summary>
        public const string SerialPortDoesntExist = "SerialPortDoesntExist";

        #endregion

        #region Menu item

        #region Data

        /// <summary>
        /// Menu keys follow two levels: a bare MenuItemX key for a top menu and MenuItemX_Y for
        /// each entry under it. Each level is a separate lookup. GetString(MenuItemData_Clear)
        /// sends "MenuItemData_Clear", and GetString itself adds no fallback to the text of
        /// MenuItemData.
        /// </summary>
        public const string MenuItemData = "MenuItemData";
        public const string MenuItemData_Clear = "MenuItemData_Clear";
        public const string MenuItemData_SaveAs = "MenuItemData_SaveAs";

        #endregion

        #region File

        /// <summary>
        /// These are the File menu keys. MenuItemFile_Preview is separate from Window_PrintPreview
        /// further down, so a menu entry and a window title can be worded differently.
        /// </summary>
        public const string MenuItemFile = "MenuItemFile";
        public const string MenuItemFile_Exit = "MenuItemFile_Exit";
        public const string MenuItemFile_Print = "MenuItemFile_Print";
        public const string MenuItemFile_Preview = "MenuItemFile_Preview";

        #endregion

        #region View

        public const string MenuItemView = "MenuItemView";
        public const string MenuItemView_Monitor = "MenuItemView_Monitor";
        /// <summary>
        /// MenuItemView_Monitor and MenuItemView_MonitorTitle are two keys, so a menu caption and a
        /// title can differ. The second key is not derived from the first.
        /// </summary>
        public const string MenuItemView_MonitorTitle = "MenuItemView_MonitorTitle";
        public const string MenuItemView_Enlarge = "MenuItemView_Enlarge";
        public const string MenuItemView_Reduce = "MenuItemView_Reduce";

        #endregion

        #region Actions

        /// <summary>
        /// These are the Actions menu entries. The connect, diagnostics setup and access-level keys
        /// here are distinct from their Commands_ counterparts above and from
        /// ConfigmationResetAccessLevel further down.
        /// </summary>
        public const string MenuItemActions = "MenuItemActions";
        public const string MenuItemActions_Connect = "MenuItemActions_Connect";
        public const string MenuItemActions_DiagnosticsSetup = "MenuItemActions_DiagnosticsSetup";
        public const string MenuItemActions_ResetAccessLevel = "MenuItemActions_ResetAccessLevel";
        public const string MenuItemActions_NewUserPassword = "MenuItemActions_NewUserPassword";
        public const string MenuItemActions_ResetGraph = "MenuItemActions_ResetGraph";
        /// <summary>
        /// The two dynamic-range menu keys are separate from HARTCalibr_DynamicRangeSetup and
        /// HARTCalibr_DynamicRangeManually in the calibration groups. Menu text and calibration
        /// text are looked up independently.
        /// </summary>
        public const string MenuItemActions_SetDynamicRangeDefault = "MenuItemActions_SetDynamicRangeDefault";
        public const string MenuItemActions_SetDynamicRangeArbitrary = "MenuItemActions_SetDynamicRangeArbitrary";

        #endregion

        #region Settings

        /// <summary>
        /// MenuItemSettings_Parameters differs from AppSettings_Parameters, and
        /// MenuItemSettings_ConnectionList differs from ConnectionListCtrl_Title. Menu captions and
        /// dialog titles are therefore resolved apart.
        /// </summary>
        public const string MenuItemSettings = "MenuItemSettings";
        public const string MenuItemSettings_Parameters = "MenuItemSettings_Parameters";
        public const string MenuItemSettings_ConnectionList = "MenuItemSettings_ConnectionList";

        #endregion

        #region DB

        /// <summary>
        /// The keys in the DB region begin with MenuItemBrilatoData rather than with the region
        /// name. The value text, not the region, is what App.GetString receives.
        /// </summary>
        public const string MenuItemBrilatoData = "MenuItemBrilatoData";
        public const string MenuItemBrilatoData_Save = "MenuItemBrilatoData_Save";
        public const string MenuItemBrilatoData_OpenAndWrite = "MenuItemBrilatoData_OpenAndWrite";

        #endregion

        #region Help

        /// <summary>
        /// MenuItemHelp_About is one of three About-related keys, beside About and Toolbar_About.
        /// Each of the three resolves separately.
        /// </summary>
        public const string MenuItemHelp = "MenuItemHelp";
        public const string MenuItemHelp_About = "MenuItemHelp_About";
        public const string MenuItemHelp_QuickStart = "MenuItemHelp_QuickStart";

        #endregion

        #endregion

        #region Communication Channel

        /// <summary>
        /// These are the channel event keys. CommunicationChannel_Stop and
        /// CommunicationChannel_Disconnect stay apart from Toolbar_Stop and Commands_Disconnect, so
        /// a status message and a button caption are looked up independently.
        /// </summary>
        public const string CommunicationChannel_Stop = "CommunicationChannel_Stop";
        public const string CommunicationChannel_OpenAttempt = "CommunicationChannel_OpenAttempt";
        public const string CommunicationChannel_SetDTR = "CommunicationChannel_SetDTR";
        public const string CommunicationChannel_SetRTS = "CommunicationChannel_SetRTS";
        public const string CommunicationChannel_Opened = "CommunicationChannel_Opened";
        public const string CommunicationChannel_Disconnect = "CommunicationChannel_Disconnect";

        #endregion

        #region Transactions

        /// <summary>
        /// The transaction result keys use a lowercase f prefix with no underscore, and each value
        /// is the identifier itself; for example, GetString(fTimeout) sends "fTimeout". These six
        /// are different keys from Operation_Timeout, HARTCalibr_Timeout and
        /// UsbAccessKey_ReadTimeout.
        /// </summary>
        public const string fSuccess = "fSuccess";
        public const string fFail = "fFail";
        public const string fTimeout = "fTimeout";
        public const string fInterrupt = "fInterrupt";
        public const string fUnexpectedState = "fUnexpectedState";
        public const string fUnexpectedLength = "fUnexpectedLength";

        #endregion

        #region Queries

        /// <summary>
        /// These are the Queries_ keys. Queries_GetModbusOverHartFunction, near the end of the
        /// class, shares this prefix even though it sits in a later region.
        /// </summary>
        public const string Queries_GetVersion = "Queries_GetVersion";
        public const string Queries_GetAllParams = "Queries_GetAllParams";
        public const string Queries_GetMutableParams = "Queries_GetMutableParams";
        public const string Queries_GetDebugParams = "Queries_GetDebugParams";

        #endregion

        #region Connection status elements

        /// <summary>
        /// Connection status keys come in pairs: a bare state and a form ending in From, To or
        /// With. ConnectionStatus_ConnectedTo is its own lookup; GetString does not build it from
        /// ConnectionStatus_Connected.
        /// </summary>
        public const string ConnectionStatus_DisconnectedFrom = "ConnectionStatus_DisconnectedFrom";
        public const string ConnectionStatus_Disconnected = "ConnectionStatus_Disconnected";
        public const string ConnectionStatus_Connected = "ConnectionStatus_Connected";
        public const string ConnectionStatus_ConnectedTo = "ConnectionStatus_ConnectedTo";
        public const string ConnectionStatus_Paired = "ConnectionStatus_Paired";
        public const string ConnectionStatus_PairedWith = "ConnectionStatus_PairedWith";

        #endregion

        #region Status column elements

        /// <summary>
        /// Status_WriteExecute and Status_WriteExecuteLeft are two distinct keys. The second is not
        /// formed from the first at lookup.
        /// </summary>
        public const string Status_Conection = "Status_Conection";
        public const string Status_Success = "Status_Success";
        public const string Status_Failure = "Status_Failure";
        public const string Status_WriteExecute = "Status_WriteExecute";
        public const string Status_WriteExecuteLeft = "Status_WriteExecuteLeft";

        #endregion

        #region Register Modbus Information

        /// <summary>
        /// There are three ModbusInformation_ keys. GetString takes only the key, so the text it
        /// returns contains no register address or amount unless the returned text itself holds
        /// one.
        /// </summary>
        public const string ModbusInformation_ReadRegistersFromAddr = "ModbusInformation_ReadRegistersFromAddr";
        public const string ModbusInformation_WriteRegistersFromAddr = "ModbusInformation_WriteRegistersFromAddr";
        public const string ModbusInformation_RegistersAmount = "ModbusInformation_RegistersAmount";

        #endregion

        #region Messages

        /// <summary>
        /// Messages_ValueNotEntered and Messages_ValueNotChosen, declared much later in the
        /// Write2Device region, share this Messages_ prefix. Where they are declared does not
        /// change their values.
        /// </summary>
        public const string Messages_ReadParam = "Messages_ReadParam";
        public const string Messages_WriteParam = "Messages_WriteParam";
        public const string Messages_StartWriteParam = "Messages_StartWriteParam";
        public const string Messages_EndWriteParam = "Messages_EndWriteParam";
        /// <summary>
        /// Messages_InsufficientAccess and CalibrationProcess_InsufficientAccess are separate keys,
        /// so the two places can show different text for missing access rights.
        /// </summary>
        public const string Messages_InsufficientAccess = "Messages_InsufficientAccess";
        public const string Messages_ValueEquals = "Messages_ValueEquals";
        public const string Messages_HardwareProtectMustBeRemoved = "Messages_HardwareProtectMustBeRemoved";
        public const string Messages_ForTheParameterWithAddress = "Messages_ForTheParameterWithAddress";
        /// <summary>
        /// These two Messages_ElectronicKey keys differ from the ElectronicKey_ and UsbAccessKey_
        /// groups below, which have prefixes of their own.
        /// </summary>
        public const string Messages_ElectronicKeyNotFound = "Messages_ElectronicKeyNotFound";
        public const string Messages_ElectronicKeyUsageFail = "Messages_ElectronicKeyUsageFail";

        #endregion

        #region USB Access Key results

        /// <summary>
        /// There are seven UsbAccessKey_ result keys. UsbAccessKey_ReadTimeout and
        /// UsbAccessKey_ReadInterrupted are separate from the transaction keys fTimeout and
        /// fInterrupt.
        /// </summary>
        public const string UsbAccessKey_NotFound = "UsbAccessKey_NotFound";
        public const string UsbAccessKey_FailToOpenUSBConnection = "UsbAccessKey_FailToOpenUSBConnection";
        public const string UsbAccessKey_FailToWrite = "UsbAccessKey_FailToWrite";
        public const string UsbAccessKey_FoundSuccessfully = "UsbAccessKey_FoundSuccessfully";
        public const string UsbAccessKey_ReadInterrupted = "UsbAccessKey_ReadInterrupted";
        public const string UsbAccessKey_ReadTimeout = "UsbAccessKey_ReadTimeout";
        public const string UsbAccessKey_ReadError = "UsbAccessKey_ReadError";

        #endregion

        #region Diag setup

        /// <summary>
        /// These keys, grouped under the diagnostics setup region, carry no prefix. UserPassword
        /// and ConfirmUserPassword differ from the BrilatoParameters_ keys of the same endings.
        /// DiagnosticsSetup differs from Commands_DiagnosticsSetup and
        /// MenuItemActions_DiagnosticsSetup.
        /// </summary>
        public const string EnterValue = "EnterValue";
        public const string EnterPassword = "EnterPassword";
        public const string UserPassword = "UserPassword";
        public const string ConfirmUserPassword = "ConfirmUserPassword";
        public const string CurrentPassword = "CurrentPassword";
        public const string NewPassword = "NewPassword";
        public const string DiagnosticsSetup = "DiagnosticsSetup";
        public const string LocalComputerTime = "LocalComputerTime";

        #endregion

        #region App Settings

        /// <summary>
        /// Application settings keys nest by underscore: AppSettings_Connection names a section,
        /// AppSettings_Connection_Type a field in it, and AppSettings_Connection_Type_Direct one
        /// choice of that field. Each level is a full key, and GetString never splits or joins
        /// them, so changing one level's text changes one lookup only.
        /// </summary>
        public const string AppSettings_Parameters = "AppSettings_Parameters";
        public const string AppSettings_Common = "AppSettings_Common";
        public const string AppSettings_PrintLabel = "AppSettings_PrintLabel";
        public const string AppSettings_Connection = "AppSettings_Connection";
        public const string AppSettings_Connection_Type = "AppSettings_Connection_Type";
        /// <summary>
        /// AppSettings_Connection_CommPort, _BaudRate, _IPAddr, _IPPort, _Phone and _Protocol have
        /// matching ConnectionListCtrlProp_ keys further down. The two sets are different strings,
        /// so the labels in each place resolve independently.
        /// </summary>
        public const string AppSettings_Connection_CommPort = "AppSettings_Connection_CommPort";
        public const string AppSettings_Connection_BaudRate = "AppSettings_Connection_BaudRate";
        public const string AppSettings_Connection_IPAddr = "AppSettings_Connection_IPAddr";
        public const string AppSettings_Connection_IPPort = "AppSettings_Connection_IPPort";
        public const string AppSettings_Connection_Phone = "AppSettings_Connection_Phone";
        public const string AppSettings_Connection_Protocol = "AppSettings_Connection_Protocol";
        public const string AppSettings_Connection_ReadoutPeriod = "AppSettings_Connection_ReadoutPeriod";
        /// <summary>
        /// The three connection type choices are separate from the ConnectionListTab_ keys, which
        /// share the Direct, Modem and IP wording, and from UnknownConnectionType near the top.
        /// </summary>
        public const string AppSettings_Connection_Type_Direct = "AppSettings_Connection_Type_Direct";
        public const string AppSettings_Connection_Type_IpNet = "AppSettings_Connection_Type_IpNet";
        public const string AppSettings_Connection_Type_Modem = "AppSettings_Connection_Type_Modem";
        public const string AppSettings_ParameterNotChosen = "AppSettings_ParameterNotChosen";
        /// <summary>
        /// These are the graph settings keys. AppSettings_Graph_Drawing is distinct from the
        /// top-level GraphDrawing key, and the two subband keys are distinct from the
        /// GraphProperties_CurveParameterCurvesLeft and Right keys.
        /// </summary>
        public const string AppSettings_Graph = "AppSettings_Graph";
        public const string AppSettings_Graph_MinHistoryDepth = "AppSettings_Graph_MinHistoryDepth";
        public const string AppSettings_Graph_PointsOnGraph = "AppSettings_Graph_PointsOnGraph";
        public const string AppSettings_Graph_Drawing = "AppSettings_Graph_Drawing";
        public const string AppSettings_Graph_LeftSubband = "AppSettings_Graph_LeftSubband";
        public const string AppSettings_Graph_RightSubband = "AppSettings_Graph_RightSubband";
        /// <summary>
        /// The four AppSettings_EtalonFlow_EtalonN keys and the four
        /// GraphPropertiesDlg_DataSource_EtalonN keys are eight distinct strings, numbered 1 to 4
        /// in each set. The digit is part of the key text, not a number that GetString reads.
        /// </summary>
        public const string AppSettings_EtalonFlow = "AppSettings_EtalonFlow";
        public const string AppSettings_EtalonFlow_Readout = "AppSettings_EtalonFlow_Readout";
        public const string AppSettings_EtalonFlow_Etalon1 = "AppSettings_EtalonFlow_Etalon1";
        public const string AppSettings_EtalonFlow_Etalon2 = "AppSettings_EtalonFlow_Etalon2";
        public const string AppSettings_EtalonFlow_Etalon3 = "AppSettings_EtalonFlow_Etalon3";
        public const string AppSettings_EtalonFlow_Etalon4 = "AppSettings_EtalonFlow_Etalon4";
        /// <summary>
        /// These three keys contain the letters Freuencymeter, while the Frequencymeter_ group
        /// below spells it differently. A search for either spelling finds only its own set, and
        /// each value is sent exactly as written.
        /// </summary>
        public const string AppSettings_EtalonFlow_FreuencymeterIp = "AppSettings_EtalonFlow_FreuencymeterIp";
        public const string AppSettings_EtalonFlow_FreuencymeterKWeight = "AppSettings_EtalonFlow_FreuencymeterKWeight";
        public const string AppSettings_EtalonFlow_FreuencymeterChannelNo = "AppSettings_EtalonFlow_FreuencymeterChannelNo";
        public const string AppSettings_EtalonFlow_EtalonCalculation = "AppSettings_EtalonFlow_EtalonCalculation";
        public const string AppSettings_EtalonFlow_CalculationMaxError = "AppSettings_EtalonFlow_CalculationMaxError";
        public const string AppSettings_EtalonFlow_CalculationMaxPoints = "AppSettings_EtalonFlow_CalculationMaxPoints";
        /// <summary>
        /// ConstantUsage is followed by two UseConstant keys. AppSettings_Calibration_UseConstant
        /// further on is a different key again.
        /// </summary>
        public const string AppSettings_EtalonFlow_ConstantUsage = "AppSettings_EtalonFlow_ConstantUsage";
        public const string AppSettings_EtalonFlow_UseConstantLowPoint = "AppSettings_EtalonFlow_UseConstantLowPoint";
        public const string AppSettings_EtalonFlow_UseConstantHighPoint = "AppSettings_EtalonFlow_UseConstantHighPoint";
        /// <summary>
        /// These are the calibration settings keys. AppSettings_Calibration_EtalonFlow differs from
        /// the AppSettings_EtalonFlow section key. The three threshold keys differ from
        /// BrilatoParameters_Zero and from the bare Zero, Top and Bottom toolbar values.
        /// </summary>
        public const string AppSettings_Calibration = "AppSettings_Calibration";
        public const string AppSettings_Calibration_AverageSamplesCount = "AppSettings_Calibration_AverageSamplesCount";
        public const string AppSettings_Calibration_UseConstant = "AppSettings_Calibration_UseConstant";
        public const string AppSettings_Calibration_UseFrequencymeter = "AppSettings_Calibration_UseFrequencymeter";
        public const string AppSettings_Calibration_EtalonFlow = "AppSettings_Calibration_EtalonFlow";
        public const string AppSettings_Calibration_ConstantsEtalonDischarge = "AppSettings_Calibration_ConstantsEtalonDischarge";
        public const string AppSettings_Calibration_Average = "AppSettings_Calibration_Average";
        public const string AppSettings_Calibration_ConstantsAdcCodes = "AppSettings_Calibration_ConstantsAdcCodes";
        public const string AppSettings_Calibration_ThresholdZero = "AppSettings_Calibration_ThresholdZero";
        public const string AppSettings_Calibration_ThresholdBottom = "AppSettings_Calibration_ThresholdBottom";
        public const string AppSettings_Calibration_ThresholdTop = "AppSettings_Calibration_ThresholdTop";

        #endregion

        #region Brilato Device Parameters

        /// <summary>
        /// These are the device parameter name keys, and all share the BrilatoParameters_ prefix.
        /// Each value is its identifier text, so GetString(BrilatoParameters_SerialNumber) sends
        /// "BrilatoParameters_SerialNumber".
        /// </summary>
        public const string BrilatoParameters_DeviceType = "BrilatoParameters_DeviceType";
        public const string BrilatoParameters_SoftwareVersion = "BrilatoParameters_SoftwareVersion";
        public const string BrilatoParameters_HardwareVersion = "BrilatoParameters_HardwareVersion";
        public const string BrilatoParameters_SoftwareCRC = "BrilatoParameters_SoftwareCRC";
        /// <summary>
        /// SoftwareVersion, SoftwareVersionInt and SoftwareVersionNonMetrologic are three unrelated
        /// keys to GetString. Their shared stem creates no link between their texts.
        /// </summary>
        public const string BrilatoParameters_SoftwareVersionInt = "BrilatoParameters_SoftwareVersionInt";
        public const string BrilatoParameters_StatusRegister = "BrilatoParameters_StatusRegister";
        public const string BrilatoParameters_ACoef = "BrilatoParameters_ACoef";
        public const string BrilatoParameters_BCoef = "BrilatoParameters_BCoef";
        public const string BrilatoParameters_SoftwareVersionNonMetrologic = "BrilatoParameters_SoftwareVersionNonMetrologic";
        public const string BrilatoParameters_VersionTextInfo = "BrilatoParameters_VersionTextInfo";
        /// <summary>
        /// The three CharsAfterDot keys end in single letters, used as they stand. Each is its own
        /// key.
        /// </summary>
        public const string BrilatoParameters_CharsAfterDotA = "BrilatoParameters_CharsAfterDotA";
        public const string BrilatoParameters_CharsAfterDotB = "BrilatoParameters_CharsAfterDotB";
        public const string BrilatoParameters_CharsAfterDotI = "BrilatoParameters_CharsAfterDotI";
        public const string BrilatoParameters_HardwareStatus = "BrilatoParameters_HardwareStatus";
        /// <summary>
        /// BrilatoParameters_NamurMaskedValue differs from BrilatoParameters_DiagnosticsNamurMasked
        /// and DiagnosticsNamurNonMasked further on. All three resolve separately.
        /// </summary>
        public const string BrilatoParameters_NamurMaskedValue = "BrilatoParameters_NamurMaskedValue";
        public const string BrilatoParameters_Discharge = "BrilatoParameters_Discharge";
        public const string BrilatoParameters_ErrorCodeOld = "BrilatoParameters_ErrorCodeOld";
        public const string BrilatoParameters_IntergalPlus = "BrilatoParameters_IntergalPlus";
        public const string BrilatoParameters_IntergalMinus = "BrilatoParameters_IntergalMinus";
        public const string BrilatoParameters_NarabotkaTime = "BrilatoParameters_NarabotkaTime";
        /// <summary>
        /// BrilatoParameters_AdcCode and BrilatoParameters_AdcCodeNotFiltered are separate keys,
        /// and so are ShortcircuitAdc and ADCImitation. Their differing letter case is kept in the
        /// values exactly as written.
        /// </summary>
        public const string BrilatoParameters_AdcCode = "BrilatoParameters_AdcCode";
        public const string BrilatoParameters_NarabotkaTimeError = "BrilatoParameters_NarabotkaTimeError";
        public const string BrilatoParameters_WaterResist = "BrilatoParameters_WaterResist";
        public const string BrilatoParameters_AdcCodeNotFiltered = "BrilatoParameters_AdcCodeNotFiltered";
        public const string BrilatoParameters_CoilInductivity = "BrilatoParameters_CoilInductivity";
        /// <summary>
        /// CoilCurrent, CoilCurrentDuringCalibr and InductorCurrent are three separate parameter
        /// keys. GraphPropertiesDlg_DataSource_InductorCurrent is a fourth, distinct key.
        /// </summary>
        public const string BrilatoParameters_CoilCurrent = "BrilatoParameters_CoilCurrent";
        public const string BrilatoParameters_CoilResistance = "BrilatoParameters_CoilResistance";
        public const string BrilatoParameters_PowerVoltage = "BrilatoParameters_PowerVoltage";
        public const string BrilatoParameters_CoilTemperature = "BrilatoParameters_CoilTemperature";
        public const string BrilatoParameters_CoilCurrentDuringCalibr = "BrilatoParameters_CoilCurrentDuringCalibr";
        /// <summary>
        /// BrilatoParameters_AccessLevel names the parameter. The five BrilatoDevice_AccessLevel_
        /// keys further down are separate strings for its possible states.
        /// </summary>
        public const string BrilatoParameters_AccessLevel = "BrilatoParameters_AccessLevel";
        public const string BrilatoParameters_AuthorizationArray = "BrilatoParameters_AuthorizationArray";
        public const string BrilatoParameters_UserPassword = "BrilatoParameters_UserPassword";
        public const string BrilatoParameters_ConfirmUserPassword = "BrilatoParameters_ConfirmUserPassword";
        /// <summary>
        /// The Q1, U1, Q2 and U2 suffixes are used as they stand. The digits belong to the key
        /// text, so GetString(BrilatoParameters_Q2) sends "BrilatoParameters_Q2".
        /// </summary>
        public const string BrilatoParameters_Q1 = "BrilatoParameters_Q1";
        public const string BrilatoParameters_U1 = "BrilatoParameters_U1";
        public const string BrilatoParameters_Q2 = "BrilatoParameters_Q2";
        public const string BrilatoParameters_U2 = "BrilatoParameters_U2";
        public const string BrilatoParameters_Zero = "BrilatoParameters_Zero";
        /// <summary>
        /// The two RTCCorrection keys and RTCBcd and RTCBin further on are separate from the four
        /// BrilatoParameters_TimeCorrection keys declared in the device type region.
        /// </summary>
        public const string BrilatoParameters_RTCCorrectionLimit = "BrilatoParameters_RTCCorrectionLimit";
        public const string BrilatoParameters_RTCCorrectionValue = "BrilatoParameters_RTCCorrectionValue";
        public const string BrilatoParameters_ComparatorF1 = "BrilatoParameters_ComparatorF1";
        public const string BrilatoParameters_ComparatorF2 = "BrilatoParameters_ComparatorF2";
        /// <summary>
        /// BrilatoParameters_NetAddress, ConnectionListCtrl_NetAddress and
        /// ConnectionListCtrlProp_NetAddr are three distinct values. The same address can be
        /// labelled differently in each place.
        /// </summary>
        public const string BrilatoParameters_NetAddress = "BrilatoParameters_NetAddress";
        public const string BrilatoParameters_MeasuringPeriodBattery = "BrilatoParameters_MeasuringPeriodBattery";
        public const string BrilatoParameters_MeasuringPeriodExtPower = "BrilatoParameters_MeasuringPeriodExtPower";
        public const string BrilatoParameters_MagnitSensitivityThreshold = "BrilatoParameters_MagnitSensitivityThreshold";
        /// <summary>
        /// BrilatoParameters_F1Type and F2Type differ from HARTCalibr_ReadFlowmeterF1Type,
        /// HARTCalibr_WriteFlowmeterF1Type and their F2 counterparts. Each resolves on its own.
        /// </summary>
        public const string BrilatoParameters_F1Type = "BrilatoParameters_F1Type";
        public const string BrilatoParameters_F2Type = "BrilatoParameters_F2Type";
        /// <summary>
        /// ImpulseWeight and ImpulseWeightTemporary are two keys; the longer one is not built from
        /// the shorter at lookup.
        /// </summary>
        public const string BrilatoParameters_ImpulseWeight = "BrilatoParameters_ImpulseWeight";
        public const string BrilatoParameters_ImpulseWeightTemporary = "BrilatoParameters_ImpulseWeightTemporary";
        public const string BrilatoParameters_Test500HzStart = "BrilatoParameters_Test500HzStart";
        public const string BrilatoParameters_DU = "BrilatoParameters_DU";
        public const string BrilatoParameters_Nakachka = "BrilatoParameters_Nakachka";
        public const string BrilatoParameters_Class = "BrilatoParameters_Class";
        /// <summary>
        /// MaxFlowFloat and MaxFlowInt are separate keys, and both differ from GroupWrite_MaxFlow
        /// and HARTCalibrReport_BindingData_MaxFlow.
        /// </summary>
        public const string BrilatoParameters_MaxFlowFloat = "BrilatoParameters_MaxFlowFloat";
        public const string BrilatoParameters_MaxFlowInt = "BrilatoParameters_MaxFlowInt";
        /// <summary>
        /// BrilatoParameters_SerialNumber is one of several serial-number keys, alongside
        /// GroupWrite_SerialNumber, GroupWrite_SetSerialNumber, Window_DeviceList_SerialNumber and
        /// HARTCalibrReport_BindingData_Serial. All of them are separate strings.
        /// </summary>
        public const string BrilatoParameters_SerialNumber = "BrilatoParameters_SerialNumber";
        public const string BrilatoParameters_CutoffThreshold = "BrilatoParameters_CutoffThreshold";
        public const string BrilatoParameters_RTCBcd = "BrilatoParameters_RTCBcd";
        public const string BrilatoParameters_RTCBin = "BrilatoParameters_RTCBin";
        public const string BrilatoParameters_MagnitZero = "BrilatoParameters_MagnitZero";
        public const string BrilatoParameters_FilterConst = "BrilatoParameters_FilterConst";
        public const string BrilatoParameters_FilterRateLimit = "BrilatoParameters_FilterRateLimit";
        /// <summary>
        /// These three Imitation keys are separate from HARTCalibr_DischargeImitation and
        /// HARTCalibr_EnterDischarge4Imitation in the calibration groups.
        /// </summary>
        public const string BrilatoParameters_ADCImitation = "BrilatoParameters_ADCImitation";
        public const string BrilatoParameters_DischargeImitation = "BrilatoParameters_DischargeImitation";
        public const string BrilatoParameters_NamurImitation = "BrilatoParameters_NamurImitation";
        public const string BrilatoParameters_MotherboardId = "BrilatoParameters_MotherboardId";
        public const string BrilatoParameters_DiagnosticFlags = "BrilatoParameters_DiagnosticFlags";
        public const string BrilatoParameters_ExtScreens = "BrilatoParameters_ExtScreens";
        public const string BrilatoParameters_DeviceModification = "BrilatoParameters_DeviceModification";
        /// <summary>
        /// There are three BatteryCapacity keys here. BrilatoParameters_BatteryCapacityCurrentProc,
        /// declared in a later region, is a fourth.
        /// </summary>
        public const string BrilatoParameters_BatteryCapacityInitial = "BrilatoParameters_BatteryCapacityInitial";
        public const string BrilatoParameters_BatteryCapacityCurrent = "BrilatoParameters_BatteryCapacityCurrent";
        public const string BrilatoParameters_BatteryCapacitySetCmd = "BrilatoParameters_BatteryCapacitySetCmd";
        public const string BrilatoParameters_NoDischargeThreshold = "BrilatoParameters_NoDischargeThreshold";
        public const string BrilatoParameters_BreakoutThreshold = "BrilatoParameters_BreakoutThreshold";
        public const string BrilatoParameters_LeakageThresholdMaxFlow = "BrilatoParameters_LeakageThresholdMaxFlow";
        public const string BrilatoParameters_LeakageThresholdTime = "BrilatoParameters_LeakageThresholdTime";
        /// <summary>
        /// The battery warning and alarm keys are separate; BatteryWarningLevelProc is its own key
        /// and is not derived from BatteryWarningLevel.
        /// </summary>
        public const string BrilatoParameters_BatteryWarningLevel = "BrilatoParameters_BatteryWarningLevel";
        public const string BrilatoParameters_BatteryAlarmLevel = "BrilatoParameters_BatteryAlarmLevel";
        public const string BrilatoParameters_BatteryWarningLevelProc = "BrilatoParameters_BatteryWarningLevelProc";
        public const string BrilatoParameters_ShortcircuitThreshold = "BrilatoParameters_ShortcircuitThreshold";
        public const string BrilatoParameters_DirtThreshold = "BrilatoParameters_DirtThreshold";
        public const string BrilatoParameters_NoWaterThreshold = "BrilatoParameters_NoWaterThreshold";
        public const string BrilatoParameters_ZeroValuesMagnit = "BrilatoParameters_ZeroValuesMagnit";
        /// <summary>
        /// MaskM, MaskS, MaskC and MaskF end in letters that also close the Tooltip_M, Tooltip_S
        /// and Tooltip_C keys below. Each is still its own string, and no lookup passes from one to
        /// another.
        /// </summary>
        public const string BrilatoParameters_DiagnosticsNamurNonMasked = "BrilatoParameters_DiagnosticsNamurNonMasked";
        public const string BrilatoParameters_DiagnosticsNamurMasked = "BrilatoParameters_DiagnosticsNamurMasked";
        public const string BrilatoParameters_DiagnosticsMaskOff = "BrilatoParameters_DiagnosticsMaskOff";
        public const string BrilatoParameters_DiagnosticsMaskM = "BrilatoParameters_DiagnosticsMaskM";
        public const string BrilatoParameters_DiagnosticsMaskS = "BrilatoParameters_DiagnosticsMaskS";
        public const string BrilatoParameters_DiagnosticsMaskC = "BrilatoParameters_DiagnosticsMaskC";
        public const string BrilatoParameters_DiagnosticsMaskF = "BrilatoParameters_DiagnosticsMaskF";
        /// <summary>
        /// DiagnosticsMaskOutputF1 and F2 are separate from the Tooltip_F1 and Tooltip_F2 keys
        /// further down.
        /// </summary>
        public const string BrilatoParameters_DiagnosticsMaskOutputF1 = "BrilatoParameters_DiagnosticsMaskOutputF1";
        public const string BrilatoParameters_DiagnosticsMaskOutputF2 = "BrilatoParameters_DiagnosticsMaskOutputF2";
        public const string BrilatoParameters_InductorCurrent = "BrilatoParameters_InductorCurrent";
        public const string BrilatoParameters_InductorAndMeasurementTurnOff = "BrilatoParameters_InductorAndMeasurementTurnOff";
        public const string BrilatoParameters_ShortcircuitAdc = "BrilatoParameters_ShortcircuitAdc";
        public const string BrilatoParameters_IntegrateFiltered = "BrilatoParameters_IntegrateFiltered";
        /// <summary>
        /// ManufactureText and ModelText are two keys for text parameters. Like every key here,
        /// they hold the key string, not the text itself.
        /// </summary>
        public const string BrilatoParameters_ManufactureText = "BrilatoParameters_ManufactureText";
        public const string BrilatoParameters_ModelText = "BrilatoParameters_ModelText";
        /// <summary>
        /// ArchiveType closes this region, but BrilatoParameters_ keys continue in the device type
        /// region below.
        /// </summary>
        public const string BrilatoParameters_ArchiveType = "BrilatoParameters_ArchiveType";

        #endregion

        #region Windows

        /// <summary>
        /// These are the Windows_Common_ keys. Windows_Common_NoConnection differs from
        /// ConnectionStatus_Disconnected and the other connection status keys.
        /// </summary>
        public const string Windows_Common_Brilato = "Windows_Common_Brilato";
        public const string Windows_Common_NoConnection = "Windows_Common_NoConnection";

        /// <summary>
        /// There are thirteen Windows_Categories_ keys. Windows_Categories_Common is a full key of
        /// its own and also the stem of Windows_Categories_Common_Parameters and _Values below;
        /// GetString does not derive the longer keys from it.
        /// </summary>
        public const string Windows_Categories_Common = "Windows_Categories_Common";
        public const string Windows_Categories_CommonMeasurement = "Windows_Categories_CommonMeasurement";
        public const string Windows_Categories_CommonStatus = "Windows_Categories_CommonStatus";
        public const string Windows_Categories_UserCfg = "Windows_Categories_UserCfg";
        public const string Windows_Categories_UserCfgAdvanced = "Windows_Categories_UserCfgAdvanced";
        public const string Windows_Categories_ServiceCfg = "Windows_Categories_ServiceCfg";
        public const string Windows_Categories_ServiceCfgAdvanced = "Windows_Categories_ServiceCfgAdvanced";
        public const string Windows_Categories_ServiceCfgCalibration = "Windows_Categories_ServiceCfgCalibration";
        public const string Windows_Categories_ServiceCfgTests = "Windows_Categories_ServiceCfgTests";
        public const string Windows_Categories_ParametersLeft = "Windows_Categories_ParametersLeft";
        /// <summary>
        /// Windows_Categories_GroupWrite is a category key. It is distinct from the many
        /// GroupWrite_ keys further down.
        /// </summary>
        public const string Windows_Categories_GroupWrite = "Windows_Categories_GroupWrite";
        public const string Windows_Categories_DebugParameters = "Windows_Categories_DebugParameters";
        public const string Windows_Categories_HARTCalibration = "Windows_Categories_HARTCalibration";

        public const string Windows_Categories_Common_Parameters = "Windows_Categories_Common_Parameters";
        public const string Windows_Categories_Common_Values = "Windows_Categories_Common_Values";

        #endregion

        #region BrilatoDeviceParametersType

        /// <summary>
        /// These seven keys are BrilatoDeviceType_Family plus six type suffixes, used as they
        /// stand. GroupWrite_DeviceType and BrilatoParameters_DeviceType are separate strings.
        /// </summary>
        public const string BrilatoDeviceType_Family = "BrilatoDeviceType_Family";
        public const string BrilatoDeviceType_RS = "BrilatoDeviceType_RS";
        public const string BrilatoDeviceType_K = "BrilatoDeviceType_K";
        public const string BrilatoDeviceType_SV = "BrilatoDeviceType_SV";
        public const string BrilatoDeviceType_M = "BrilatoDeviceType_M";
        public const string BrilatoDeviceType_T1 = "BrilatoDeviceType_T1";
        public const string BrilatoDeviceType_T3 = "BrilatoDeviceType_T3";

        /// <summary>
        /// There are five access-level state keys, ending None, Pass, Key, Lock and Unkn. Each
        /// resolves on its own.
        /// </summary>
        public const string BrilatoDevice_AccessLevel_None = "BrilatoDevice_AccessLevel_None";
        public const string BrilatoDevice_AccessLevel_Pass = "BrilatoDevice_AccessLevel_Pass";
        public const string BrilatoDevice_AccessLevel_Key = "BrilatoDevice_AccessLevel_Key";
        public const string BrilatoDevice_AccessLevel_Lock = "BrilatoDevice_AccessLevel_Lock";
        public const string BrilatoDevice_AccessLevel_Unkn = "BrilatoDevice_AccessLevel_Unkn";

        /// <summary>
        /// ConfigmationResetAccessLevel is one of three access-reset keys, with
        /// Commands_ResetAccesLevel and MenuItemActions_ResetAccessLevel. Each gets its own text.
        /// </summary>
        public const string ConfigmationResetAccessLevel = "ConfigmationResetAccessLevel";

        /// <summary>
        /// Region placement has no effect on lookup. These are BrilatoParameters_ keys, the same as
        /// those in the parameter group above.
        /// </summary>
        public const string BrilatoParameters_BatteryCapacityCurrentProc = "BrilatoParameters_BatteryCapacityCurrentProc";

        /// <summary>
        /// The four TimeCorrection keys carry the BrilatoParameters_ prefix. Their region placement
        /// does not change what is sent.
        /// </summary>
        public const string BrilatoParameters_TimeCorrection = "BrilatoParameters_TimeCorrection";
        public const string BrilatoParameters_TimeCorrectionUnits = "BrilatoParameters_TimeCorrectionUnits";
        public const string BrilatoParameters_TimeCorrectionAvailable = "BrilatoParameters_TimeCorrectionAvailable";
        public const string BrilatoParameters_TimeCorrectionNeeded = "BrilatoParameters_TimeCorrectionNeeded";

        #endregion

        #region BrilatoDeviceDictionaries

        #region YesNo
        /// <summary>
        /// The YesNo list keys differ from the bare Yes and No fields at the top and from the
        /// GroupWrite_VerifiedValue keys.
        /// </summary>
        public const string BrilatoDevice_Lists_YesNo_Yes = "BrilatoDevice_Lists_YesNo_Yes";
        public const string BrilatoDevice_Lists_YesNo_No = "BrilatoDevice_Lists_YesNo_No";
        #endregion

        #region OnOff
        /// <summary>
        /// The OnOff list keys are two of six On/Off keys, with the DiagnosticsNamur Tooltip and
        /// Names pairs below. All six resolve separately.
        /// </summary>
        public const string BrilatoDevice_Lists_OnOff_On = "BrilatoDevice_Lists_OnOff_On";
        public const string BrilatoDevice_Lists_OnOff_Off = "BrilatoDevice_Lists_OnOff_Off";
        #endregion

        #region Empty
        /// <summary>
        /// BrilatoDevice_Values_None is separate from GraphPropertiesDlg_DataSource_None, so an
        /// empty device value and an empty data source can be shown differently.
        /// </summary>
        public const string BrilatoDevice_Values_None = "BrilatoDevice_Values_None";
        #endregion

        #region Write2Device
        /// <summary>
        /// These Messages_ keys differ from the Write2Device key under Settings and from
        /// AppSettings_ParameterNotChosen.
        /// </summary>
        public const string Messages_ValueNotEntered = "Messages_ValueNotEntered";
        public const string Messages_ValueNotChosen = "Messages_ValueNotChosen";
        #endregion

        #endregion

        #region BrilaTo Device values

        #region OutputType

        /// <summary>
        /// There are eleven output type keys: five flow or event kinds each in a DirectSignal and
        /// an InverseSignal form, plus Telemetry alone. Every form is a full key, so GetString
        /// never combines a kind with a signal suffix.
        /// </summary>
        public const string BrilatoDevice_OutputType_BidirectionalFlowDirectSignal = "BrilatoDevice_OutputType_BidirectionalFlowDirectSignal";
        public const string BrilatoDevice_OutputType_BidirectionalFlowInverseSignal = "BrilatoDevice_OutputType_BidirectionalFlowInverseSignal";
        public const string BrilatoDevice_OutputType_DirectFlowDirectSignal = "BrilatoDevice_OutputType_DirectFlowDirectSignal";
        public const string BrilatoDevice_OutputType_DirectFlowInverseSignal = "BrilatoDevice_OutputType_DirectFlowInverseSignal";
        public const string BrilatoDevice_OutputType_ReverseFlowDirectSignal = "BrilatoDevice_OutputType_ReverseFlowDirectSignal";
        public const string BrilatoDevice_OutputType_ReverseFlowInverseSignal = "BrilatoDevice_OutputType_ReverseFlowInverseSignal";
        public const string BrilatoDevice_OutputType_ComparatorDirectSignal = "BrilatoDevice_OutputType_ComparatorDirectSignal";
        public const string BrilatoDevice_OutputType_ComparatorInverseSignal = "BrilatoDevice_OutputType_ComparatorInverseSignal";
        public const string BrilatoDevice_OutputType_ErrorDirectSignal = "BrilatoDevice_OutputType_ErrorDirectSignal";
        public const string BrilatoDevice_OutputType_ErrorInverseSignal = "BrilatoDevice_OutputType_ErrorInverseSignal";
        public const string BrilatoDevice_OutputType_Telemetry = "BrilatoDevice_OutputType_Telemetry";

        #endregion

        #region 32 dev diagnostics

        /// <summary>
        /// There are thirty keys, with suffixes b0 through b29, all as full strings. A key made by
        /// appending an index to this prefix matches a declared constant only for 0 to 29.
        /// </summary>
        public const string BrilatoDevice_DiagnosticsNamur_b0 = "BrilatoDevice_DiagnosticsNamur_b0";
        public const string BrilatoDevice_DiagnosticsNamur_b1 = "BrilatoDevice_DiagnosticsNamur_b1";
        public const string BrilatoDevice_DiagnosticsNamur_b2 = "BrilatoDevice_DiagnosticsNamur_b2";
        public const string BrilatoDevice_DiagnosticsNamur_b3 = "BrilatoDevice_DiagnosticsNamur_b3";
        public const string BrilatoDevice_DiagnosticsNamur_b4 = "BrilatoDevice_DiagnosticsNamur_b4";
        public const string BrilatoDevice_DiagnosticsNamur_b5 = "BrilatoDevice_DiagnosticsNamur_b5";
        public const string BrilatoDevice_DiagnosticsNamur_b6 = "BrilatoDevice_DiagnosticsNamur_b6";
        public const string BrilatoDevice_DiagnosticsNamur_b7 = "BrilatoDevice_DiagnosticsNamur_b7";
        public const string BrilatoDevice_DiagnosticsNamur_b8 = "BrilatoDevice_DiagnosticsNamur_b8";
        public const string BrilatoDevice_DiagnosticsNamur_b9 = "BrilatoDevice_DiagnosticsNamur_b9";
        public const string BrilatoDevice_DiagnosticsNamur_b10 = "BrilatoDevice_DiagnosticsNamur_b10";
        public const string BrilatoDevice_DiagnosticsNamur_b11 = "BrilatoDevice_DiagnosticsNamur_b11";
        public const string BrilatoDevice_DiagnosticsNamur_b12 = "BrilatoDevice_DiagnosticsNamur_b12";
        public const string BrilatoDevice_DiagnosticsNamur_b13 = "BrilatoDevice_DiagnosticsNamur_b13";
        public const string BrilatoDevice_DiagnosticsNamur_b14 = "BrilatoDevice_DiagnosticsNamur_b14";
        public const string BrilatoDevice_DiagnosticsNamur_b15 = "BrilatoDevice_DiagnosticsNamur_b15";
        public const string BrilatoDevice_DiagnosticsNamur_b16 = "BrilatoDevice_DiagnosticsNamur_b16";
        public const string BrilatoDevice_DiagnosticsNamur_b17 = "BrilatoDevice_DiagnosticsNamur_b17";
        public const string BrilatoDevice_DiagnosticsNamur_b18 = "BrilatoDevice_DiagnosticsNamur_b18";
        public const string BrilatoDevice_DiagnosticsNamur_b19 = "BrilatoDevice_DiagnosticsNamur_b19";
        public const string BrilatoDevice_DiagnosticsNamur_b20 = "BrilatoDevice_DiagnosticsNamur_b20";
        public const string BrilatoDevice_DiagnosticsNamur_b21 = "BrilatoDevice_DiagnosticsNamur_b21";
        public const string BrilatoDevice_DiagnosticsNamur_b22 = "BrilatoDevice_DiagnosticsNamur_b22";
        public const string BrilatoDevice_DiagnosticsNamur_b23 = "BrilatoDevice_DiagnosticsNamur_b23";
        public const string BrilatoDevice_DiagnosticsNamur_b24 = "BrilatoDevice_DiagnosticsNamur_b24";
        public const string BrilatoDevice_DiagnosticsNamur_b25 = "BrilatoDevice_DiagnosticsNamur_b25";
        public const string BrilatoDevice_DiagnosticsNamur_b26 = "BrilatoDevice_DiagnosticsNamur_b26";
        public const string BrilatoDevice_DiagnosticsNamur_b27 = "BrilatoDevice_DiagnosticsNamur_b27";
        public const string BrilatoDevice_DiagnosticsNamur_b28 = "BrilatoDevice_DiagnosticsNamur_b28";
        public const string BrilatoDevice_DiagnosticsNamur_b29 = "BrilatoDevice_DiagnosticsNamur_b29";

        #endregion

        #region 32 dev diagnostics tooltips

        /// <summary>
        /// There are eight tooltip keys. Tooltip_On and Tooltip_Off differ from Names_On and
        /// Names_Off below and from the OnOff list keys above.
        /// </summary>
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_On = "BrilatoDevice_DiagnosticsNamur_Tooltip_On";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_Off = "BrilatoDevice_DiagnosticsNamur_Tooltip_Off";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_F1 = "BrilatoDevice_DiagnosticsNamur_Tooltip_F1";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_F2 = "BrilatoDevice_DiagnosticsNamur_Tooltip_F2";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_Fatal = "BrilatoDevice_DiagnosticsNamur_Tooltip_Fatal";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_M = "BrilatoDevice_DiagnosticsNamur_Tooltip_M";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_S = "BrilatoDevice_DiagnosticsNamur_Tooltip_S";
        public const string BrilatoDevice_DiagnosticsNamur_Tooltip_C = "BrilatoDevice_DiagnosticsNamur_Tooltip_C";

        #endregion

        #region 32 dev diagnostics names

        /// <summary>
        /// There are three Names keys. Names_StopIntegral has no Tooltip_ counterpart among the
        /// keys above.
        /// </summary>
        public const string BrilatoDevice_DiagnosticsNamur_Names_On = "BrilatoDevice_DiagnosticsNamur_Names_On";
        public const string BrilatoDevice_DiagnosticsNamur_Names_Off = "BrilatoDevice_DiagnosticsNamur_Names_Off";
        public const string BrilatoDevice_DiagnosticsNamur_Names_StopIntegral = "BrilatoDevice_DiagnosticsNamur_Names_StopIntegral";

        #endregion

        #endregion

        #region Toolbar

        /// <summary>
        /// Toolbar_About differs from About and MenuItemHelp_About. Toolbar_AppSettings differs
        /// from every AppSettings_ key.
        /// </summary>
        public const string Toolbar_Connect = "Toolbar_Connect";
        public const string Toolbar_Disconnect = "Toolbar_Disconnect";
        public const string Toolbar_AppSettings = "Toolbar_AppSettings";
        public const string Toolbar_About = "Toolbar_About";
        /// <summary>
        /// These five keys lack the Toolbar_ prefix that the other toolbar keys carry, so their
        /// values are the bare words "Zero", "Top", "Bottom", "Execute" and "Reset". Any other key
        /// with one of these values would resolve to the same text. BrilatoParameters_Zero does not
        /// collide, because its value keeps its full prefix.
        /// </summary>
        public const string Toolbar_Zero = "Zero";
        public const string Toolbar_Top = "Top";
        public const string Toolbar_Bottom = "Bottom";
        public const string Toolbar_Execute = "Execute";
        public const string Toolbar_Reset = "Reset";
        /// <summary>
        /// Toolbar_Stop keeps its prefix, unlike the five keys before it, so it shares no text with
        /// CommunicationChannel_Stop.
        /// </summary>
        public const string Toolbar_Stop = "Toolbar_Stop";

        #endregion

        #region Group Write

        #region Names

        #region Group parameters read

        /// <summary>
        /// GroupWrite_SetSerialNumber and GroupWrite_SerialNumber below are two keys, and so are
        /// GroupWrite_SetDateTime and LocalComputerTime.
        /// </summary>
        public const string GroupWrite_ResetClass = "GroupWrite_ResetClass";
        public const string GroupWrite_SetDateTime = "GroupWrite_SetDateTime";
        public const string GroupWrite_SetSerialNumber = "GroupWrite_SetSerialNumber";

        #endregion

        #region Group parameters write

        /// <summary>
        /// There are seven GroupWrite_ keys. GroupWrite_Write differs from Write2Device and from
        /// the GroupWrite_Write_ confirmation keys that extend its text.
        /// </summary>
        public const string GroupWrite_DeviceType = "GroupWrite_DeviceType";
        public const string GroupWrite_Classes = "GroupWrite_Classes";
        public const string GroupWrite_DU = "GroupWrite_DU";
        public const string GroupWrite_MaxFlow = "GroupWrite_MaxFlow";
        public const string GroupWrite_SerialNumber = "GroupWrite_SerialNumber";
        public const string GroupWrite_RouteList = "GroupWrite_RouteList";
        public const string GroupWrite_Write = "GroupWrite_Write";

        #endregion

        #endregion

        #region Messages

        /// <summary>
        /// This message key has no relation to the Messages_ groups beyond sharing a region name.
        /// </summary>
        public const string GroupWrite_NoSelectedDefaultParameters = "GroupWrite_NoSelectedDefaultParameters";

        #endregion

        #region DB Checkboxes

        #region Checkboxes
        /// <summary>
        /// There are four DB checkbox keys. The two WrittenToDBOnly_ keys extend
        /// GroupWrite_WrittenToDBOnly in text only and are separate lookups.
        /// </summary>
        public const string GroupWrite_WrittenToDBOnly = "GroupWrite_WrittenToDBOnly";
        public const string GroupWrite_WrittenToDeviceOnly = "GroupWrite_WrittenToDeviceOnly";
        public const string GroupWrite_WrittenToDBOnly_DoesntInfluenceArticul = "GroupWrite_WrittenToDBOnly_DoesntInfluenceArticul";
        public const string GroupWrite_WrittenToDBOnly_InfluencesArticul = "GroupWrite_WrittenToDBOnly_InfluencesArticul";

        /// <summary>
        /// The value keys under DB Values reuse some of these stems (Joining, Material, PMax,
        /// Protection, Electrodes) but use GroupWrite_ChannelMaterial_ and GroupWrite_TClass_ for
        /// the Channel and TempClass fields. A key made by appending a suffix to those two label
        /// keys would not match.
        /// </summary>
        public const string GroupWrite_Joining = "GroupWrite_Joining";
        public const string GroupWrite_Material = "GroupWrite_Material";
        public const string GroupWrite_Channel = "GroupWrite_Channel";
        public const string GroupWrite_Purpose = "GroupWrite_Purpose";
        public const string GroupWrite_TempClass = "GroupWrite_TempClass";
        public const string GroupWrite_PMax = "GroupWrite_PMax";
        public const string GroupWrite_Protection = "GroupWrite_Protection";
        public const string GroupWrite_Electrodes = "GroupWrite_Electrodes";
        /// <summary>
        /// GroupWrite_Modification differs from BrilatoParameters_DeviceModification and from the
        /// two BrilatoDevice_Lists_Modification_ keys declared a little further on.
        /// </summary>
        public const string GroupWrite_Modification = "GroupWrite_Modification";
        public const string GroupWrite_MagnetSystem = "GroupWrite_MagnetSystem";
        public const string GroupWrite_HardName = "GroupWrite_HardName";
        public const string GroupWrite_Repaired = "GroupWrite_Repaired";
        public const string GroupWrite_DiagnMagnet = "GroupWrite_DiagnMagnet";
        public const string GroupWrite_DiagnEmptyPipe = "GroupWrite_DiagnEmptyPipe";
        /// <summary>
        /// GroupWrite_ChangeStatusDb and GroupWrite_ChangingStatusDb differ by one word and are
        /// separate keys.
        /// </summary>
        public const string GroupWrite_ChangeStatusDb = "GroupWrite_ChangeStatusDb";
        public const string GroupWrite_ChangingStatusDb = "GroupWrite_ChangingStatusDb";
        /// <summary>
        /// There are three delete keys, for one, selected and all records.
        /// ConnectionListCtrl_RemoveRecord and ConnectionListCtrl_RemoveAll are separate again.
        /// </summary>
        public const string GroupWrite_DeleteRecord = "GroupWrite_DeleteRecord";
        public const string GroupWrite_DeleteSelectedRecords = "GroupWrite_DeleteSelectedRecords";
        public const string GroupWrite_DeleteAllRecords = "GroupWrite_DeleteAllRecords";
        public const string GroupWrite_Calibrated = "GroupWrite_Calibrated";
        public const string GroupWrite_Verified = "GroupWrite_Verified";
        public const string GroupWrite_Packed = "GroupWrite_Packed";

        /// <summary>
        /// The three VerifiedValue keys end No, Yes and Loc. They do not share text with the YesNo
        /// list keys or the bare Yes and No fields.
        /// </summary>
        public const string GroupWrite_VerifiedValueNo = "GroupWrite_VerifiedValueNo";
        public const string GroupWrite_VerifiedValueYes = "GroupWrite_VerifiedValueYes";
        public const string GroupWrite_VerifiedValueLoc = "GroupWrite_VerifiedValueLoc";

        /// <summary>
        /// GroupWrite_SelectAll differs from the unprefixed SelectAll key under Settings.
        /// GroupWrite_ListIsEmpty differs from Window_DeviceList_SerialListEmpty.
        /// </summary>
        public const string GroupWrite_SelectAll = "GroupWrite_SelectAll";
        public const string GroupWrite_DeselectAll = "GroupWrite_DeselectAll";
        public const string GroupWrite_ListIsEmpty = "GroupWrite_ListIsEmpty";
        /// <summary>
        /// These two BrilatoDevice_Lists_ keys sit among GroupWrite_ keys, but only the value text
        /// matters for lookup.
        /// </summary>
        public const string BrilatoDevice_Lists_Modification_WithIndicator = "BrilatoDevice_Lists_Modification_WithIndicator";
        public const string BrilatoDevice_Lists_Modification_WithotIndicator = "BrilatoDevice_Lists_Modification_WithotIndicator";

        #endregion

        #region DB Values

        #region Joining

        /// <summary>
        /// There are three Joining value keys, with suffixes used as they stand.
        /// </summary>
        public const string GroupWrite_Joining_Sandwich = "GroupWrite_Joining_Sandwich";
        public const string GroupWrite_Joining_Flanec = "GroupWrite_Joining_Flanec";
        public const string GroupWrite_Joining_Mufta = "GroupWrite_Joining_Mufta";

        #endregion

        #region Material

        /// <summary>
        /// The letters and digits in these material suffixes are part of each key. GetString sends
        /// the whole string and parses nothing out of it.
        /// </summary>
        public const string GroupWrite_Material_StainlessSteel_20X13 = "GroupWrite_Material_StainlessSteel_20X13";
        public const string GroupWrite_Material_Steel = "GroupWrite_Material_Steel";
        public const string GroupWrite_Material_StainlessSteelChemicalStab_20X18H10T = "GroupWrite_Material_StainlessSteelChemicalStab_20X18H10T";

        #endregion

        #region Channel Material

        /// <summary>
        /// There are two channel material keys, with the ChannelMaterial stem noted above.
        /// </summary>
        public const string GroupWrite_ChannelMaterial_Plastic = "GroupWrite_ChannelMaterial_Plastic";
        public const string GroupWrite_ChannelMaterial_Ftoroplast = "GroupWrite_ChannelMaterial_Ftoroplast";

        #endregion

        #region TClass

        /// <summary>
        /// There are seven temperature class keys. The digits are only key text, and listing
        /// GroupWrite_TClass_150 first gives it no special place in any lookup.
        /// </summary>
        public const string GroupWrite_TClass_150 = "GroupWrite_TClass_150";
        public const string GroupWrite_TClass_30 = "GroupWrite_TClass_30";
        public const string GroupWrite_TClass_50 = "GroupWrite_TClass_50";
        public const string GroupWrite_TClass_70 = "GroupWrite_TClass_70";
        public const string GroupWrite_TClass_90 = "GroupWrite_TClass_90";
        public const string GroupWrite_TClass_130 = "GroupWrite_TClass_130";
        public const string GroupWrite_TClass_180 = "GroupWrite_TClass_180";

        #endregion

        #region PMax

        /// <summary>
        /// GroupWrite_PMax_Units is separate from the three numbered keys.
        /// GetString(GroupWrite_PMax_16) sends "GroupWrite_PMax_16", and no number 16 reaches or
        /// leaves GetString.
        /// </summary>
        public const string GroupWrite_PMax_Units = "GroupWrite_PMax_Units";
        public const string GroupWrite_PMax_16 = "GroupWrite_PMax_16";
        public const string GroupWrite_PMax_25 = "GroupWrite_PMax_25";
        public const string GroupWrite_PMax_40 = "GroupWrite_PMax_40";

        #endregion

        #region Protection

        /// <summary>
        /// There are four protection keys. Each suffix is part of the string sent.
        /// </summary>
        public const string GroupWrite_Protection_IP65 = "GroupWrite_Protection_IP65";
        public const string GroupWrite_Protection_IP66 = "GroupWrite_Protection_IP66";
        public const string GroupWrite_Protection_IP67 = "GroupWrite_Protection_IP67";
        public const string GroupWrite_Protection_IP68 = "GroupWrite_Protection_IP68";

        #endregion

        #region Electrodes

        /// <summary>
        /// There are three electrode keys. Each suffix is part of the string sent.
        /// </summary>
        public const string GroupWrite_Electrodes_Stainless316L = "GroupWrite_Electrodes_Stainless316L";
        public const string GroupWrite_Electrodes_Ti = "GroupWrite_Electrodes_Ti";
        public const string GroupWrite_Electrodes_C276 = "GroupWrite_Electrodes_C276";

        #endregion

        #endregion

        #region Device write

        /// <summary>
        /// There are three device-write diagnostics choices, each a full key. They differ from the
        /// DiagnosticsMask and DiagnosticsSetup keys.
        /// </summary>
        public const string GroupWrite_WriteToDevice_DoNotChangeDiagnostics = "GroupWrite_WriteToDevice_DoNotChangeDiagnostics";
        public const string GroupWrite_WriteToDevice_DisableDiagnostics = "GroupWrite_WriteToDevice_DisableDiagnostics";
        public const string GroupWrite_WriteToDevice_EnableDiagnostics = "GroupWrite_WriteToDevice_EnableDiagnostics";

        #endregion

        #region Write confirmation

        /// <summary>
        /// GroupWrite_Write_Confirmation and GroupWrite_Write_ConfirmationToValue are separate
        /// keys. GetString takes no value to insert into either text.
        /// </summary>
        public const string GroupWrite_Write_Confirmation = "GroupWrite_Write_Confirmation";
        public const string GroupWrite_Write_ConfirmationToValue = "GroupWrite_Write_ConfirmationToValue";
        public const string GroupWrite_Write_ParameterNotSet = "GroupWrite_Write_ParameterNotSet";
        public const string GroupWrite_Write_ConfirmWithoutWrite = "GroupWrite_Write_ConfirmWithoutWrite";

        #endregion

        #endregion

        #region Device

        /// <summary>
        /// This is a single driver name key, resolved like every other key through App.GetString.
        /// </summary>
        public const string BrilatoDeviceDriver_Name = "BrilatoDeviceDriver_Name";

        #endregion

        #region Database

        /// <summary>
        /// There are six DataBase_ keys. Settings_DatabaseSettingsNeeded is a separate key under
        /// Settings.
        /// </summary>
        public const string DataBase_OpenDataBaseError = "DataBase_OpenDataBaseError";
        public const string DataBase_CloseDataBaseError = "DataBase_CloseDataBaseError";
        public const string DataBase_WorkDataBaseError = "DataBase_WorkDataBaseError";
        public const string DataBase_CheckConnectionError = "DataBase_CheckConnectionError";
        public const string DataBase_DeviceRecordNotFound = "DataBase_DeviceRecordNotFound";
        public const string DataBase_DeviceRecordAlreadyExists = "DataBase_DeviceRecordAlreadyExists";

        #endregion

        #region Common

        /// <summary>
        /// Common_ContinueOperation and Common_CancelOperation differ from the Cancel field at the
        /// top and from Common_CopyValueToClipboard.
        /// </summary>
        public const string Common_ContinueOperation = "Common_ContinueOperation";
        public const string Common_CancelOperation = "Common_CancelOperation";

        #endregion

        #region Properties dialog

        /// <summary>
        /// Each graph property comes as a pair: a name key and the same name followed by Descr.
        /// Both are full keys, so GraphProperties_CurveColorDescr is not GraphProperties_CurveColor
        /// with text added at lookup.
        /// </summary>
        public const string GraphProperties_CurveName = "GraphProperties_CurveName";
        public const string GraphProperties_CurveNameDescr = "GraphProperties_CurveNameDescr";
        public const string GraphProperties_CurveColor = "GraphProperties_CurveColor";
        public const string GraphProperties_CurveColorDescr = "GraphProperties_CurveColorDescr";
        public const string GraphProperties_CurveCurrentValue = "GraphProperties_CurveCurrentValue";
        public const string GraphProperties_CurveCurrentValueDescr = "GraphProperties_CurveCurrentValueDescr";
        public const string GraphProperties_CurveLegend = "GraphProperties_CurveLegend";
        public const string GraphProperties_CurveLegendDescr = "GraphProperties_CurveLegendDescr";
        public const string GraphProperties_CurveThickness = "GraphProperties_CurveThickness";
        public const string GraphProperties_CurveThicknessDescr = "GraphProperties_CurveThicknessDescr";
        public const string GraphProperties_CurveOpacity = "GraphProperties_CurveOpacity";
        public const string GraphProperties_CurveOpacityDescr = "GraphProperties_CurveOpacityDescr";

        /// <summary>
        /// The telegramm and parameter number pairs follow the same name-and-Descr pattern.
        /// </summary>
        public const string GraphProperties_CurveTelegrammNumber = "GraphProperties_CurveTelegrammNumber";
        public const string GraphProperties_CurveTelegrammNumberDescr = "GraphProperties_CurveTelegrammNumberDescr";
        public const string GraphProperties_CurveParameterNumber = "GraphProperties_CurveParameterNumber";
        public const string GraphProperties_CurveParameterNumberDescr = "GraphProperties_CurveParameterNumberDescr";

        /// <summary>
        /// The four category keys end in ColorsCategory, FontsCategory, CurvesCategory and
        /// OtherCategory. Each category is followed by its own name-and-Descr pairs.
        /// </summary>
        public const string GraphProperties_CurveParameterColorsCategory = "GraphProperties_CurveParameterColorsCategory";

        public const string GraphProperties_CurveParameterHeaderTextColor = "GraphProperties_CurveParameterHeaderTextColor";
        public const string GraphProperties_CurveParameterHeaderTextColorDescr = "GraphProperties_CurveParameterHeaderTextColorDescr";
        public const string GraphProperties_CurveParameterMinMaxColor = "GraphProperties_CurveParameterMinMaxColor";
        public const string GraphProperties_CurveParameterMinMaxColorDescr = "GraphProperties_CurveParameterMinMaxColorDescr";
        public const string GraphProperties_CurveParameterBgColor = "GraphProperties_CurveParameterBgColor";
        public const string GraphProperties_CurveParameterBgColorDescr = "GraphProperties_CurveParameterBgColorDescr";
        public const string GraphProperties_CurveParameterGridColor = "GraphProperties_CurveParameterGridColor";
        public const string GraphProperties_CurveParameterGridColorDescr = "GraphProperties_CurveParameterGridColorDescr";

        public const string GraphProperties_CurveParameterFontsCategory = "GraphProperties_CurveParameterFontsCategory";

        public const string GraphProperties_CurveParameterMinMaxFont = "GraphProperties_CurveParameterMinMaxFont";
        public const string GraphProperties_CurveParameterMinMaxFontDescr = "GraphProperties_CurveParameterMinMaxFontDescr";

        public const string GraphProperties_CurveParameterCurvesCategory = "GraphProperties_CurveParameterCurvesCategory";

        public const string GraphProperties_CurveParameterCurvesLeft = "GraphProperties_CurveParameterCurvesLeft";
        public const string GraphProperties_CurveParameterCurvesLeftDescr = "GraphProperties_CurveParameterCurvesLeftDescr";
        public const string GraphProperties_CurveParameterCurvesRight = "GraphProperties_CurveParameterCurvesRight";
        public const string GraphProperties_CurveParameterCurvesRightDescr = "GraphProperties_CurveParameterCurvesRightDescr";

        public const string GraphProperties_CurveParameterOtherCategory = "GraphProperties_CurveParameterOtherCategory";

        public const string GraphProperties_CurveParameterOtherCurrentWidth = "GraphProperties_CurveParameterOtherCurrentWidth";
        public const string GraphProperties_CurveParameterOtherCurrentWidthDescr = "GraphProperties_CurveParameterOtherCurrentWidthDescr";
        public const string GraphProperties_CurveParameterOtherCurrentOpaque = "GraphProperties_CurveParameterOtherCurrentOpaque";
        public const string GraphProperties_CurveParameterOtherCurrentOpaqueDescr = "GraphProperties_CurveParameterOtherCurrentOpaqueDescr";

        /// <summary>
        /// GraphProperties_CurveDefaultDischarge differs from
        /// GraphPropertiesDlg_DataSource_Discharge, BrilatoParameters_Discharge and
        /// HARTCalibr_Discharge.
        /// </summary>
        public const string GraphProperties_CurveDefaultDischarge = "GraphProperties_CurveDefaultDischarge";

        public const string GraphProperties_CurveCurve = "GraphProperties_CurveCurve";

        /// <summary>
        /// The three CurveScale keys differ from GraphPropertiesDlg_ScaleType, ScaleMin, ScaleMax
        /// and ScaleDeviation below.
        /// </summary>
        public const string GraphProperties_CurveScaleMinMax = "GraphProperties_CurveScaleMinMax";
        public const string GraphProperties_CurveScaleFixed = "GraphProperties_CurveScaleFixed";
        public const string GraphProperties_CurveScaleAverage = "GraphProperties_CurveScaleAverage";

        #endregion

        #region Graph properties

        /// <summary>
        /// These are the GraphPropertiesDlg_ keys. This prefix differs from GraphProperties_, so
        /// the two groups never share a key.
        /// </summary>
        public const string GraphPropertiesDlg_DataSource = "GraphPropertiesDlg_DataSource";
        public const string GraphPropertiesDlg_ScaleType = "GraphPropertiesDlg_ScaleType";
        public const string GraphPropertiesDlg_ScaleMin = "GraphPropertiesDlg_ScaleMin";
        public const string GraphPropertiesDlg_ScaleMax = "GraphPropertiesDlg_ScaleMax";
        public const string GraphPropertiesDlg_ScaleDeviation = "GraphPropertiesDlg_ScaleDeviation";


        /// <summary>
        /// There are eight data source keys: None, Discharge, InductorCurrent, ADC and Etalon1 to
        /// Etalon4.
        /// </summary>
        public const string GraphPropertiesDlg_DataSource_None = "GraphPropertiesDlg_DataSource_None";
        public const string GraphPropertiesDlg_DataSource_Discharge = "GraphPropertiesDlg_DataSource_Discharge";
        public const string GraphPropertiesDlg_DataSource_InductorCurrent = "GraphPropertiesDlg_DataSource_InductorCurrent";
        public const string GraphPropertiesDlg_DataSource_ADC = "GraphPropertiesDlg_DataSource_ADC";
        public const string GraphPropertiesDlg_DataSource_Etalon1 = "GraphPropertiesDlg_DataSource_Etalon1";
        public const string GraphPropertiesDlg_DataSource_Etalon2 = "GraphPropertiesDlg_DataSource_Etalon2";
        public const string GraphPropertiesDlg_DataSource_Etalon3 = "GraphPropertiesDlg_DataSource_Etalon3";
        public const string GraphPropertiesDlg_DataSource_Etalon4 = "GraphPropertiesDlg_DataSource_Etalon4";

        #endregion

        #region Frequencymeter

        /// <summary>
        /// There are six Frequencymeter_ keys. Their spelling differs from the
        /// AppSettings_EtalonFlow frequencymeter keys above, so the two sets are reached
        /// separately.
        /// </summary>
        public const string Frequencymeter_StrName = "Frequencymeter_StrName";
        public const string Frequencymeter_RS232Enable = "Frequencymeter_RS232Enable";
        public const string Frequencymeter_ReadVersion = "Frequencymeter_ReadVersion";
        public const string Frequencymeter_WriteMask = "Frequencymeter_WriteMask";
        public const string Frequencymeter_ResetCounters = "Frequencymeter_ResetCounters";
        public const string Frequencymeter_CounterRead = "Frequencymeter_CounterRead";

        #endregion

        #region Calibration process

        /// <summary>
        /// NoneSamplesValid, AllSamplesValid and ValidSamplesOutOf are three separate keys.
        /// GetString takes no sample count, so it inserts none into the text.
        /// </summary>
        public const string CalibrationProcess_NoneSamplesValid = "CalibrationProcess_NoneSamplesValid";
        public const string CalibrationProcess_AllSamplesValid = "CalibrationProcess_AllSamplesValid";
        public const string CalibrationProcess_ValidSamplesOutOf = "CalibrationProcess_ValidSamplesOutOf";
        public const string CalibrationProcess_InsufficientAccess = "CalibrationProcess_InsufficientAccess";
        public const string CalibrationProcess_AdcCodeWithEtalonFlow = "CalibrationProcess_AdcCodeWithEtalonFlow";
        public const string CalibrationProcess_InsufficientNumberOfValidSamples = "CalibrationProcess_InsufficientNumberOfValidSamples";

        #endregion

        #region Debug parameters

        /// <summary>
        /// There are seven DebugParams_ column keys. DebugParams_No differs from the bare No field
        /// at the top.
        /// </summary>
        public const string DebugParams_No = "DebugParams_No";
        public const string DebugParams_Name = "DebugParams_Name";
        public const string DebugParams_Value = "DebugParams_Value";
        public const string DebugParams_Address = "DebugParams_Address";
        public const string DebugParams_Type = "DebugParams_Type";
        public const string DebugParams_Access = "DebugParams_Access";
        public const string DebugParams_Update = "DebugParams_Update";

        #endregion

        #region Other

        /// <summary>
        /// These keys carry no prefix. Close and Show hold the bare words "Close" and "Show", and
        /// no other member has either value.
        /// </summary>
        public const string ApplicationLaunched = "ApplicationLaunched";
        public const string Close = "Close";
        public const string ParameterNotFound = "ParameterNotFound";
        public const string Show = "Show";
        public const string UserPasswordDoesntMatch = "UserPasswordDoesntMatch";

        #endregion

        #region Dialogs buttons

        /// <summary>
        /// There are six Button_ keys. Button_RemoveAll differs from ConnectionListCtrl_RemoveAll
        /// and GroupWrite_DeleteAllRecords.
        /// </summary>
        public const string Button_Add = "Button_Add";
        public const string Button_Remove = "Button_Remove";
        public const string Button_Properties = "Button_Properties";
        public const string Button_Up = "Button_Up";
        public const string Button_Down = "Button_Down";
        public const string Button_RemoveAll = "Button_RemoveAll";

        #endregion

        #region Connection list items

        #region Tabs
        /// <summary>
        /// The three tab keys differ from the AppSettings_Connection_Type_ choices with the same
        /// wording.
        /// </summary>
        public const string ConnectionListTab_Direct = "ConnectionListTab_Direct";
        public const string ConnectionListTab_Modem = "ConnectionListTab_Modem";
        public const string ConnectionListTab_IPNetwork = "ConnectionListTab_IPNetwork";
        #endregion

        #region List columns
        /// <summary>
        /// There are six list column keys. ConnectionListCtrl_Name differs from
        /// ConnectionListCtrlProp_Name in the properties dialog.
        /// </summary>
        public const string ConnectionListCtrl_Number = "ConnectionListCtrl_Number";
        public const string ConnectionListCtrl_Name = "ConnectionListCtrl_Name";
        public const string ConnectionListCtrl_Connection = "ConnectionListCtrl_Connection";
        public const string ConnectionListCtrl_Address = "ConnectionListCtrl_Address";
        public const string ConnectionListCtrl_NetAddress = "ConnectionListCtrl_NetAddress";
        public const string ConnectionListCtrl_Comment = "ConnectionListCtrl_Comment";
        #endregion

        #region Control operations
        /// <summary>
        /// ConnectionListCtrl_Title is the dialog title key, separate from
        /// MenuItemSettings_ConnectionList.
        /// </summary>
        public const string ConnectionListCtrl_RemoveRecord = "ConnectionListCtrl_RemoveRecord";
        public const string ConnectionListCtrl_RemoveAll = "ConnectionListCtrl_RemoveAll";
        public const string ConnectionListCtrl_Title = "ConnectionListCtrl_Title";
        #endregion

        #region Properties dialog categories
        /// <summary>
        /// There are three property category keys, separate from the AppSettings_ section keys with
        /// similar wording.
        /// </summary>
        public const string ConnectionListCtrlProp_Common = "ConnectionListCtrlProp_Common";
        public const string ConnectionListCtrlProp_Connection = "ConnectionListCtrlProp_Connection";
        public const string ConnectionListCtrlProp_Readout = "ConnectionListCtrlProp_Readout";
        #endregion       
        #region Properties dialog names
        // Common attributes
        public const string ConnectionListCtrlProp_Name = "ConnectionListCtrlProp_Name";
        /// <summary>
        /// ConnectionListCtrlProp_NetAddr differs from ConnectionListCtrl_NetAddress and
        /// BrilatoParameters_NetAddress.
        /// </summary>
        public const string ConnectionListCtrlProp_NetAddr = "ConnectionListCtrlProp_NetAddr";
        public const string ConnectionListCtrlProp_Comment = "ConnectionListCtrlProp_Comment";
        // Special categories
        public const string ConnectionListCtrlProp_CommPort = "ConnectionListCtrlProp_CommPort";
        public const string ConnectionListCtrlProp_BaudRate = "ConnectionListCtrlProp_BaudRate";
        public const string ConnectionListCtrlProp_Phone = "ConnectionListCtrlProp_Phone";
        public const string ConnectionListCtrlProp_Protocol = "ConnectionListCtrlProp_Protocol";
        public const string ConnectionListCtrlProp_IPAddr = "ConnectionListCtrlProp_IPAddr";
        public const string ConnectionListCtrlProp_IPPort = "ConnectionListCtrlProp_IPPort";
        /// <summary>
        /// The RepeatTout and RepeatCnt suffixes are used as they stand.
        /// </summary>
        public const string ConnectionListCtrlProp_RepeatTout = "ConnectionListCtrlProp_RepeatTout";
        public const string ConnectionListCtrlProp_RepeatCnt = "ConnectionListCtrlProp_RepeatCnt";
        #endregion
        #region Message
        /// <summary>
        /// This is a single message key, resolved like any other.
        /// </summary>
        public const string ConnectionListCtrlProp_ChooseRecord = "ConnectionListCtrlProp_ChooseRecord";
        #endregion

        #endregion

        #region Connection results

        /// <summary>
        /// There are five connection result keys under two prefixes. ModemInitter_OperationComplete
        /// differs from OperationCompleted near the top.
        /// </summary>
        public const string SocketClass_SendDataError = "SocketClass_SendDataError";
        public const string SocketClass_ReceiveDataError = "SocketClass_ReceiveDataError";
        public const string ModemInitter_OperationComplete = "ModemInitter_OperationComplete";
        public const string ModemInitter_ModemUnexpectedAnswer = "ModemInitter_ModemUnexpectedAnswer";
        public const string ModemInitter_ModemNotFound = "ModemInitter_ModemNotFound";

        #endregion

        #region Electronic key messages

        /// <summary>
        /// There are six ElectronicKey_ keys, separate from the Messages_ElectronicKey and
        /// UsbAccessKey_ groups.
        /// </summary>
        public const string ElectronicKey_ServerKeyWorkDisabled = "ElectronicKey_ServerKeyWorkDisabled";
        public const string ElectronicKey_ServerKeyWasntFound = "ElectronicKey_ServerKeyWasntFound";
        public const string ElectronicKey_InconsistentKeyDataSize = "ElectronicKey_InconsistentKeyDataSize";
        public const string ElectronicKey_PeriodExpired = "ElectronicKey_PeriodExpired";
        public const string ElectronicKey_ServerSideError = "ElectronicKey_ServerSideError";
        public const string ElectronicKey_ServerNoConnection = "ElectronicKey_ServerNoConnection";

        #endregion

        #region Managers messages

        /// <summary>
        /// These are two MainManager_ keys. The clipboard message differs from
        /// Common_CopyValueToClipboard below.
        /// </summary>
        public const string MainManager_ConnectedDeviceNotPermited = "MainManager_ConnectedDeviceNotPermited";
        public const string MainManager_VersionWasCopiedInClipboard = "MainManager_VersionWasCopiedInClipboard";

        #endregion

        #region Contex menu

        /// <summary>
        /// Common_CopyValueToClipboard shares the Common_ prefix with the keys above but sits in
        /// its own region.
        /// </summary>
        public const string Common_CopyValueToClipboard = "Common_CopyValueToClipboard";

        #endregion

        #region Settings

        /// <summary>
        /// SelectAll differs from GroupWrite_SelectAll. Write2Device differs from GroupWrite_Write
        /// and GroupWrite_WriteToDevice_ keys.
        /// </summary>
        public const string Settings_DatabaseSettingsNeeded = "Settings_DatabaseSettingsNeeded";
        public const string SelectAll = "SelectAll";
        public const string Write2Device = "Write2Device";

        #endregion

        #region HART

        /// <summary>
        /// HART_ExecuteCalibration uses the prefix HART_, not HARTCalibr_, so it stays apart from
        /// HARTCalibr_DoCalibration.
        /// </summary>
        public const string HART_ExecuteCalibration = "HART_ExecuteCalibration";

        #endregion

        #region Internet authorization

        /// <summary>
        /// This is a single key without a prefix, resolved like any other.
        /// </summary>
        public const string TryToGetAuthorizationViaInternet = "TryToGetAuthorizationViaInternet";

        #endregion

        #region HART Calibration

        /// <summary>
        /// These are the HARTCalibr_ error keys. HARTCalibr_CRCError and
        /// HARTCalibr_CRCErrorTryAgain are separate keys.
        /// </summary>
        public const string HARTCalibr_PreambleNotFound = "HARTCalibr_PreambleNotFound";
        public const string HARTCalibr_CRCError = "HARTCalibr_CRCError";
        public const string HARTCalibr_CRCErrorTryAgain = "HARTCalibr_CRCErrorTryAgain";
        /// <summary>
        /// The digits in these byte mismatch keys are key text. GetString reads no index from them.
        /// </summary>
        public const string HARTCalibr_MismatchInBytes0and1 = "HARTCalibr_MismatchInBytes0and1";
        public const string HARTCalibr_Byte0Mismatch = "HARTCalibr_Byte0Mismatch";
        public const string HARTCalibr_Byte2Mismatch = "HARTCalibr_Byte2Mismatch";
        public const string HARTCalibr_Byte3Mismatch = "HARTCalibr_Byte3Mismatch";
        public const string HARTCalibr_Byte6Mismatch = "HARTCalibr_Byte6Mismatch";
        public const string HARTCalibr_Byte7Mismatch = "HARTCalibr_Byte7Mismatch";
        public const string HARTCalibr_UniqueIDMismatch = "HARTCalibr_UniqueIDMismatch";
        /// <summary>
        /// CurrentWasSet and CurrentWasCalibrated are separate keys from HARTCalibr_SetCurrent and
        /// HARTCalibr_SetActualCurrent further down.
        /// </summary>
        public const string HARTCalibr_CurrentWasSet = "HARTCalibr_CurrentWasSet";
        public const string HARTCalibr_CurrentWasCalibrated = "HARTCalibr_CurrentWasCalibrated";
        public const string HARTCalibr_Calibration = "HARTCalibr_Calibration";
        public const string HARTCalibr_Verification = "HARTCalibr_Verification";
        public const string HARTCalibr_CalibrationSuccessfullyCompleted = "HARTCalibr_CalibrationSuccessfullyCompleted";
        public const string HARTCalibr_CalibrationFailed = "HARTCalibr_CalibrationFailed";
        public const string HARTCalibr_VerificationSuccessfullyCompleted = "HARTCalibr_VerificationSuccessfullyCompleted";
        public const string HARTCalibr_SetDynamicRangeSuccessfullyCompleted = "HARTCalibr_SetDynamicRangeSuccessfullyCompleted";
        public const string HARTCalibr_VerificationFailed = "HARTCalibr_VerificationFailed";
        public const string HARTCalibr_Timeout = "HARTCalibr_Timeout";
        public const string HARTCalibr_CalibrationCmdFault = "HARTCalibr_CalibrationCmdFault";
        /// <summary>
        /// EnterCurrent and EnterVoltage differ from EnterValue and EnterPassword near the
        /// diagnostics setup keys.
        /// </summary>
        public const string HARTCalibr_EnterCurrent = "HARTCalibr_EnterCurrent";
        public const string HARTCalibr_EnterVoltage = "HARTCalibr_EnterVoltage";
        public const string HARTCalibr_CalibrationRejection = "HARTCalibr_CalibrationRejection";
        public const string HARTCalibr_VerificationRejection = "HARTCalibr_VerificationRejection";
        public const string HARTCalibr_IDRetievalFailure = "HARTCalibr_IDRetievalFailure";
        public const string HARTCalibr_IDReadout = "HARTCalibr_IDReadout";
        public const string HARTCalibr_HARTIDReadout = "HARTCalibr_HARTIDReadout";
        public const string HARTCalibr_DynamicRangeSetup = "HARTCalibr_DynamicRangeSetup";
        public const string HARTCalibr_DynamicRangeGet = "HARTCalibr_DynamicRangeGet";
        public const string HARTCalibr_GetDeviceData = "HARTCalibr_GetDeviceData";
        public const string HARTCalibr_SimulateDischarge = "HARTCalibr_SimulateDischarge";
        public const string HARTCalibr_GetMaxFlowFromFlowmeter = "HARTCalibr_GetMaxFlowFromFlowmeter";
        public const string HARTCalibr_ReadDuAndMaxFlow = "HARTCalibr_ReadDuAndMaxFlow";
        public const string HARTCalibr_DoCalibration = "HARTCalibr_DoCalibration";
        public const string HARTCalibr_DoVerification = "HARTCalibr_DoVerification";
        public const string HARTCalibr_EnterParsManually = "HARTCalibr_EnterParsManually";
        public const string HARTCalibr_EnableCalibrationOrVerification = "HARTCalibr_EnableCalibrationOrVerification";
        public const string HARTCalibr_DynamicRangeManually = "HARTCalibr_DynamicRangeManually";
        public const string HARTCalibr_HARTModemOwen = "HARTCalibr_HARTModemOwen";
        public const string HARTCalibr_EtalonResistor = "HARTCalibr_EtalonResistor";
        /// <summary>
        /// HARTCalibr_VoltageV and HARTCalibr_CurrentmA differ from HARTCalibrReport_VoltageV,
        /// HARTCalibrReport_CurrentmA and the Settings_Measurment_Resutls_ keys.
        /// </summary>
        public const string HARTCalibr_VoltageV = "HARTCalibr_VoltageV";
        public const string HARTCalibr_CurrentmA = "HARTCalibr_CurrentmA";
        public const string HARTCalibr_Resistance = "HARTCalibr_Resistance";

        /// <summary>
        /// There are four print label layout keys, separate from AppSettings_PrintLabel and
        /// HARTCalibr_PrintLabel.
        /// </summary>
        public const string HARTCalibr_PrintLabels_LeftOffset = "HARTCalibr_PrintLabels_LeftOffset";
        public const string HARTCalibr_PrintLabels_TopOffset = "HARTCalibr_PrintLabels_TopOffset";
        public const string HARTCalibr_PrintLabels_Center = "HARTCalibr_PrintLabels_Center";
        public const string HARTCalibr_PrintLabels_Zoom = "HARTCalibr_PrintLabels_Zoom";

        #endregion

        #region HART Calibration report

        /// <summary>
        /// These are the report text keys. Each line of the report has its own key, and GetString
        /// joins none of them.
        /// </summary>
        public const string HARTCalibrReport_Report = "HARTCalibrReport_Report";
        public const string HARTCalibrReport_ReportFrom = "HARTCalibrReport_ReportFrom";
        public const string HARTCalibrReport_ReportLine2 = "HARTCalibrReport_ReportLine2";
        public const string HARTCalibrReport_ReportLine3 = "HARTCalibrReport_ReportLine3";
        public const string HARTCalibrReport_ReportLine4 = "HARTCalibrReport_ReportLine4";
        public const string HARTCalibrReport_Adapter = "HARTCalibrReport_Adapter";
        public const string HARTCalibrReport_WithIdentifier = "HARTCalibrReport_WithIdentifier";
        public const string HARTCalibrReport_From = "HARTCalibrReport_From";
        /// <summary>
        /// HARTCalibrReport_ResistenceValue differs from HARTCalibr_Resistance and
        /// HARTCalibr_EtalonResistor.
        /// </summary>
        public const string HARTCalibrReport_ResistenceValue = "HARTCalibrReport_ResistenceValue";
        public const string HARTCalibrReport_DischargeValue = "HARTCalibrReport_DischargeValue";
        public const string HARTCalibrReport_MeasuredValue = "HARTCalibrReport_MeasuredValue";
        public const string HARTCalibrReport_VoltageV = "HARTCalibrReport_VoltageV";
        public const string HARTCalibrReport_CurrentmA = "HARTCalibrReport_CurrentmA";
        public const string HARTCalibrReport_Error = "HARTCalibrReport_Error";
        public const string HARTCalibrReport_ErrorLimits = "HARTCalibrReport_ErrorLimits";
        public const string HARTCalibrReport_Conclusion = "HARTCalibrReport_Conclusion";
        public const string HARTCalibrReport_FromRange = "HARTCalibrReport_FromRange";
        public const string HARTCalibrReport_MeasDevsLeft = "HARTCalibrReport_MeasDevsLeft";
        public const string HARTCalibrReport_MeasDevsRight = "HARTCalibrReport_MeasDevsRight";
        /// <summary>
        /// MeasDevs, MeasDevsLeft and MeasDevsRight are three separate keys.
        /// </summary>
        public const string HARTCalibrReport_MeasDevs = "HARTCalibrReport_MeasDevs";
        public const string HARTCalibrReport_DataTableName = "HARTCalibrReport_DataTableName";
        public const string HARTCalibrReport_ConclusionText = "HARTCalibrReport_ConclusionText";
        public const string HARTCalibrReport_Valid = "HARTCalibrReport_Valid";
        public const string HARTCalibrReport_Invalid = "HARTCalibrReport_Invalid";
        public const string HARTCalibrReport_DynRangeText = "HARTCalibrReport_DynRangeText";
        public const string HARTCalibrReport_DynRangeUnits = "HARTCalibrReport_DynRangeUnits";
        /// <summary>
        /// There are five binding data keys: a header plus Serial, Type, DU and MaxFlow.
        /// </summary>
        public const string HARTCalibrReport_BindingData_Header = "HARTCalibrReport_BindingData_Header";
        public const string HARTCalibrReport_BindingData_Serial = "HARTCalibrReport_BindingData_Serial";
        public const string HARTCalibrReport_BindingData_Type = "HARTCalibrReport_BindingData_Type";
        public const string HARTCalibrReport_BindingData_DU = "HARTCalibrReport_BindingData_DU";
        public const string HARTCalibrReport_BindingData_MaxFlow = "HARTCalibrReport_BindingData_MaxFlow";

        #endregion

        #region HART Commands status

        /// <summary>
        /// Operation_Timeout has its own prefix and differs from HARTCalibr_Timeout and fTimeout.
        /// </summary>
        public const string Operation_Timeout = "Operation_Timeout";
        public const string HARTCalibr_SwitchOffSwitchOn = "HARTCalibr_SwitchOffSwitchOn";
        /// <summary>
        /// Read and result keys come in parallel forms. HARTCalibr_ReadFlowmeterMaxFlow and
        /// HARTCalibr_FlowmeterMaxFlowRead are distinct strings.
        /// </summary>
        public const string HARTCalibr_ReadFlowmeterVersion = "HARTCalibr_ReadFlowmeterVersion";
        public const string HARTCalibr_ReadFlowmeterMaxFlow = "HARTCalibr_ReadFlowmeterMaxFlow";
        public const string HARTCalibr_WriteFlowmeterMaxFlow = "HARTCalibr_WriteFlowmeterMaxFlow";
        public const string HARTCalibr_WriteValues = "HARTCalibr_WriteValues";
        public const string HARTCalibr_ReadFlowmeterF1Type = "HARTCalibr_ReadFlowmeterF1Type";
        public const string HARTCalibr_ReadFlowmeterF2Type = "HARTCalibr_ReadFlowmeterF2Type";
        public const string HARTCalibr_ReadFlowmeterKWeight = "HARTCalibr_ReadFlowmeterKWeight";
        public const string HARTCalibr_ReadFlowmeterGImitation = "HARTCalibr_ReadFlowmeterGImitation";
        public const string HARTCalibr_ReadDiagnostics = "HARTCalibr_ReadDiagnostics";
        public const string HARTCalibr_WriteFlowmeterF1Type = "HARTCalibr_WriteFlowmeterF1Type";
        public const string HARTCalibr_WriteFlowmeterF2Type = "HARTCalibr_WriteFlowmeterF2Type";
        public const string HARTCalibr_WriteFlowmeterKWeight = "HARTCalibr_WriteFlowmeterKWeight";
        public const string HARTCalibr_WriteFlowmeterGImitation = "HARTCalibr_WriteFlowmeterGImitation";
        public const string HARTCalibr_WriteDiagnostics = "HARTCalibr_WriteDiagnostics";
        /// <summary>
        /// HARTCalibr_FlowmeterVersionRead differs from HARTCalibr_ReadFlowmeterVersion above it.
        /// </summary>
        public const string HARTCalibr_FlowmeterVersionRead = "HARTCalibr_FlowmeterVersionRead";
        public const string HARTCalibr_FlowmeterMaxFlowRead = "HARTCalibr_FlowmeterMaxFlowRead";
        public const string HARTCalibr_ValueRead = "HARTCalibr_ValueRead";
        public const string HARTCalibr_VerificationFault = "HARTCalibr_VerificationFault";
        public const string HARTCalibr_SetDynamicRangeFault = "HARTCalibr_SetDynamicRangeFault";
        public const string HARTCalibr_DynamicRangeNotEqual = "HARTCalibr_DynamicRangeNotEqual";

        /// <summary>
        /// There are three SetCurrent keys plus EndCalibr and ActualVoltageInquire, each a separate
        /// lookup.
        /// </summary>
        public const string HARTCalibr_SetCurrent = "HARTCalibr_SetCurrent";
        public const string HARTCalibr_SetActualCurrent = "HARTCalibr_SetActualCurrent";
        public const string HARTCalibr_SetTestCurrent = "HARTCalibr_SetTestCurrent";
        public const string HARTCalibr_EndCalibr = "HARTCalibr_EndCalibr";
        public const string HARTCalibr_ActualVoltageInquire = "HARTCalibr_ActualVoltageInquire";
        public const string HARTCalibr_SetReferenceDischarge = "HARTCalibr_SetReferenceDischarge";
        /// <summary>
        /// HARTCalibr_MinShouldBeLessThanMax differs from HARTCalibr_InvalidGMin and
        /// HARTCalibr_InvalidGMax further on.
        /// </summary>
        public const string HARTCalibr_MinShouldBeLessThanMax = "HARTCalibr_MinShouldBeLessThanMax";
        /// <summary>
        /// Window_PrintPreview sits among the HART keys, but region placement has no effect.
        /// </summary>
        public const string Window_PrintPreview = "Window_PrintPreview";
        #endregion

        #region checkboxes
        /// <summary>
        /// There are four checkbox keys. HARTCalibr_CheckBoxes_DynamicRangeManually differs from
        /// HARTCalibr_DynamicRangeManually.
        /// </summary>
        public const string HARTCalibr_CheckBoxes_Calibration = "HARTCalibr_CheckBoxes_Calibration";
        public const string HARTCalibr_CheckBoxes_Verification = "HARTCalibr_CheckBoxes_Verification";
        public const string HARTCalibr_CheckBoxes_ManualInput = "HARTCalibr_CheckBoxes_ManualInput";
        public const string HARTCalibr_CheckBoxes_DynamicRangeManually = "HARTCalibr_CheckBoxes_DynamicRangeManually";
        #endregion


        /// <summary>
        /// HARTCalibr_DischargeMin and DischargeMax differ from GraphPropertiesDlg_ScaleMin and
        /// ScaleMax.
        /// </summary>
        public const string HARTCalibr_DischargeMin = "HARTCalibr_DischargeMin";
        public const string HARTCalibr_DischargeMax = "HARTCalibr_DischargeMax";
        public const string HARTCalibr_PrintLabel = "HARTCalibr_PrintLabel";
        public const string HARTCalibr_DischargeImitation = "HARTCalibr_DischargeImitation";
        /// <summary>
        /// There are six Window_DeviceList keys. Window_DeviceList_Serial and
        /// Window_DeviceList_SerialNumber are separate strings.
        /// </summary>
        public const string Window_DeviceList = "Window_DeviceList";
        public const string Window_DeviceList_Serial = "Window_DeviceList_Serial";
        public const string Window_DeviceList_SerialListEmpty = "Window_DeviceList_SerialListEmpty";
        public const string Window_DeviceList_Position = "Window_DeviceList_Position";
        public const string Window_DeviceList_SerialNumber = "Window_DeviceList_SerialNumber";
        public const string Window_DeviceList_BarCodeScanner = "Window_DeviceList_BarCodeScanner";
        /// <summary>
        /// HARTCalibr_EnterDischarge4Imitation and HARTCalibr_PressOKToStopDischargeImitation
        /// differ from HARTCalibr_DischargeImitation above.
        /// </summary>
        public const string HARTCalibr_F1F2NonFault = "HARTCalibr_F1F2NonFault";
        public const string HARTCalibr_EnterDischarge4Imitation = "HARTCalibr_EnterDischarge4Imitation";
        public const string HARTCalibr_Discharge = "HARTCalibr_Discharge";
        public const string HARTCalibr_PressOKToStopDischargeImitation = "HARTCalibr_PressOKToStopDischargeImitation";

        #endregion

        #region New PidmFile

        /// <summary>
        /// HARTAddress has no prefix and stands alone in its region.
        /// </summary>
        public const string HARTAddress = "HARTAddress";

        #endregion

        #region Measurement results settings

        /// <summary>
        /// There are three Settings_Measurment_Resutls keys, spelled as written. A search must use
        /// that exact spelling.
        /// </summary>
        public const string Settings_Measurment_Resutls = "Settings_Measurment_Resutls";
        public const string Settings_Measurment_Resutls_Voltage = "Settings_Measurment_Resutls_Voltage";
        public const string Settings_Measurment_Resutls_Current = "Settings_Measurment_Resutls_Current";

        #endregion

        #region Finding out GMin and GMax

        /// <summary>
        /// There are two HARTCalibr_Invalid keys. The G in GMin and GMax is used as it stands.
        /// </summary>
        public const string HARTCalibr_InvalidGMin = "HARTCalibr_InvalidGMin";
        public const string HARTCalibr_InvalidGMax = "HARTCalibr_InvalidGMax";

        #endregion

        #region Send DU

        /// <summary>
        /// HARTCalibr_ReadFlowmeterDU and HARTCalibr_ReadFlowmeterDURead are separate keys,
        /// following the same parallel forms as the other read keys.
        /// </summary>
        public const string HARTCalibr_ReadFlowmeterDU = "HARTCalibr_ReadFlowmeterDU";
        public const string HARTCalibr_ReadFlowmeterDURead = "HARTCalibr_ReadFlowmeterDURead";


        #endregion

        #region Check outputs

        /// <summary>
        /// This is a single HARTCalibr_CheckOutputs key in its own region.
        /// </summary>
        public const string HARTCalibr_CheckOutputs = "HARTCalibr_CheckOutputs";

        #endregion

        #region Send serial

        /// <summary>
        /// The serial read pair follows the same pattern as the DU pair above. Both differ from
        /// HARTCalibrReport_BindingData_Serial.
        /// </summary>
        public const string HARTCalibr_ReadFlowmeterSerial = "HARTCalibr_ReadFlowmeterSerial";
        public const string HARTCalibr_ReadFlowmeterSerialRead = "HARTCalibr_ReadFlowmeterSerialRead";


        #endregion

        #region Report on verification

        /// <summary>
        /// The two report table keys differ from HARTCalibrReport_DataTableName.
        /// </summary>
        public const string HARTCalibrReport_VerificationReportTable = "HARTCalibrReport_VerificationReportTable";
        public const string HARTCalibrReport_TestReportTable = "HARTCalibrReport_TestReportTable";

        /// <summary>
        /// The VerificationReportLine keys hold their line index as text.
        /// HARTCalibrReport_VerificationReportLine3T1 is separate from Line3.
        /// </summary>
        public const string HARTCalibrReport_VerificationReportLine1 = "HARTCalibrReport_VerificationReportLine1";
        public const string HARTCalibrReport_VerificationReportLine2 = "HARTCalibrReport_VerificationReportLine2";
        public const string HARTCalibrReport_VerificationReportLine3 = "HARTCalibrReport_VerificationReportLine3";
        public const string HARTCalibrReport_VerificationReportLine3T1 = "HARTCalibrReport_VerificationReportLine3T1";

        /// <summary>
        /// The conclusion text keys carry their line and part indices in the string. Each is
        /// fetched alone, and GetString joins none of them.
        /// </summary>
        public const string HARTCalibrReport_VerificationConclusionTextLine1 = "HARTCalibrReport_VerificationConclusionTextLine1";
        public const string HARTCalibrReport_VerificationConclusionTextLine1Valid = "HARTCalibrReport_VerificationConclusionTextLine1Valid";
        public const string HARTCalibrReport_VerificationConclusionTextLine1Invalid = "HARTCalibrReport_VerificationConclusionTextLine1Invalid";
        public const string HARTCalibrReport_VerificationConclusionTextLine2 = "HARTCalibrReport_VerificationConclusionTextLine2";
        public const string HARTCalibrReport_VerificationConclusionTextLine3_1 = "HARTCalibrReport_VerificationConclusionTextLine3_1";
        public const string HARTCalibrReport_VerificationConclusionTextLine3_2 = "HARTCalibrReport_VerificationConclusionTextLine3_2";
        public const string HARTCalibrReport_VerificationConclusionTextLine3_3 = "HARTCalibrReport_VerificationConclusionTextLine3_3";
        public const string HARTCalibrReport_VerificationConclusionTextLine3_4 = "HARTCalibrReport_VerificationConclusionTextLine3_4";
        public const string HARTCalibrReport_VerificationConclusionTextLine4_1 = "HARTCalibrReport_VerificationConclusionTextLine4_1";
        public const string HARTCalibrReport_VerificationConclusionTextLine4_2 = "HARTCalibrReport_VerificationConclusionTextLine4_2";
        public const string HARTCalibrReport_VerificationConclusionTextLine4_3 = "HARTCalibrReport_VerificationConclusionTextLine4_3";
        public const string HARTCalibrReport_VerificationConclusionTextLine4_4 = "HARTCalibrReport_VerificationConclusionTextLine4_4";
        public const string HARTCalibrReport_VerificationConclusionTextLine5_1 = "HARTCalibrReport_VerificationConclusionTextLine5_1";
        public const string HARTCalibrReport_VerificationConclusionTextLine5_2 = "HARTCalibrReport_VerificationConclusionTextLine5_2";
        public const string HARTCalibrReport_VerificationConclusionTextLine6_1 = "HARTCalibrReport_VerificationConclusionTextLine6_1";
        public const string HARTCalibrReport_VerificationConclusionTextLine6_2 = "HARTCalibrReport_VerificationConclusionTextLine6_2";
        public const string HARTCalibrReport_VerificationConclusionTextLine6_3 = "HARTCalibrReport_VerificationConclusionTextLine6_3";

        /// <summary>
        /// HARTCalibrReport_VerificationConclusionMP stands apart from the numbered conclusion keys
        /// above.
        /// </summary>
        public const string HARTCalibrReport_VerificationConclusionMP = "HARTCalibrReport_VerificationConclusionMP";

        #endregion

        #region new strings 4 mkb

        #region ModbusOverHart

        /// <summary>
        /// This key joins the Queries_ prefix of the group near the top. Its region name repeats in
        /// the next region without effect.
        /// </summary>
        public const string Queries_GetModbusOverHartFunction = "Queries_GetModbusOverHartFunction";

        #endregion

        #region ModbusOverHart

        /// <summary>
        /// There are two verification point keys, separate from HARTCalibr_Verification and
        /// HARTCalibr_DoVerification.
        /// </summary>
        public const string HARTCalibr_VerificationPoint1 = "HARTCalibr_VerificationPoint1";
        public const string HARTCalibr_VerificationPoint2 = "HARTCalibr_VerificationPoint2";

        /// <summary>
        /// There are two stand type keys. Their suffixes are used as they stand.
        /// </summary>
        public const string Settings_Common_StandType_RSA = "Settings_Common_StandType_RSA";
        public const string Settings_Common_StandType_RSV = "Settings_Common_StandType_RSV";

        #endregion

        #endregion
    }
}
