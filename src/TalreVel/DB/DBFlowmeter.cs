/*
 * Keeps one MySQL connection and stores device records in a device table, copying superseded rows
 * into a history table. Open saves the connection string and connects; each statement is preceded
 * by Check, which reconnects when the connection is missing or not open. Instance methods that
 * touch the connection share one reentrant lock and call one another while holding it. A serial's
 * current state is its highest-id row: DevicesRecord_Write compares the incoming record with it,
 * then archives and updates, inserts, or leaves it, and DevicesRecord_WriteFields sets chosen
 * status and text columns. Errors come back as tCode values plus a ref strerror message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MySql.Data.MySqlClient;
using CommonNamespace;

namespace TalreVel.DB
{
    internal class DBFlowmeter  
    {
        /// <summary>
        /// Result codes returned by the database methods instead of exceptions. Any caught
        /// exception maps to mysql_fail, and its message is written into the ref strerror argument.
        /// </summary>
        internal enum tCode
        {
            mysql_ok = 0,
            mysql_fail = 1,
            /// <summary>
            /// Returned when a query runs but yields no row: no device row for the serial, no row
            /// from a count query, or no matching column in information_schema.
            /// </summary>
            mysql_notfound = 2,
            mysql_size = 3
        }
        /// <summary>
        /// Column positions in the device table. Each member's value is the index of its column
        /// name in StrDevicesColNames, so code writes StrDevicesColNames[(int)tDevices.x] instead
        /// of a literal name.
        /// </summary>
        internal enum tDevices
        {
            id = 0,
            serial = 1,
            device = 2,
            hardware_id = 3,
            flow_max = 4,
            flow_cut = 5,
            current = 6,
            err = 7,
            screen_rev = 8,
            screen_src = 9,
            screen_dn = 10,
            screen_cls = 11,
            verified = 12,
            screen_k = 13,
            screen_b = 14,
            rev_hard = 15,
            rev_soft = 16,
            rev_status = 17,
            rev_text = 18,
            total_p = 19,
            total_n = 20,
            total_m = 21,
            cal_zero = 22,
            net_addr = 23,
            out_1 = 24,
            out_2 = 25,
            out_cmp1 = 26,
            out_cmp2 = 27,
            out_pulse = 28,
            type = 29,
            time = 30,
            created = 31,
            updated = 32,
            calibr = 33,
            verify = 34,
            packed = 35,
            shipped = 36,
            location = 37,
            comment = 38,
            eml = 39,
            nopowerunit = 40,
            tempclass = 41,
            pmax = 42,
            protection = 43,
            electrode = 44,
            produced = 45,
            hard_name = 46,
            service = 47,
            joining_e = 48,
            purpose_e = 49,
            magnsys_e = 50,
            modification_e = 51,
            tempclass_e = 52,
            pmax_e = 53,
            protection_e = 54,
            electrode_e = 55,
            /// <summary>
            /// size is one past the last column and equals the length of StrDevicesColNames, which
            /// is 56. Adding a column means adding a member before size and a name at the same
            /// array position, or every lookup after it shifts.
            /// </summary>
            size = 56
        }
        /// <summary>
        /// Column names in the same order as tDevices. DevicesRecord_FillRecordInternal matches
        /// reader column names against these with case-sensitive string equality. The update
        /// builders use them both as backtick-quoted identifiers and as the suffix of parameter
        /// names.
        /// </summary>
        internal static string[] StrDevicesColNames = {
          "id",
          "serial",
          "device",
          "hardware_id",
          "flow_max",
          "flow_cut",
          "current",
          "err",
          "screen_rev",
          "screen_src",
          "screen_dn",
          "screen_cls",
          "verified",
          "screen_k",
          "screen_b",
          "rev_hard",
          "rev_soft",
          "rev_status",
          "rev_text",
          "total_p",
          "total_n",
          "total_m",
          "cal_zero",
          "net_addr",
          "out_1",
          "out_2",
          "out_cmp1",
          "out_cmp2",
          "out_pulse",
          "type",
          "time",
          "created",
          "updated",
          "calibr",
          "verify",
          "packed",
          "shipped",
          "location",
          "comment",
          "eml",
          "nopowerunit",
          "tempclass",
          "pmax",
          "protection",
          "electrode",
          "produced",
          "hard_name",
          "service",
          "joining_e",
          "purpose_e",
          "magnsys_e",
          "modification_e",
          "tempclass_e",
          "pmax_e",
          "protection_e",
          "electrode_e"
        };
        public enum tLocation
        {
            EMPTY_LOCATION = -1,
            ASSEMBLY_LOCATION = 0,
            OTK_LOCATION = 1,
            SIZE_LOCATION = 2
        }
        /// <summary>
        /// Calibration status values read by DevicesRecord_WriteFields. CALIBR_STATUS_EMPTY and
        /// CALIBR_STATUS_NO both clear the calibr column to NULL, while any other value stamps it
        /// with NOW().
        /// </summary>
        public const int CALIBR_STATUS_EMPTY = -1;
        public const int CALIBR_STATUS_NO = 0;
        public const int CALIBR_STATUS_YES = 1;
        /// <summary>
        /// Verification status values read by DevicesRecord_WriteFields. The first two clear the
        /// verify date to NULL and the others set a date. The status number itself is also stored
        /// in the verified column, so POVERKA_STATUS_POVEREN_SUSPENDED writes verified '2' along
        /// with a date.
        /// </summary>
        public const int POVERKA_STATUS_EMPTY = -1;
        public const int POVERKA_STATUS_NOTPOVERKA = 0;
        public const int POVERKA_STATUS_POVEREN = 1;
        public const int POVERKA_STATUS_POVEREN_SUSPENDED = 2;
        public const int PACKED_NO = 0;
        public const int PACKED_YES = 1;
        public const int SHIPPED_NO = 0;
        public const int SHIPPED_YES = 1;
        public const int PRODUCED_NO = 0;
        public const int PRODUCED_YES = 1;

        /// <summary>
        /// Seconds a command may run before it is abandoned; every MySqlCommand built in this class
        /// is given this value.
        /// </summary>
        private const int commandtimeout = 60;
        internal int CommandTimeout { get { return commandtimeout; } }

        /// <summary>
        /// Null until Open succeeds, and set back to null by Close or by a failed Open. Check
        /// relies on this to decide that it must connect again.
        /// </summary>
        private MySqlConnection conn = null;
        internal MySqlConnection Connection { get { return conn; } }

        /// <summary>
        /// Guards conn and every statement run on it. A C# lock is reentrant for the same thread,
        /// and this class depends on that. DevicesRecord_Write holds it while calling
        /// DevicesRecord_GetLast, which calls the internal reader, which calls Check, which may
        /// call Open, and each of them takes the same lock again.
        /// </summary>
        private object sync = new object();

        /// <summary>
        /// Kept after the first Open so that Check and the parameterless Open can reconnect without
        /// the caller passing credentials again.
        /// </summary>
        private string connstr = "";

        /// <summary>
        /// Schema and table names used in every statement. The device table holds the current rows,
        /// and the history table receives the copies made by DevicesRecord_CopyInternal. They are
        /// inserted into the SQL text between backticks, not passed as parameters.
        /// </summary>
        internal string _brilatodatabase = "brilato";
        internal string _adevices = "adevices";
        internal string _ahistory = "ahistory";
        //--
        private List<string> _adevicescolumns = new List<string>();
        /// <summary>
        /// Column names of the device table, read by DevicesRecord_CopyInternal. Nothing in this
        /// class adds to the list; it is filled through this reference, for example by passing it
        /// to GetColumnsOfTable. It must hold the columns before any archive copy runs, because the
        /// copy lists exactly these columns.
        /// </summary>
        internal List<string> aDevicesColumns { get { return _adevicescolumns; } }


        //-
        internal DBFlowmeter()
        {
        }
        //-
        internal static void GetIntListFromStr(string str, List<int> list)
        {
          // Parses a comma-separated list of integers into list, replacing its contents. Each
          // piece goes through int.Parse, which accepts surrounding spaces, so "3, 14,7" yields 3,
          // 14, 7. The first piece that fails to parse ends the loop silently and keeps what was
          // added before it, so "1,x,3" yields only 1. A null str also ends quietly with an empty
          // list.
          int c;
          string tmp;
          list.Clear();
          try
          {
            for (; ; )
            {
              // Reached after the last comma has been consumed. A trailing comma such as "1,2,"
              // therefore stops here with 1 and 2 and never tries to parse an empty piece.
              if (str.Length == 0) break;
              c = str.IndexOf(",");
              // No comma is left, so the remainder is the final number.
              if (c == -1)
              {
                list.Add(int.Parse(str));
                break;
              }
              tmp = str.Substring(0, c);
              list.Add(int.Parse(tmp));
              // Drops the parsed number and its comma, so "14,7" becomes "7" for the next pass.
              str = str.Remove(0, c + 1);
            }
          }
          catch (Exception)
          {
          }
        }
        //-
        internal tCode Open(string ip, string port, string user, string pass, 
                            ref string strerror)
        {
          // TreatTinyAsBoolean=false makes Connector/NET return TINYINT(1) columns as numbers
          // rather than bool, and Charset sets the character set used for text exchanged with the
          // server. The string is kept in connstr for later reconnects.
          connstr = String.Format("Server={0};Port={1};Uid={2};Pwd={3};Charset=cp1251;TreatTinyAsBoolean=false;", ip, port, user, pass);
          return(Open(ref strerror));
        }
        //-
        internal tCode Open(ref string strerror)
        {
          // Replaces any current connection with a new one built from connstr. On failure the
          // half-made connection is disposed and conn is left null, so the next Check tries Open
          // again.
          tCode result = tCode.mysql_fail;
          lock (sync)
          {
            try
            {
              // Disposing first closes a previous connection, so a repeated Open does not leave an
              // open session behind.
              if (conn != null) conn.Dispose();
              conn = new MySqlConnection();
              conn.ConnectionString = connstr;
              conn.Open();
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              // Errors from disposing the failed connection are swallowed so that the original
              // message is the one that reaches strerror.
              try { conn.Dispose(); conn = null; } 
              catch (Exception) { }
              // #1 marks a MySqlException and #2 any other exception. Every method in this class
              // uses the same numbering, followed by the method name.
              strerror = String.Format("{0} (#1, Open): {1}", 
                                       StringProvider.GetString("DataBase_OpenDataBaseError"),
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              try { conn.Dispose(); conn = null; }
              catch (Exception) { }
              strerror = String.Format("{0} (#2, Open): {1}",
                                       StringProvider.GetString("DataBase_OpenDataBaseError"),
                                       e.Message);
              result = tCode.mysql_fail;
            }
          }
          return(result);
        }
        //-
        internal bool Check(ref string strerror)
        {
          // Makes sure a usable connection exists before a statement runs, and every query method
          // calls it first. A null conn is opened. A conn in any other state than Open, such as
          // Closed or Broken, is closed and then reopened from connstr. Returns false with
          // strerror set by Open if reconnecting fails.
          bool result = false;
          lock (sync)
          {
            try
            {
              if (conn == null)
              {
                if (Open(ref strerror) != tCode.mysql_ok) return (false);
              }
              else
              {
                if (conn.State != System.Data.ConnectionState.Open)
                {
                  // Close nulls conn even when closing throws, so the following Open always starts
                  // from a new connection object. Close's own result is not checked here.
                  Close(ref strerror);
                  if (Open(ref strerror) != tCode.mysql_ok) return (false);
                }
              } 
              result = true;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, Check): {1}",
                                       StringProvider.GetString("DataBase_CheckConnectionError"),
                                       e.Message);
              result = false;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, Check): {1}",
                                       StringProvider.GetString("DataBase_CheckConnectionError"),
                                       e.Message);
              result = false;
            }
          }
          return(result);
        }
        //-
        internal bool Close(ref string strerror)
        {
          // Closes the connection and drops the reference. Returns false with strerror set if
          // closing throws, but conn becomes null either way, which makes the next Check
          // reconnect.
          bool result = false;
          lock (sync)
          {
            try
            {
              if (conn != null) conn.Close();
              result = true;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, Close): {1}",
                                       StringProvider.GetString("DataBase_CloseDataBaseError"),
                                       e.Message);
              result = false;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, Close): {1}",
                                       StringProvider.GetString("DataBase_CloseDataBaseError"),
                                       e.Message);
              result = false;
            }
            // Sits outside the try so that it runs on both success and failure.
            conn = null;
          }
          return(result);
        }
        //-
        internal tCode GetColumnsOfTable(List<string> columns, string database, string table, ref string strerror)
        {
          // Lists the column names of database.table by running DESC, which returns one row per
          // column with the name in its first field. columns is cleared before anything else, so
          // on failure it is empty or holds only the names read before the error.
          tCode result = tCode.mysql_fail;
          // The names go into the SQL text between backticks rather than as parameters, because
          // identifiers cannot be bound as parameters.
          string sql = String.Format("DESC `{0}`.`{1}`", database, table);

          MySqlCommand cmd = null;
          MySqlDataReader rdr = null;
          lock (sync)
          {
            try
            {
              columns.Clear();
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              cmd = new MySqlCommand(sql, this.conn);
              cmd.CommandTimeout = commandtimeout;
              rdr = cmd.ExecuteReader();
              while (rdr.Read())
              {
                // Field 0 of each DESC row is the column name.
                columns.Add((string)rdr[0]);
              };
              rdr.Close();
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetColumnsOfTable", 
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetColumnsOfTable", 
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              // Also runs when Check fails and the method returns early; cmd and rdr are still
              // null then.
              if (cmd != null)
              {
                cmd.Dispose();
              }
              if (rdr != null)
              {
                rdr.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        internal tCode DevicesRecord_GetLast(uint serial, DBFlowmeterRecBin rec, ref string strerror)
        {
          // Reads the newest device-table row for serial into rec. rec is first converted into its
          // string form, so fields with no matching column keep the caller's values, and the row's
          // columns overwrite the rest. On mysql_notfound strerror names the serial; on mysql_fail
          // the message comes from the lower method.
          tCode result = tCode.mysql_fail;
          DBFlowmeterRecStr recstr = null;
          lock (sync)
          {
            recstr = new DBFlowmeterRecStr();
            recstr.Convert(rec);
            result = DevicesRecord_GetLastInternal(serial, recstr, ref strerror);
            if (result == tCode.mysql_ok)
            {
              // rec is converted back only when a row was found; otherwise it is left as passed
              // in.
              rec.Convert(recstr);
              result = tCode.mysql_ok;
            }
            if (result == tCode.mysql_notfound)
            {
              strerror = String.Format("{0} (serial №{1}), DevicesRecord_GetLast", 
                                       StringProvider.GetString("DataBase_DeviceRecordNotFound"),
                                       serial.ToString());
            }
          }
          return (result);
        }
        //-
        private tCode DevicesRecord_WriteInternal(ref long id, DBFlowmeterRecStr rec, 
                                                  ref string strerror)
        {
          // Creates a device row in two steps. An INSERT sets only serial to '0', LastInsertedId
          // gives the new row's id, and DevicesRecord_UpdateInternal then fills every data column
          // from rec with created and updated set to NOW(). The statements are separate, so if the
          // update fails the inserted row keeps serial 0 and id has already been written.
          tCode result = tCode.mysql_fail;
          string sqc = "";
          MySqlCommand cmd = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              // Inserting one column is enough to get a new generated id. The other columns hold
              // their table defaults until the update runs.
              sqc = String.Format(
                    "INSERT INTO `{0}`.`{1}` SET `{2}`='{3}';",
                    _brilatodatabase,
                    _adevices,
                    StrDevicesColNames[(int)tDevices.serial],
                    "0");
              cmd = new MySqlCommand(sqc, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sqc;
              cmd.ExecuteNonQuery();
              // id is a ref argument, so the caller sees the new id even if the update below
              // fails.
              id = cmd.LastInsertedId;
              result = DevicesRecord_UpdateInternal(id, rec, true, ref strerror);
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_WriteInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_WriteInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        internal tCode DevicesRecord_Write(ref long id, DBFlowmeterRecBin rec, 
                                           DBFlowmeterFields fields, ref string strerror)
        {
          // Stores rec as the current state of its serial. The newest row is read first. If rec
          // equals it, no record columns change; if rec differs, the old row is copied to history
          // and updated in place, keeping its created time; if no row exists, a new one is
          // inserted. When fields is not null, it is then applied through
          // DevicesRecord_WriteFields. On success id is the row's id; a failed read returns
          // mysql_fail with id unchanged.
          bool updaterec = true;
          bool rowexists = true;
          long oldid = 0;
          tCode result = tCode.mysql_fail;
          DBFlowmeterRecBin oldrec = null;
          DBFlowmeterRecStr recstr = null;
          lock (sync)
          {
            oldrec = new DBFlowmeterRecBin();
            recstr = new DBFlowmeterRecStr();
            recstr.Convert(rec);
            // A not-found result also writes its message into strerror, so strerror can hold text
            // even when this method ends with mysql_ok.
            result = DevicesRecord_GetLast(rec.m_serial, oldrec, ref strerror);

            // Only mysql_ok and mysql_notfound enter the switch. mysql_fail skips it and is
            // returned at the end.
            switch (result)
            {
              case tCode.mysql_ok:
              case tCode.mysql_notfound:
              {
                // rowexists is true exactly when a row already exists, and then selects
                // archive-and-update over a fresh insert. updaterec turns false only when the
                // existing row matches rec.
                if (result == tCode.mysql_ok)
                {
                  // IsEquals decides whether anything needs writing. When the records are equal,
                  // updaterec turns false and no history copy is made for the record columns.
                  if (rec.IsEquals(oldrec)) updaterec = false;
                }
                else
                  rowexists = false;

                if (updaterec)
                {
                  if (rowexists)
                  {
                    // The archive copy runs before the update so that the history table holds the
                    // row as it was. If the copy fails, the row is not changed.
                    result = DevicesRecord_CopyInternal(oldrec.m_id, ref strerror);
                    if (result != tCode.mysql_ok) return (result);

                    // Passing false keeps the original created time, while updated is still set to
                    // NOW().
                    result = DevicesRecord_UpdateInternal(oldrec.m_id, recstr, 
                                                          false, ref strerror);
                    if (result != tCode.mysql_ok) return (result);

                    oldid = oldrec.m_id;
                  }
                  else
                  {
                    // For a new serial, WriteInternal inserts the row and returns its id in oldid.
                    result = DevicesRecord_WriteInternal(ref oldid, recstr, ref strerror);
                    if (result != tCode.mysql_ok) return (result);
                  }
                  // copyrec is false here because the row was archived just above or was newly
                  // created, so WriteFields does not copy it again.
                  if (fields != null)
                  {
                    result = DevicesRecord_WriteFields(rec.m_serial, fields, false, 
                                                       ref strerror);
                    if (result != tCode.mysql_ok) return (result);
                  }
                }
                else
                {
                  if (rowexists)
                  {
                    if (fields != null)
                    {
                      // The record itself is unchanged, so no copy has been made yet. Passing
                      // copyrec true makes WriteFields archive the row before it changes the
                      // flagged fields.
                      result = DevicesRecord_WriteFields(rec.m_serial, fields, true, 
                                                         ref strerror);
                      if (result != tCode.mysql_ok) return (result);
                    }
                  }
                  // With no change, the existing row's id is the one returned.
                  oldid = oldrec.m_id;
                }
                id = oldid;
                return (tCode.mysql_ok);
              }
            }
          }
          // Reached only when DevicesRecord_GetLast returned mysql_fail.
          return (result);
        }
        //-
        internal tCode DevicesRecord_WriteFields(uint serial, DBFlowmeterFields fields, 
                                                 bool copyrec, ref string strerror)
        {
          // Updates only the columns whose m_b flag is set in fields, on the newest row for
          // serial; that row must exist, otherwise not-found is returned. With copyrec the row is
          // copied to history first. The SET list grows one piece at a time: fixed values such as
          // NULL and NOW() are written as text, and free values are bound through SetParameter. If
          // no flag is set, no UPDATE runs and the result is still mysql_ok, though a requested
          // copy has already been made.
          int fieldscount = 0;
          tCode result = tCode.mysql_fail;
          DBFlowmeterRecBin oldrec = null;
          string sqc = "";
          string tmpsqc = "";
          string tmpval = "";
          MySqlCommand cmd = null;
          lock (sync)
          {
            oldrec = new DBFlowmeterRecBin();

            result = DevicesRecord_GetLast(serial, oldrec, ref strerror);
            if (result != tCode.mysql_ok) return (result);

            // Archiving happens before the command is built, so a failed copy returns without
            // touching the row.
            if (copyrec)
            {
              result = DevicesRecord_CopyInternal(oldrec.m_id, ref strerror);
              if (result != tCode.mysql_ok) return (result);
            }
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              // The command is created up front with empty text so that SetParameter can attach
              // parameters while the SET list is built. CommandText is assigned once the whole
              // statement is known.
              cmd = new MySqlCommand(sqc, conn);
              cmd.CommandTimeout = commandtimeout;

              // калибровка
              if (fields.m_bCalibr)
              {
                // fieldscount counts the pieces already in the SET list, and the separator goes
                // before every piece except the first. With calibr and packed flagged, for
                // example, the list reads `calibr`=NOW(), `packed`=NULL.
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                // EMPTY and NO both clear the column. Any other status, for example
                // CALIBR_STATUS_YES (1), stamps the current server time.
                if (fields.m_Calibr == CALIBR_STATUS_EMPTY)
                {
                  tmpval = "NULL";
                }
                else if (fields.m_Calibr == CALIBR_STATUS_NO)
                {
                  tmpval = "NULL";
                }
                else
                {
                  tmpval = "NOW()";
                }
                //-
                tmpsqc = String.Format("`{0}`={1}", 
                                       StrDevicesColNames[(int)tDevices.calibr],
                                       tmpval);
                sqc += tmpsqc;
                fieldscount++;
              }
              // поверка
              if (fields.m_bVerified)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                // Both the empty status and the not-verified status clear the verify date; every
                // other status sets a date.
                if (fields.m_Verified == POVERKA_STATUS_EMPTY)
                {
                  tmpval = "NULL";
                }
                else if (fields.m_Verified == POVERKA_STATUS_NOTPOVERKA)
                {
                  tmpval = "NULL";
                }
                else
                {
                  tmpval = "NOW()";
                  // new DateTime(0) is the default value and means no explicit date was given, so
                  // NOW() stays. Otherwise the given date is written as a quoted literal.
                  if (fields.m_VerifyDate != new DateTime(0))
                  {
                    // Month and day are not zero-padded here, so month 3 is written as 3. The
                    // produced column below pads them with D2.
                    tmpval = String.Format("'{0}-{1}-{2}'", 
                                           fields.m_VerifyDate.Year,                                           
                                           fields.m_VerifyDate.Month,
                                           fields.m_VerifyDate.Day);
                  }
                }
                //-
                tmpsqc = String.Format("`{0}`={1}", 
                                       StrDevicesColNames[(int)tDevices.verify],
                                       tmpval);
                sqc += tmpsqc;
                // The status number is also written to the verified column, inside the same piece
                // that fieldscount counts once.
                tmpsqc = String.Format(", `{0}`='{1}'", 
                                       StrDevicesColNames[(int)tDevices.verified],
                                       fields.m_Verified);
                sqc += tmpsqc;
                fieldscount++;
              }
              // упаковка
              if (fields.m_bPacked)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }

                // This flag is a bool, not a status code: true stamps NOW() and false clears to
                // NULL. The shipped flag below works the same way.
                if (fields.m_Packed)
                {
                  tmpval = "NOW()";
                }
                else
                {
                  tmpval = "NULL";
                }
                //-
                tmpsqc = String.Format("`{0}`={1}", 
                                       StrDevicesColNames[(int)tDevices.packed],
                                       tmpval);
                sqc += tmpsqc;
                fieldscount++;
              }
              // отправка
              if (fields.m_bShipped)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                if (fields.m_Shipped)
                {
                  tmpval = "NOW()";
                }
                else
                {
                  tmpval = "NULL";
                }
                //-
                tmpsqc = String.Format("`{0}`={1}", 
                                       StrDevicesColNames[(int)tDevices.shipped],
                                       tmpval);
                sqc += tmpsqc;
                fieldscount++;
              }
              // производство
              if (fields.m_bProduced)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                // The default DateTime (ticks 0) means no production date, and NULL is written.
                if (fields.m_Produced != new DateTime(0))
                {
                  // D2 pads month and day to two digits; any year from 1000 on already has four
                  // digits.
                  tmpval = String.Format("'{0}-{1}-{2}'", fields.m_Produced.Year.ToString("D2"), 
                                                          fields.m_Produced.Month.ToString("D2"),
                                                          fields.m_Produced.Day.ToString("D2"));
                }
                else
                {
                  tmpval = "NULL";
                }
                //-
                tmpsqc = String.Format("`{0}`={1}", 
                                       StrDevicesColNames[(int)tDevices.produced],
                                       tmpval);
                sqc += tmpsqc;
                fieldscount++;
              }
              // местоположение
              if (fields.m_bLocation)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                // From here on, each value is bound as a parameter named after its column, such as
                // @location, holding the value's ToString() text.
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.location],
                                      fields.m_Location);
                sqc += tmpsqc;
                fieldscount++;
              }
              // тип канала И.Ш.
              if (fields.m_bChannelType)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.type],
                                      fields.m_ChannelType);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Температурный класс
              if (fields.m_bTempClass)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.tempclass],
                                      fields.m_TempClass);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Давление
              if (fields.m_bPMax)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.pmax],
                                      fields.m_PMax);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Защита
              if (fields.m_bProtection)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.protection],
                                      fields.m_Protection);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Тип электрода
              if (fields.m_bElectrode)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.electrode],
                                      fields.m_Electrode);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Аппаратная версия
              if (fields.m_bHardName)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.hard_name],
                                      fields.m_HardName);
                sqc += tmpsqc;
                fieldscount++;
              }
              // настройка
              if (fields.m_bService)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.service],
                                      fields.m_Service);
                sqc += tmpsqc;
                fieldscount++;
              }
              // без IP65
              if (fields.m_bEml)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.eml],
                                      fields.m_Eml);
                sqc += tmpsqc;
                fieldscount++;
              }
              // примечание
              if (fields.m_bComment)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.comment],
                                      fields.m_Comment);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Способ монтажа
              if (fields.m_bJoining_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.joining_e],
                                      fields.m_Joining_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Расходомер
              if (fields.m_bPurpose_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.purpose_e],
                                      fields.m_Purpose_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Магнитная система
              if (fields.m_bMagnsys_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.magnsys_e],
                                      fields.m_Magnsys_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Модификация
              if (fields.m_bModification_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.modification_e],
                                      fields.m_Modification_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Температурный класс
              if (fields.m_bTempclass_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.tempclass_e],
                                      fields.m_Tempclass_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Давление
              if (fields.m_bPmax_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.pmax_e],
                                      fields.m_Pmax_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Защита
              if (fields.m_bProtection_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.protection_e],
                                      fields.m_Protection_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              // Электрод
              if (fields.m_bElectrode_e)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }
                tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.electrode_e],
                                      fields.m_Electrode_e);
                sqc += tmpsqc;
                fieldscount++;
              }
              //-
              if (fieldscount > 0)
              {
                if (fieldscount > 0)
                {
                  sqc += ", ";
                }

                // updated is stamped whenever at least one field changed. It goes last, so the
                // list ends without a separator.
                tmpsqc = String.Format("`{0}`={1}",
                                       StrDevicesColNames[(int)tDevices.updated],
                                       "NOW()");
                sqc += tmpsqc;
                //-
                if (sqc.Length > 0)
                {
                  // Removes a trailing separator if one is present.
                  if (sqc.EndsWith(", "))
                  {
                    sqc = sqc.Remove(sqc.Length - 2, 2);
                  }
                  else if (sqc[sqc.Length - 1] == ',')
                    sqc = sqc.Remove(sqc.Length - 1, 1);
                }
                //-
                tmpsqc = String.Format(" WHERE `{0}`.`{1}`='{2}';",
                                       _adevices,
                                       StrDevicesColNames[(int)tDevices.id],
                                       oldrec.m_id);
                // The WHERE clause targets by id the row found by DevicesRecord_GetLast, so only
                // the newest row for the serial changes.
                sqc += tmpsqc;
                // The UPDATE head is prepended last because the SET list had to be built first.
                sqc = String.Format("UPDATE `{0}`.`{1}` SET ", _brilatodatabase, _adevices) + sqc;
                cmd.CommandText = sqc;
                cmd.ExecuteNonQuery();
              }
              // Also the result when no flag was set and no statement ran.
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_WriteFields",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_WriteFields",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        private static string SetParameter(MySqlCommand cmd, string column, object value)
        {
          // Adds a parameter named @column holding value's ToString() text, or an empty string for
          // null, and returns the `column`=@column piece for a SET list. Values therefore reach
          // the server as strings, and the server converts them to the column type. Each column
          // may appear only once per command, because the parameter name is derived from it.
          string name = "@" + column;
          cmd.Parameters.AddWithValue(name, value != null ? value.ToString() : "");
          return (String.Format("`{0}`={1}", column, name));
        }
        //-
        private tCode DevicesRecord_UpdateInternal(long id, DBFlowmeterRecStr rec, 
                                                   bool updatecreated, ref string strerror)
        {
          // Overwrites the record columns of the row with the given id from rec, all as bound
          // parameters. It sets serial through time, then updated=NOW(), and created=NOW() only
          // when updatecreated is true. Status and text columns handled by
          // DevicesRecord_WriteFields are not in this statement, so they keep their values. An id
          // that matches no row still returns mysql_ok.
          tCode result = tCode.mysql_fail;
          string sqc = "";
          string tmpsqc = "";
          MySqlCommand cmd = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              // Created with empty text so parameters can be added while the SET list is built;
              // CommandText is set just before execution.
              cmd = new MySqlCommand(sqc, conn);
              cmd.CommandTimeout = commandtimeout;
              //-
              sqc = String.Format("UPDATE `{0}`.`{1}` SET ",
                                  _brilatodatabase,
                                  _adevices);
              //-
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.serial],
                                    rec.m_serial) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.device], 
                                    rec.m_devtype) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.hardware_id],
                                    rec.m_plataid) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.flow_max],
                                    rec.m_flowmax) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.flow_cut],
                                    rec.m_flowcut) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.current],
                                    rec.m_current) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.err], 
                                    rec.m_err) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_rev], 
                                    rec.m_softverfix) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_src], 
                                    rec.m_crcfix) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_dn],
                                    rec.m_du) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_cls],
                                    rec.m_class) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_k],
                                    rec.m_k) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.screen_b],
                                    rec.m_b) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.rev_hard],
                                    rec.m_hardver) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.rev_soft], 
                                    rec.m_softverreal) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.rev_status], 
                                    rec.m_statusreg) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.rev_text], 
                                    rec.m_strversion) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.total_p], 
                                    rec.m_integralplus) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.total_n], 
                                    rec.m_integralminus) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.total_m], 
                                    rec.m_worktime) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.cal_zero], 
                                    rec.m_zero) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.net_addr], 
                                    rec.m_netaddr) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.out_1], 
                                    rec.m_out1type) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.out_2], 
                                    rec.m_out2type) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.out_cmp1], 
                                    rec.m_cmp1) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.out_cmp2], 
                                    rec.m_cmp2) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.out_pulse], 
                                    rec.m_weightimp) + ", ";
              sqc += tmpsqc;
              tmpsqc = SetParameter(cmd, StrDevicesColNames[(int)tDevices.time], 
                                    rec.m_datetime) + ", ";
              sqc += tmpsqc;
              // Only a freshly inserted row gets a creation time; updates of an existing row pass
              // false.
              if (updatecreated)
              {
                tmpsqc = String.Format("`{0}`={1}, ", StrDevicesColNames[(int)tDevices.created],
                                                       "NOW()");
                sqc += tmpsqc;
              }
              tmpsqc = String.Format("`{0}`={1}, ", StrDevicesColNames[(int)tDevices.updated],
                                                     "NOW()");
              sqc += tmpsqc;
              if (sqc.Length > 0)
              {
                // Every piece ends with ", ", so the last one is trimmed before the WHERE clause.
                // For example, "...`updated`=NOW(), " becomes "...`updated`=NOW()".
                if (sqc.EndsWith(", "))
                {
                  sqc = sqc.Remove(sqc.Length - 2, 2);
                }
                else if (sqc[sqc.Length - 1] == ',')
                  sqc = sqc.Remove(sqc.Length - 1, 1);
              }
              // id is a number formatted into the text, so the statement affects only that row.
              tmpsqc = String.Format(" WHERE `{0}`.`{1}`='{2}';", 
                                     _adevices, 
                                     StrDevicesColNames[(int)tDevices.id], 
                                     id);
              sqc += tmpsqc;
              cmd.CommandText = sqc;
              cmd.ExecuteNonQuery();
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_UpdateInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_UpdateInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        private tCode DevicesRecord_CopyInternal(long id, ref string strerror)
        {
          // Copies one device-table row into the history table with INSERT ... SELECT. Every
          // column from _adevicescolumns except id is listed in both parts, so the history row's
          // id comes from the history table's own default. The history table must have columns
          // with the same names. The list must be filled before this runs.
          int i;
          tCode result = tCode.mysql_fail;
          string sqc = "";
          string columns = "";
          string tmpstr = "";
          MySqlCommand cmd = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              for (i = 0; i < _adevicescolumns.Count; i++)
              {
                // Skipping id keeps the copied value out of the history table's key. Columns id,
                // serial and device, for example, give `serial`, `device`.
                if (_adevicescolumns[i] != StrDevicesColNames[(int)tDevices.id])
                {
                  tmpstr = "`" + _adevicescolumns[i] + "`";
                  if (columns != "") columns += ", ";
                  columns += tmpstr;
                }
              }
              // The same column list is used on both sides, so the values line up by position.
              sqc = String.Format(
                    "INSERT INTO `{0}`.`{1}` ({2}) SELECT {3} FROM `{4}`.`{5}` WHERE `{6}`='{7}';",
                    _brilatodatabase,
                    _ahistory,
                    columns,
                    columns,
                    _brilatodatabase,
                    _adevices,
                    StrDevicesColNames[(int)tDevices.id], 
                    id);
              cmd = new MySqlCommand(sqc, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sqc;
              cmd.ExecuteNonQuery();
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_CopyInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_CopyInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        private tCode DevicesRecord_GetLastInternal(uint serial, DBFlowmeterRecStr rec, 
                                                    ref string strerror)
        {
          // Selects the row with the largest id for serial, which is taken as the device's current
          // state, and passes it to DevicesRecord_FillRecordInternal. HasRows decides the result
          // before reading: mysql_ok when a row exists and mysql_notfound otherwise. Check or
          // query errors give mysql_fail. The fill method's own result is not checked.
          tCode result = tCode.mysql_fail;
          string sqc = "";
          MySqlCommand cmd = null;
          MySqlDataReader rdr = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              // serial is an unsigned number formatted as text. ORDER BY id DESC LIMIT 1 keeps
              // only the newest row.
              sqc = String.Format("SELECT * FROM `{0}`.`{1}` WHERE `{2}`='{3}' ORDER BY `{4}` DESC LIMIT 1;",
                                  _brilatodatabase,
                                  _adevices,
                                  StrDevicesColNames[(int)tDevices.serial],
                                  serial.ToString(),
                                  StrDevicesColNames[(int)tDevices.id]);
              cmd = new MySqlCommand(sqc, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sqc; 
              rdr = cmd.ExecuteReader();
              if (rdr.HasRows)
                result = tCode.mysql_ok;
              else
                result = tCode.mysql_notfound;
              while (rdr.Read())
              {
                DevicesRecord_FillRecordInternal(rdr, rec, ref strerror);
              };
              rdr.Close();
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_GetLastInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_GetLastInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
              if (rdr != null)
              {
                rdr.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        private tCode DevicesRecord_FillRecordInternal(MySqlDataReader rdr, DBFlowmeterRecStr rec, 
                                                       ref string strerror)
        {
          // Copies each column of the current reader row into the matching string field of rec,
          // chosen by exact column name. Unmatched columns are ignored, and rec fields without a
          // column keep their values. If GetName or GetString throws for a column, for example on
          // a NULL value, the empty string is used, so NULL is stored as "". An empty screen_cls
          // is stored as a single space instead.
          int i = 0;
          string name;
          string value;
          tCode result = tCode.mysql_fail;
          lock (sync)
          {
            try
            {
              i = 0;
              for (; i < rdr.FieldCount; i++)
              {
                name = "";
                value = "";
                try
                {
                  // A separate try block for each call lets one unreadable column fall back to ""
                  // without stopping the rest of the row.
                  name = rdr.GetName(i);
                }
                catch(Exception) { }
                try
                {
                  value = rdr.GetString(i);
                }
                catch (Exception) { }
                //--
                if (name == StrDevicesColNames[(int)tDevices.id])
                  rec.m_id = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.serial])
                  rec.m_serial = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.device])
                  rec.m_devtype = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.hardware_id])
                  rec.m_plataid = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.flow_max])
                  rec.m_flowmax = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.flow_cut])
                  rec.m_flowcut = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.current])
                  rec.m_current = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.err])
                  rec.m_err = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_rev])
                  rec.m_softverfix = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_src])
                  rec.m_crcfix = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_dn])
                  rec.m_du = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_cls])
                  rec.m_class = value != "" ? value : " ";
                else
                if (name == StrDevicesColNames[(int)tDevices.verified])
                  rec.m_verified = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_k])
                  rec.m_k = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.screen_b])
                  rec.m_b = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.rev_hard])
                  rec.m_hardver = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.rev_soft])
                  rec.m_softverreal = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.rev_status])
                  rec.m_statusreg = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.rev_text])
                  rec.m_strversion = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.total_p])
                  rec.m_integralplus = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.total_n])
                  rec.m_integralminus = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.total_m])
                  rec.m_worktime = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.cal_zero])
                  rec.m_zero = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.net_addr])
                  rec.m_netaddr = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.out_1])
                  rec.m_out1type = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.out_2])
                  rec.m_out2type = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.out_cmp1])
                  rec.m_cmp1 = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.out_cmp2])
                  rec.m_cmp2 = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.out_pulse])
                  rec.m_weightimp = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.time])
                  rec.m_datetime = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.created])
                  rec.m_createtime = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.updated])
                  rec.m_modifytime = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.calibr])
                  rec.m_calibr = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.verify])
                  rec.m_verify = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.packed])
                  rec.m_packed = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.shipped])
                  rec.m_shipped = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.type])
                  rec.m_type = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.nopowerunit])
                  rec.m_nopowerunit = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.tempclass])
                  rec.m_tempclass = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.pmax])
                  rec.m_pmax = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.protection])
                  rec.m_protection = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.electrode])
                  rec.m_electrode = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.produced])
                  rec.m_produced = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.hard_name])
                  rec.m_hard_name = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.service])
                  rec.m_service = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.joining_e])
                  rec.m_joining_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.purpose_e])
                  rec.m_purpose_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.magnsys_e])
                  rec.m_magnsys_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.modification_e])
                  rec.m_modification_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.tempclass_e])
                  rec.m_tempclass_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.pmax_e])
                  rec.m_pmax_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.protection_e])
                  rec.m_protection_e = value;
                else
                if (name == StrDevicesColNames[(int)tDevices.electrode_e])
                  rec.m_electrode_e = value;
              }
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_FillRecordInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "DevicesRecord_FillRecordInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
          }
          return (result);
        }
        //-
        internal tCode ExecuteNonQuery(ref long id, string sql, ref string strerror)
        {
          // Runs any statement the caller supplies, after Check, and returns the command's
          // LastInsertedId in id. That value carries the new key after an INSERT into a table with
          // an auto-increment column. The SQL is executed as given, and no parameters are added
          // here.
          tCode result = tCode.mysql_fail;
          MySqlCommand cmd = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              cmd = new MySqlCommand(sql, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sql;
              cmd.ExecuteNonQuery();
              // id is assigned only after the statement succeeds; on failure it keeps the caller's
              // value.
              id = cmd.LastInsertedId;

              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "ExecuteNonQuery",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "ExecuteNonQuery",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        internal static void ReplaceNanInObjectArray(object[] array)
        {
          // Replaces NaN entries in place with -1e+06f. Only boxed float and double values are
          // tested, by exact runtime type, so a NaN inside any other type is left alone. A null
          // array and null entries are skipped.
          if (array != null)
          {
            for (int i = 0; i < array.Length; i++)
            {
              if (array[i] != null)
              {
                if (array[i].GetType() == typeof(float))
                {
                  if (float.IsNaN((float)array[i]))
                    array[i] = -1e+06f;
                }
                else if (array[i].GetType() == typeof(double))
                {
                  if (double.IsNaN((double)array[i]))
                    array[i] = -1e+06f;
                }
              }
            }
          }
        }
        //-
        internal static void ReplaceNanNullInObjectArray(object[] array)
        {
          // Uses the same scan as ReplaceNanInObjectArray, but a NaN float or double entry becomes
          // null; other entries are unchanged.
          if (array != null)
          {
            for (int i = 0; i < array.Length; i++)
            {
              if (array[i] != null)
              {
                if (array[i].GetType() == typeof(float))
                {
                  if (float.IsNaN((float)array[i]))
                    array[i] = null;
                }
                else if (array[i].GetType() == typeof(double))
                {
                  if (double.IsNaN((double)array[i]))
                    array[i] = null;
                }
              }
            }
          }
        }
        //
        internal tCode GetRecordsCount(string sql, ref int count, ref string strerror)
        {
          // Runs a caller-supplied query and reads an integer into count from any column whose
          // name contains COUNT. mysql_notfound means the query returned no rows, and count is
          // untouched then. Within a row the last matching column wins, and across several rows
          // the last row's value stays.
          tCode result = tCode.mysql_fail;
          MySqlCommand cmd = null;
          MySqlDataReader rdr = null;
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              cmd = new MySqlCommand(sql, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sql;
              rdr = cmd.ExecuteReader();
              if (rdr.HasRows)
                result = tCode.mysql_ok;
              else
                result = tCode.mysql_notfound;
              // The fill method's result is ignored. A value that int.Parse rejects leaves count
              // unchanged and puts a message in strerror, while this method still returns
              // mysql_ok.
              while (rdr.Read())
              {
                GetRecordsCount_FillInternal(rdr, ref count, ref strerror);
              };
              rdr.Close();
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
              if (rdr != null)
              {
                rdr.Dispose();
              }
            }
          }
          return (result);
        }
        //-
        private tCode GetRecordsCount_FillInternal(MySqlDataReader rdr, ref int count,
                                                   ref string strerror)
        {
          // Looks at every column of the current row and parses into count any column whose name
          // contains "COUNT", matched case-sensitively. MySQL names an unaliased expression column
          // by its text, so SELECT COUNT(*) ... yields a column "COUNT(*)" that matches. count(*)
          // written in lower case, or an alias without those capitals, does not match.
          int i = 0;
          string name;
          string value;
          tCode result = tCode.mysql_fail;
          lock (sync)
          {
            try
            {
              i = 0;
              for (; i < rdr.FieldCount; i++)
              {
                name = "";
                value = "";
                try
                {
                  name = rdr.GetName(i);
                }
                catch (Exception) { }
                // A NULL or unreadable value falls back to "", which int.Parse then rejects,
                // sending control to the outer catch.
                try
                {
                  value = rdr.GetString(i);
                }
                catch (Exception) { }
                //--
                if (name.IndexOf("COUNT") != -1)
                  count = int.Parse(value);
              }
              result = tCode.mysql_ok;
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount_FillInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount_FillInternal",
                                       e.Message);
              result = tCode.mysql_fail;
            }
          }
          return (result);
        }
        //-
        internal tCode GetEnumValues(string db, string table, string field, List<string> data, ref string strerror)
        {
          // Reads the allowed values of an ENUM or SET column from information_schema.COLUMNS and
          // appends them to data, which is not cleared first. db, table and field are bound as
          // parameters. mysql_notfound means no such column. A column type without parentheses or
          // quotes adds nothing but still returns mysql_ok.
          string sql;
          int start = 0;
          int end = 0;
          string temp;
          tCode result = tCode.mysql_fail;
          MySqlCommand cmd = null;
          MySqlDataReader rdr = null;
          string strval = "";
          lock (sync)
          {
            try
            {
              if (!Check(ref strerror))
              {
                return (tCode.mysql_fail);
              }
              sql = "SELECT COLUMN_TYPE FROM information_schema.`COLUMNS` WHERE TABLE_SCHEMA=@db AND TABLE_NAME=@table AND COLUMN_NAME=@field";
              cmd = new MySqlCommand(sql, conn);
              cmd.CommandTimeout = commandtimeout;
              cmd.CommandText = sql;
              cmd.Parameters.AddWithValue("@db", db);
              cmd.Parameters.AddWithValue("@table", table);
              cmd.Parameters.AddWithValue("@field", field);
              rdr = cmd.ExecuteReader();
              if (rdr.HasRows)
                result = tCode.mysql_ok;
              else
                result = tCode.mysql_notfound;
              // Only one row is expected; if several came back, strval would keep the last one.
              while (rdr.Read())
              {
                try
                {
                  rdr.GetName(0);
                }
                catch (Exception) { };
                try
                {
                  strval = rdr.GetString(0);
                }
                catch (Exception) { };
              }
              if (!strval.Equals(""))
              {
                // For example, enum('low','high') gives the text between the first '(' and the
                // next ')', which is 'low','high'.
                if ((start = strval.IndexOf("(", 0)) != -1)
                {
                  if ((end = strval.IndexOf(")", start)) != -1)
                  {
                    strval = strval.Substring(start + 1, end - start - 1);
                    while (true)
                    {
                      // Each pass takes the first quoted piece, adds it to data, then removes it
                      // along with its quotes. For 'low','high' this yields low and leaves
                      // ,'high', then yields high, and then no quote remains and the loop ends. A
                      // value that itself contains ')' or a quote is cut at that character.
                      if ((start = strval.IndexOf("\'", 0)) == -1) break;
                      if ((end = strval.IndexOf("\'", start + 1)) == -1) break;
                      temp = strval.Substring(start + 1, end - start - 1);
                      data.Add(temp);
                        // delete str in string
                      strval = strval.Remove(start, (end - start) + 1);
                    }
                  }
                }
              }
              // On success the reader is closed here; on every path it is also disposed in
              // finally.
              rdr.Close();
            }
            catch (MySqlException e)
            {
              strerror = String.Format("{0} (#1, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            catch (Exception e)
            {
              strerror = String.Format("{0} (#2, {1}): {2}",
                                       StringProvider.GetString("DataBase_WorkDataBaseError"),
                                       "GetRecordsCount",
                                       e.Message);
              result = tCode.mysql_fail;
            }
            finally
            {
              if (cmd != null)
              {
                cmd.Dispose();
              }
              if (rdr != null)
              {
                rdr.Dispose();
              }
            }
          }
          return (result);
        }
    }
}
