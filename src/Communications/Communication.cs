/*
 * Holds serializable modem scripts and runs AT-command exchanges with a modem through a
 * CommPortClass. A script is a list of typed commands, each with a pause, a baud rate, the AT text
 * and two accepted answers. SendModemCommand and SendData copy text as bytes into a shared write
 * buffer. RecieveModemAnswer gathers one burst of bytes, and RecieveModemAnswerEx and
 * RecieveModemAnswerDialUp call it repeatedly until an accepted answer or CONNECT appears, the
 * deadline passes or the stop flag is set. FindModem sends AT across a list of baud rates. Errors
 * are kept in _strLastError, which GetStrLastError hands out once and then clears.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.IO.Ports;
using System.Windows;
using System.Collections;
using System.Reflection;

namespace Communications
{
    [Serializable]
    public class ModemScriptCmd
    {
        /// <summary>
        /// SizeCmdType equals the count of the command kinds listed before it.
        /// </summary>
        public enum CmdType { FindModem, Pause, SetBaudRate, AtCmd, DisablePin, EnablePin, ThreePlus, DialUp, ClearRxBuf, SizeCmdType }

        public CmdType _cmdType;
        public int _pause;
        public int _baudRate;
        public string _atCmd;
        /// <summary>
        /// An empty answer string is not searched for by RecieveModemAnswerEx, so a command can
        /// accept one answer, two answers or none.
        /// </summary>
        public string _atCmdAns1;
        public string _atCmdAns2;
        public ModemScriptCmd() { }

        public ModemScriptCmd(CmdType cmdType, int pause, int baudRate, string atCmd, string atCmdAns1, string atCmdAns2)
        {
            _cmdType = cmdType;
            _pause = pause;
            _baudRate = baudRate;
            _atCmd = atCmd;
            _atCmdAns1 = atCmdAns1;
            _atCmdAns2 = atCmdAns2;
        }

        /// <summary>
        /// Copies field by field into an existing object; the strings are shared, which is harmless
        /// because .NET strings are immutable.
        /// </summary>
        public void CopyThisToParam(ModemScriptCmd par)
        {
            par._cmdType = _cmdType;
            par._pause = _pause;
            par._baudRate = _baudRate;
            par._atCmd = _atCmd;
            par._atCmdAns1 = _atCmdAns1;
            par._atCmdAns2 = _atCmdAns2;
        }
    }

    [Serializable]
    public class ModemScript
    {
        public string _name;
        public string _description;
        public ArrayList _cmdArray;
        public int _isStandart;
        public int _isEditable;
        public int _isGsm;

        public ModemScript()
        {
            _name = "name";
            _description = "description";
            _cmdArray = new ArrayList();
        }

        /// <summary>
        /// Deep-copies the command list: par's list is emptied first and refilled with new command
        /// objects, so later edits to either script do not reach the other.
        /// </summary>
        public void CopyThisToParam(ModemScript par)
        {
            par._name = _name;
            par._description = _description;
            par._isStandart = _isStandart;
            par._isEditable = _isEditable;
            par._isGsm = _isGsm;

            par._cmdArray.Clear();
            for (int i = 0; i < _cmdArray.Count; i++)
            {
                // The values passed to this constructor are all overwritten by the copy on the
                // next line.
                ModemScriptCmd cmd = new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 3000, 9600, "AT", "OK", "0");
                ((ModemScriptCmd)_cmdArray[i]).CopyThisToParam(cmd);
                par._cmdArray.Add(cmd);
            }
        }
    }

	/// <summary>
	/// ModemInitter
	/// </summary>
	internal class ModemInitter
	{
		/// <summary>
		/// Commands longer than 1024 characters run past _wbuffer, and the exception is caught and
		/// reported as a communication error.
		/// </summary>
		private const int bufferSize = 1024;
		private byte[] _rbuffer = new byte[bufferSize];
		private byte[] _wbuffer = new byte[bufferSize];
		private int _rlength;
		private int _wlength;

		public const string _Command = "Command";
		public const string _Answer = "Answer";
		public const string _ModemTimeout = "Modem timeout";
		public const string _Connect = "CONNECT";

		private string _strLastError;
		private string _lastCommand;

		private CommonNamespace.ILogger _logger;

		private CommPortClass _commPortClass;

		public ModemScript _zeroScript;
		public ModemScript _disconnectScript;

		//###########################################
		public ModemInitter()
		{
			_strLastError = "";
			_lastCommand = "";

			// Each AT step in this script accepts "OK" or "0" as its answer.
			_zeroScript = new ModemScript();
			_zeroScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.FindModem, 3000, 9600, "", "", ""));
			_zeroScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 3000, 9600, "ATZ", "OK", "0"));
			_zeroScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 3000, 9600, "ATE0", "OK", "0"));
			_zeroScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 3000, 9600, "ATV1", "OK", "0"));

			// Runs a pause, the three-plus step, another pause and a receive-buffer clear before
			// ATH.
			_disconnectScript = new ModemScript();
			_disconnectScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.Pause, 1200, 9600, "ATZ", "OK", "0"));
			_disconnectScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.ThreePlus, 3000, 9600, "ATZ", "OK", "0"));
			_disconnectScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.Pause, 1200, 9600, "ATZ", "OK", "0"));
			_disconnectScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.ClearRxBuf, 1200, 9600, "ATZ", "OK", "0"));
			_disconnectScript._cmdArray.Add(new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 3000, 9600, "ATH", "OK", "0"));
		}

		//###########################################

		internal string GetStrLastError()
		{
			// An empty error is reported as the localized completion text, and the stored error is
			// cleared, so a second call returns that text.
			string buf = ((_strLastError != "") ? _strLastError : CommonNamespace.StringProvider.GetString("OperationCompleted"));
			_strLastError = "";
			return buf;
		}
		//###########################################

		internal void SetLogger(CommonNamespace.ILogger logger)
		{
			_logger = logger;
		}

		//###########################################

		internal void SetCommPortClass(CommPortClass com)
		{
			_commPortClass = com;
		}

		//###########################################
		internal void AddMessageInt(string msg)
		{
			if (_logger != null)
			{
				string serialPort = "";
				if (_commPortClass != null)
				{
					// Log lines are prefixed with the port name and baud rate when a port is set.
					serialPort = String.Format("{0} {1}: ", _commPortClass.ComName, _commPortClass.ComBaudRate);
				}
				_logger.OnInformation(CommonNamespace.ILoggerDescription.ExceptionSource.CommunicationChannel, serialPort + msg);
			}
		}
		//###########################################

		internal void AddExceptionMessage(string method, string exception)
		{
			if (_logger != null)
			{
				_logger.OnException(CommonNamespace.ILoggerDescription.ExceptionSource.CommunicationChannel, method + exception);
			}
		}

		//###########################################
		internal CommonNamespace.ILoggerDescription.TypeError SendModemCommand(string cmd)
		{
			CommonNamespace.ILoggerDescription.TypeError res = CommonNamespace.ILoggerDescription.TypeError.no_error;
			// The command is remembered without the trailing CR so that RecieveModemAnswer can
			// strip the modem's echo of it.
			_lastCommand = cmd;
			cmd += "\r";

			string infoCmd = cmd;
			infoCmd = infoCmd.Replace("\r", "");
			infoCmd = infoCmd.Replace("\n", "");
			AddMessageInt(_Command + " \"" + infoCmd + "\"");

			try
			{
				_wlength = cmd.Length;

				for (int i = 0; i < _wlength; ++i)
				{
					// Each char is cast to a byte, keeping only its low 8 bits, so only ASCII text
					// is sent unchanged.
					_wbuffer[i] = (byte)cmd[i];
				}

				res = _commPortClass.WriteData(_wbuffer, 0, _wlength);
			}
			catch (System.Exception e)
			{
				AddExceptionMessage(MethodInfo.GetCurrentMethod().ToString(), e.Message);

				_strLastError = e.Message;
				res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
			}

			return res;
		}
		//###########################################

		internal CommonNamespace.ILoggerDescription.TypeError RecieveModemAnswer(ref string ans, int msTimeout, ref bool stop)
		{
			int readed = 0;
			// Each port read waits at most 100 ms, or msTimeout when that is shorter.
			int interval_ms = 100;
			CommonNamespace.ILoggerDescription.TypeError res = CommonNamespace.ILoggerDescription.TypeError.no_error;

			DateTime stime = System.DateTime.Now;
			// Each call starts filling at the start of _rbuffer, so bytes from earlier calls are
			// not kept here.
			_rlength = 0;

			try
			{
				if (interval_ms > msTimeout)
				{
					interval_ms = msTimeout;
				}

				while (true)
				{
					if (stop == true)
					{
						res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
						return res;
					}

					TimeSpan dt = (System.DateTime.Now - stime);
					if (dt.TotalMilliseconds >= msTimeout)
					{
						res = CommonNamespace.ILoggerDescription.TypeError.timeout_error;
						return res;
					}

					// Reads into the free space after the bytes already gathered.
					res = _commPortClass.ReadAnyData(_rbuffer, _rlength, _rbuffer.Length - _rlength, interval_ms, ref readed, ref stop);

					if (res == CommonNamespace.ILoggerDescription.TypeError.no_error)
					{
						_rlength += readed;
					}
					else
					{
						// A read timeout ends the burst only once some bytes have arrived.
						// Example: with msTimeout 3000, empty reads keep looping; then 6 bytes
						// arrive, and the next 100 ms read times out and breaks with _rlength 6.
						if (res == CommonNamespace.ILoggerDescription.TypeError.timeout_error)
						{
							if (_rlength > 0)
							{
								break;
							}
							else
							{
								System.Threading.Thread.Sleep(1);
							}
						}
						else
						{
							return res;
						}
					}
				}

				string ansBuffer = Encoding.ASCII.GetString(_rbuffer, 0, _rlength);

				// When the reply begins with the last command, that echo is removed; any CR sent
				// after it stays in the text.
				if (ansBuffer.StartsWith(_lastCommand))
					ansBuffer = ansBuffer.Remove(0, _lastCommand.Length);

				// The text is appended, not assigned, so callers that pass the same string each
				// time build up the whole reply; a null ans discards it.
				if (ans != null)
					ans += ansBuffer;

				return CommonNamespace.ILoggerDescription.TypeError.no_error;
			}
			catch (System.Exception e)
			{
				AddExceptionMessage(MethodInfo.GetCurrentMethod().ToString(), e.Message);

				_strLastError = e.Message;
				res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
			}

			return res;
		}
		//###########################################

		internal CommonNamespace.ILoggerDescription.TypeError RecieveModemAnswerEx(string cmd, string ans1, string ans2, int msTimeout, ref bool stop)
		{
			// Collects replies until one contains ans1 or ans2. A reply that does not match leaves
			// the wait running, since later chunks may complete it. Only the deadline, stop or a
			// read error ends it. At the deadline the result is a timeout, with the
			// unexpected-answer text when something other than the answers arrived.
			string ansBuff = "";
			DateTime stime = System.DateTime.Now;
			CommonNamespace.ILoggerDescription.TypeError res;

			// A CR is appended so that an answer matches only where the modem ended a line with
			// it, for example "OK\r" inside "\r\nOK\r\n".
			if (ans1 != "") ans1 += "\r";
			if (ans2 != "") ans2 += "\r";

			try
			{
				while (true)
				{
					if (stop == true)
					{
						res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
						break;
					}

					TimeSpan dt = (System.DateTime.Now - stime);
					if (dt.TotalMilliseconds >= msTimeout)
					{
						if (ansBuff == "")
						{
							_strLastError = _ModemTimeout;
							AddMessageInt(_strLastError);
							res = CommonNamespace.ILoggerDescription.TypeError.timeout_error;
							break;
						}
						else
						{
							AddMessageInt(_strLastError);
							res = CommonNamespace.ILoggerDescription.TypeError.timeout_error;
							break;
						}
					}

					// Passes the time still left as the read timeout: with msTimeout 3000 and 1200
					// ms gone, the call gets 1800. ansBuff keeps growing across iterations.
					res = RecieveModemAnswer(ref ansBuff, (int)(msTimeout - dt.TotalMilliseconds), ref stop);

					if (res == CommonNamespace.ILoggerDescription.TypeError.no_error)
					{
						// Either non-empty answer may appear anywhere in the gathered text,
						// including after earlier unexpected lines.
						if ((ans1 != "" && ansBuff.IndexOf(ans1) != -1) || (ans2 != "" && ansBuff.IndexOf(ans2) != -1))
						{
							string modref = ansBuff;
							modref = modref.Replace("\r", "");
							modref = modref.Replace("\n", "");
							AddMessageInt(_Answer + "  \"" + modref + "\"");
							break;
						}
						else
						{
							string modref = ansBuff;
							modref = modref.Replace("\r", "");
							modref = modref.Replace("\n", "");
							_strLastError = String.Format(CommonNamespace.StringProvider.GetString("ModemInitter_ModemUnexpectedAnswer"), modref, cmd);

							res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
						}
					}
					else
					{
						// A read error other than a timeout, such as a lost port, ends the wait.
						if (res == CommonNamespace.ILoggerDescription.TypeError.timeout_error)
						{
							System.Threading.Thread.Sleep(1);
						}
						else
						{
							break;
						}
					}
				}
			}
			catch (System.Exception e)
			{
				AddExceptionMessage(MethodInfo.GetCurrentMethod().ToString(), e.Message);

				_strLastError = e.Message;
				res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
			}

			return res;
		}
		//###########################################

		internal CommonNamespace.ILoggerDescription.TypeError FindModem(int startBaudrate, ref bool is_quit)
		{
			// The loop runs one pass more than the list has entries. Pass 0 uses the port's
			// current settings; passes 1 to 8 switch to bdrates[brate - 1].
			int[] bdrates = new int[] { 9600, 115200, 19200, 1200, 2400, 4800, 38400, 57600 };
			ModemScriptCmd cmd = new ModemScriptCmd(ModemScriptCmd.CmdType.AtCmd, 1000, 9600, "AT", "OK", "0");
			CommonNamespace.ILoggerDescription.TypeError res;

			for (int brate = 0; brate < bdrates.Length + 1; brate++)
			{
				// A quit request is reported as a timeout.
				if (is_quit == true) return CommonNamespace.ILoggerDescription.TypeError.timeout_error;

				if (brate > 0)
				{
					// The rate equal to startBaudrate is skipped. Example: with startBaudrate
					// 9600, pass 1 is skipped and pass 2 tries 115200.
					if (startBaudrate == bdrates[brate - 1]) continue;

					// Each new rate uses 8 data bits, no parity, one stop bit and no handshake; a
					// failure to set it ends the search with that error.
					if ((res = _commPortClass.SetFrameParams(bdrates[brate - 1], 8, Parity.None, StopBits.One, Handshake.None)) != CommonNamespace.ILoggerDescription.TypeError.no_error)
					{
						return res;
					}
				}

				// Each rate gets two tries. Only a timeout moves on; success and every other
				// result are returned at once.
				for (int trycnt = 0; trycnt < 2; trycnt++)
				{
					if ((res = SendModemCommand(cmd._atCmd)) != CommonNamespace.ILoggerDescription.TypeError.no_error)
					{
						return res;
					}

					// The command's pause of 1000 serves as the answer timeout.
					res = RecieveModemAnswerEx(cmd._atCmd, cmd._atCmdAns1, cmd._atCmdAns2, cmd._pause, ref is_quit);
					switch (res)
					{
						case CommonNamespace.ILoggerDescription.TypeError.timeout_error: break;
						case CommonNamespace.ILoggerDescription.TypeError.no_error: return res;
						case CommonNamespace.ILoggerDescription.TypeError.commerror_error: return res;
						default: return res;
					}
				}
			}

			return CommonNamespace.ILoggerDescription.TypeError.timeout_error;
		}
		//###########################################

		internal CommonNamespace.ILoggerDescription.TypeError SendData(string cmd)
		{
			CommonNamespace.ILoggerDescription.TypeError res = CommonNamespace.ILoggerDescription.TypeError.no_error;
			// Unlike SendModemCommand, no CR is appended, so the text goes out exactly as given
			// while still being remembered for echo stripping.
			_lastCommand = cmd;

			string infoCmd = cmd;
			infoCmd = infoCmd.Replace("\r", "");
			infoCmd = infoCmd.Replace("\n", "");
			AddMessageInt(_Command + " \"" + infoCmd + "\"");

			try
			{
				_wlength = cmd.Length;

				for (int i = 0; i < _wlength; ++i)
				{
					_wbuffer[i] = (byte)cmd[i];
				}

				res = _commPortClass.WriteData(_wbuffer, 0, _wlength);
			}
			catch (System.Exception e)
			{
				AddExceptionMessage(MethodInfo.GetCurrentMethod().ToString(), e.Message);

				_strLastError = e.Message;
				res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
			}

			return res;
		}
		//###########################################

		internal CommonNamespace.ILoggerDescription.TypeError RecieveModemAnswerDialUp(int msTimeout, ref bool stop)
		{
			// Waits for a reply containing CONNECT. Any other reply that arrives ends the wait at
			// once with a communication error and leaves the reply, without CR and LF, in
			// _strLastError.
			string ansBuff = "";
			DateTime stime = System.DateTime.Now;
			CommonNamespace.ILoggerDescription.TypeError res;

			try
			{
				while (true)
				{
					if (stop == true)
					{
						res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
						break;
					}

					TimeSpan dt = (System.DateTime.Now - stime);
					if (dt.TotalMilliseconds >= msTimeout)
					{
						if (ansBuff == "")
						{
							_strLastError = _ModemTimeout;
							AddMessageInt(_strLastError);
							res = CommonNamespace.ILoggerDescription.TypeError.timeout_error;
							break;
						}
						else
						{
							AddMessageInt(_strLastError);
							res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
							break;
						}
					}

					res = RecieveModemAnswer(ref ansBuff, (int)(msTimeout - dt.TotalMilliseconds), ref stop);

					if (res == CommonNamespace.ILoggerDescription.TypeError.no_error)
					{
						if (ansBuff.IndexOf(_Connect) != -1)
						{
							string modref = ansBuff;
							modref = modref.Replace("\r", "");
							modref = modref.Replace("\n", "");
							AddMessageInt(_Answer + "  \"" + modref + "\"");
							break;
						}
						else
						{
							string modref = ansBuff;
							modref = modref.Replace("\r", "");
							modref = modref.Replace("\n", "");
							_strLastError = modref;

							res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
							break;
						}
					}
					else
					{
						// Unlike RecieveModemAnswerEx, read errors other than a timeout do not end
						// the wait here; the loop keeps reading until a reply, stop or the
						// deadline.
						if (res == CommonNamespace.ILoggerDescription.TypeError.timeout_error)
						{
							System.Threading.Thread.Sleep(1);
						}
					}
				}
			}
			catch (System.Exception e)
			{
				AddExceptionMessage(MethodInfo.GetCurrentMethod().ToString(), e.Message);

				_strLastError = e.Message;
				res = CommonNamespace.ILoggerDescription.TypeError.commerror_error;
			}

			return res;
		}	
	}
	//###########################################
}
