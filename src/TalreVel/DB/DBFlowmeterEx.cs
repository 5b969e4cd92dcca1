/*
 * Wraps the base flowmeter database class so that its operations run under one lock and failures
 * reach the operator. Connection settings arrive through SetTunes or Tunes, which closes the old
 * link when the settings change and opens one when the held settings use the database. Most
 * wrappers call the base overload of the same name with a ref error string, then pass a failure to
 * the optional callAddErrorMessage hook and show it in a message box owned by the form, marshalled
 * to the form's UI thread. CreateTable and CreateTable_Columns build their own CREATE and ALTER
 * statements on the base Connection, escaping names and comments.
 */
using CommonNamespace;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TalreVel.DB
{
    class DBFlowmeterEx : DBFlowmeter
    {
        /// <summary>
        /// Current connection settings; null means none are held. It is read and replaced only
        /// under m_sync.
        /// </summary>
        DBTunesSimple m_dbtunes = null;

        private Window m_form = null;
        public Window Form
        {
            get { return m_form; }
            set { m_form = value; }
        }

        internal delegate void AddErrorMessageDelegate(String str);
        /// <summary>
        /// Optional sink for error text; when it is null, AddErrorMessage drops the message.
        /// </summary>
        internal AddErrorMessageDelegate callAddErrorMessage;

        /// <summary>
        /// Serializes the database calls and settings changes made through this class. Message
        /// boxes are shown while it is held, so other threads calling in wait until the box is
        /// closed.
        /// </summary>
        private Object m_sync = new Object();

        enum fColor
        {
            OK,
            ERROR,
            REPEAT,
            SIZE
        };

        internal DBFlowmeterEx(Window form)
        {
            m_form = form;
        }

        internal void AddErrorMessage(String str)
        {
            if (callAddErrorMessage != null)
            {
                callAddErrorMessage(str);
            }
        }

        private delegate void MyMessageBoxDelegate(String text, String title, MessageBoxButton buttons, MessageBoxImage icons);
        /// <summary>
        /// Does nothing when no form is set. From a non-UI thread it re-enters itself through
        /// Dispatcher.Invoke, which waits for the box to close. If showing fails, a box without an
        /// owner reports the exception text.
        /// </summary>
        private void MyMessageBox(String text, String title, MessageBoxButton buttons, MessageBoxImage icons)
        {
            if (m_form != null)
            {
                try
                {
                    if (!m_form.Dispatcher.CheckAccess())
                    {
                        m_form.Dispatcher.Invoke(new MyMessageBoxDelegate(MyMessageBox), text, title, buttons, icons);
                    }
                    else
                    {
                        MessageBox.Show(m_form, text, title, buttons, icons);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, StringProvider.GetString("MessageBoxes_Exception"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// For identifiers inside backticks: doubling each backtick keeps it part of the name, so
        /// a`b becomes a``b.
        /// </summary>
        private static String QuoteName(String name)
        {
            return name == null ? name : name.Replace("`", "``");
        }

        /// <summary>
        /// For text inside single quotes, using MySqlHelper.EscapeString. Null passes through, and
        /// string concatenation then treats it as empty.
        /// </summary>
        private static String QuoteText(String text)
        {
            return text == null ? text : MySqlHelper.EscapeString(text);
        }

        internal DBTunesSimple Tunes
        {
            get
            {
                lock (m_sync)
                {
                    return m_dbtunes;
                }
            }
            set
            {
                // The setter cannot return the error text, so it discards it, but a failure still
                // shows a message box.
                String str = "";
                SetTunes(value, ref str, true);
            }
        }

        /// <summary>
        /// Equal settings (IsEquals) keep the held ones. Null or different settings replace them,
        /// and the old link is closed first only if the old settings used the database.
        /// </summary>
        internal void SetTunes(DBTunesSimple tunes, ref String strerror, Boolean enableMessage)
        {
            lock (m_sync)
            {
                try
                {
                    strerror = "";
                    if (m_dbtunes != null)
                    {
                        if (tunes == null || ((tunes != null) && (!m_dbtunes.IsEquals(tunes))))
                        {
                            if (m_dbtunes.m_useDb)
                            {
                                Close(ref strerror);
                            }
                            m_dbtunes = tunes;
                        }
                    }
                    else
                    {
                        m_dbtunes = tunes;
                    }
                    // Open runs whenever the held settings use the database, including when equal
                    // settings were kept, so every such call makes an open attempt.
                    if (m_dbtunes != null)
                    {
                        if (m_dbtunes.m_useDb)
                        {
                            if (Open(m_dbtunes.m_ipaddress, m_dbtunes.m_ipport, m_dbtunes.m_username,
                                     m_dbtunes.m_password, ref strerror) != tCode.mysql_ok)
                            {
                                // The failure text always goes to the hook; the box appears only
                                // when enableMessage is set.
                                AddErrorMessage(strerror);
                                if (enableMessage)
                                {
                                    MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from Close, Open or the hook lands here. strerror gets its
                    // message and, with enableMessage, a box without an owner shows it on the
                    // calling thread.
                    strerror = e.Message;
                    if (enableMessage)
                    {
                        MessageBox.Show(strerror, StringProvider.GetString("MessageBoxes_Exception"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Adds locking and error reporting to the base overload of the same name, which fills
        /// columns.
        /// </summary>
        internal tCode GetColumnsOfTable(List<string> columns, string database, string table)
        {
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = GetColumnsOfTable(columns, database, table, ref strerror);
                if (res != tCode.mysql_ok)
                {
                    AddErrorMessage(strerror);
                    MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            return res;
        }


        /// <summary>
        /// The id from the base call is discarded. A null str_error asks for a message box on
        /// failure; a non-null one receives the error text instead and is left unchanged on
        /// success.
        /// </summary>
        internal tCode DevicesRecord_Write(DBFlowmeterRecBin rec, DBFlowmeterFields fields, ref String str_error)
        {
            long id = 0;
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = DevicesRecord_Write(ref id, rec, fields, ref strerror);
                if (res != tCode.mysql_ok)
                {
                    AddErrorMessage(strerror);
                    if (str_error == null)
                    {
                        MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        str_error = strerror;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the given SQL through the base overload; the id it returns by ref is dropped.
        /// </summary>
        internal tCode ExecuteNonQuery(String sql)
        {
            long id = 0;
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = ExecuteNonQuery(ref id, sql, ref strerror);
                if (res != tCode.mysql_ok)
                {
                    AddErrorMessage(strerror);
                    MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            return res;
        }

        internal tCode DevicesRecord_WriteFields(uint serial, DBFlowmeterFields fields, bool copyrec)
        {
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = DevicesRecord_WriteFields(serial, fields, copyrec, ref strerror);
                if (res != tCode.mysql_ok)
                {
                    AddErrorMessage(strerror);
                    MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            return res;
        }

        /// <summary>
        /// Builds the table with only the first descriptor's column; CreateTable_Columns adds
        /// columns one by one. For database db, table t and descriptor ("id","INT","0","x") the
        /// text is CREATE TABLE `db`.`t` (`id` INT DEFAULT 0 COMMENT 'x'). An empty descr throws
        /// inside the try and comes back as mysql_fail with the #2 message.
        /// </summary>
        internal tCode CreateTable(String dbname, String table, DBParDescr[] descr, ref string strerror)
        {
            String str = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                try
                {
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        str = "CREATE TABLE `" + QuoteName(dbname) + "`.`" + QuoteName(table) + "` (";
                        str += "`" + QuoteName(descr[0].Name) + "` " + descr[0].Type;
                        str += " DEFAULT " + descr[0].Default + " COMMENT '" + QuoteText(descr[0].Comment) + "')";
                        cmd.Connection = Connection;
                        cmd.CommandText = str;
                        cmd.ExecuteNonQuery();
                        res = tCode.mysql_ok;
                    }
                }
                catch (MySqlException e)
                {
                    // The #1 and #2 markers tell MySQL errors apart from other exceptions in the
                    // shown text; strerror is set only on failure.
                    strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 1 +
                               ", DBFlowmeterEx::CreateTable): " +
                               e.Message;
                }
                catch (Exception e)
                {
                    strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 2 +
                               ", DBFlowmeterEx::CreateTable): " +
                               e.Message;
                }
            }
            return res;
        }

        /// <summary>
        /// Adds each descriptor as a column with its own ALTER TABLE and continues after a failed
        /// column, so a column that already exists does not stop the rest. res starts as mysql_ok
        /// and no path changes it, so failures show only in strerror. That string keeps just the
        /// last error and is not cleared when every column succeeds.
        /// </summary>
        internal tCode CreateTable_Columns(String dbname, String table, DBParDescr[] descr, ref string strerror)
        {
            int i = 0;
            tCode res = tCode.mysql_ok;
            DBParDescr d = null;
            String str = "";

            lock (m_sync)
            {
                try
                {
                    str = "";
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        for (i = 0; i < descr.Length; i++)
                        {
                            try
                            {
                                d = descr[i];
                                // For column ("flow","DOUBLE","0","l/s") this gives ALTER TABLE
                                // `db`.`t` ADD `flow` DOUBLE DEFAULT 0 COMMENT 'l/s'.
                                str = "ALTER TABLE `" + QuoteName(dbname) + "`.`" + QuoteName(table) + "` ADD `" + QuoteName(d.Name) + "` " + d.Type;
                                str += " DEFAULT " + d.Default + " COMMENT '" + QuoteText(d.Comment) + "'";
                                cmd.Connection = Connection;
                                cmd.CommandText = str;
                                cmd.ExecuteNonQuery();
                            }
                            catch (MySqlException e)
                            {
                                strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 1 +
                                           ", DBFlowmeterEx::CreateTable_Columns): " +
                                           e.Message;
                            }
                            catch (Exception e)
                            {
                                strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 2 +
                                           ", DBFlowmeterEx::CreateTable_Columns): " +
                                           e.Message;
                            }
                        }
                    }
                    res = tCode.mysql_ok;
                }
                catch (MySqlException e)
                {
                    // Only errors outside the per-column try reach here, such as a null descr
                    // failing at descr.Length, which gives #4.
                    strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 3 +
                               ", DBFlowmeterEx::CreateTable_Columns): " +
                               e.Message;
                }
                catch (Exception e)
                {
                    strerror = StringProvider.GetString("DataBase_WorkDataBaseError") + " (#" + 4 +
                               ", DBFlowmeterEx::CreateTable_Columns): " +
                               e.Message;
                }
            }
            return res;
        }

        /// <summary>
        /// count is set by the base overload. mysql_notfound is treated like success here: it is
        /// neither reported nor shown.
        /// </summary>
        internal tCode GetRecordsCount(string sql, ref int count)
        {
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = GetRecordsCount(sql, ref count, ref strerror);
                switch (res)
                {
                    case tCode.mysql_ok:
                        break;

                    case tCode.mysql_notfound:
                        break;

                    default:
                        AddErrorMessage(strerror);
                        MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// data is filled by the base overload; this wrapper only adds locking and error reporting.
        /// </summary>
        internal tCode GetEnumValues(string db, string table, string field, List<String> data)
        {
            String strerror = "";
            tCode res = tCode.mysql_fail;

            lock (m_sync)
            {
                res = GetEnumValues(db, table, field, data, ref strerror);
                switch (res)
                {
                    case tCode.mysql_ok:
                        break;

                    // A column that does not exist is a normal result here, so the operator sees no
                    // message.
                    case tCode.mysql_notfound:
                        break;

                    default:
                        AddErrorMessage(strerror);
                        MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }
            return res;
        }
    }
}
