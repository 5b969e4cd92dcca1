using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonNamespace;

namespace TalreVel.DB
{
    /// <summary>
    /// The HART window's way to the database. Each call opens its own link with the settings,
    /// does one job through DBFlowmeterEx or MySQL_Connection/MySQL_Constructor and closes the
    /// link. A failure is shown in a message box owned by the main window and gives false, as do
    /// settings that do not use the database (without a message).
    /// </summary>
    class DBHart_Helper
    {
        private MainWindow m_mainWnd;
        private DBTunesSimple m_tunes;

        public DBHart_Helper(MainWindow mainWnd, DBTunesSimple tunes)
        {
            m_mainWnd = mainWnd;
            m_tunes = tunes;
        }

        private void ShowError(string strerror)
        {
            m_mainWnd.MyMessageBox(strerror, StringProvider.GetString("MessageBoxes_Information"), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Null when the settings do not use the database, or, after the reason is shown, when
        /// the server cannot be reached.
        /// </summary>
        private MySQL_Connection Connect()
        {
            string strerror = "";
            MySQL_Connection conn = new MySQL_Connection();
            if (!m_tunes.m_useDb) return null;
            if (conn.Open(m_tunes.m_ipaddress, m_tunes.m_ipport, m_tunes.m_username, m_tunes.m_password,
                          ref strerror) != MySQL_Connection.tCode.mysql_ok)
            {
                ShowError(strerror);
                return null;
            }
            return conn;
        }

        public bool CheckDBConnection()
        {
            string strerror = "";
            MySQL_Connection conn = Connect();
            if (conn == null) return false;
            conn.Close(ref strerror);
            return true;
        }

        /// <summary>
        /// Creates brilato.hartverification, or adds the columns it lacks; the columns it already
        /// has fail quietly one by one.
        /// </summary>
        public void CreateHARTVerificationTable()
        {
            string strerror = "";
            DBParDescr[] descr = DBHart_VerificationTbl.ColDescr;
            MySQL_Connection conn = Connect();
            if (conn == null) return;
            if (MySQL_Constructor.CreateTable(conn, DBStrings._brilatodatabase, DBStrings._hartverification,
                                              DBStrings._1251charset, descr[0], ref strerror) != MySQL_Connection.tCode.mysql_ok ||
                MySQL_Constructor.CreateTableColumns(conn, DBStrings._brilatodatabase, DBStrings._hartverification,
                                                     descr.Skip(1).ToArray(), ref strerror) != MySQL_Connection.tCode.mysql_ok)
            {
                ShowError(strerror);
            }
            conn.Close(ref strerror);
        }

        /// <summary>
        /// Stores data as a new row; id receives the row's number.
        /// </summary>
        public bool HARTVerificationRecord_Add(DBHart_VerificationTbl_Data data, ref long id)
        {
            string strerror = "";
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            MySQL_Connection conn = Connect();
            if (conn == null) return false;
            data.GetValues(names, values);
            bool res = MySQL_Constructor.InsertRecord(conn, DBStrings._brilatodatabase, DBStrings._hartverification,
                                                      names, values, ref id, ref strerror) == MySQL_Connection.tCode.mysql_ok;
            if (!res) ShowError(strerror);
            conn.Close(ref strerror);
            return res;
        }

        /// <summary>
        /// Adds the rows query selects from hartverification to records; no row is no failure.
        /// </summary>
        public bool HartVerification_GetRecords(string query, List<DBHart_VerificationTbl_Data> records)
        {
            string strerror = "";
            List<DBDataRecord> rows = new List<DBDataRecord>();
            MySQL_Connection conn = Connect();
            if (conn == null) return false;
            bool res = MySQL_Constructor.GetDataQuery(conn, query, rows, ref strerror) != MySQL_Connection.tCode.mysql_fail;
            if (!res) ShowError(strerror);
            foreach (DBDataRecord row in rows)
            {
                DBHart_VerificationTbl_Data data = new DBHart_VerificationTbl_Data();
                data.Convert(row);
                records.Add(data);
            }
            conn.Close(ref strerror);
            return res;
        }

        /// <summary>
        /// Fills rec from the newest adevices row of serial. An unknown serial, or settings that
        /// do not use the database, give false with no message.
        /// </summary>
        public bool GetBrilatoLastRecord(uint serial, DBFlowmeterRecBin rec)
        {
            string strerror = "";
            DBFlowmeterEx db = new DBFlowmeterEx(m_mainWnd);
            // Opens the link and shows why when it fails.
            db.Tunes = m_tunes;
            if (db.Connection == null) return false;
            DBFlowmeter.tCode res = db.DevicesRecord_GetLast(serial, rec, ref strerror);
            if (res == DBFlowmeter.tCode.mysql_fail) ShowError(strerror);
            db.Close(ref strerror);
            return res == DBFlowmeter.tCode.mysql_ok;
        }
    }
}
