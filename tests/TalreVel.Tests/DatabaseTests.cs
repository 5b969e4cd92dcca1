/*
 * Runs DBFlowmeter, MySQL_Connection and MySQL_Constructor against a live database named by a
 * settings file, each test under fresh random serials. The devices test writes a record and checks
 * that the newest row of a serial is the one found and updated. It also counts the old contents
 * archived to ahistory. The verification test inserts rows filled as the window fills them and
 * runs the window's label query, which must return the newest bound row of each serial. Tests that
 * read numbers back switch to ru-RU and restore the culture in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommonNamespace;
using TalreVel.DB;
using Xunit;

namespace TalreVel.Tests
{
    /// <summary>
    /// Against the MariaDB server test.sh starts with brilato.sql loaded, named by the settings
    /// file at TALREVEL_DB_SETTINGS. The tests run in the ru-RU culture, where the driver reads
    /// numbers back with a decimal comma.
    /// </summary>
    public class DatabaseTests
    {
        private static DBTunesSimple Tunes()
        {
            // An unset variable becomes an empty path, and the assertion then fails with a hint on
            // how to run the tests, not with a null reference later.
            DBTunesSimple tunes = DBTunesSimple.Load(Environment.GetEnvironmentVariable("TALREVEL_DB_SETTINGS") ?? "");
            Assert.True(tunes != null, "No database settings: run the tests through test.sh.");
            return tunes;
        }

        /// <summary>
        /// A serial no earlier run has used, so the tests may run again on the same server.
        /// </summary>
        private static uint NewSerial()
        {
            // Next excludes its upper bound, so the serial lies in 1000000 to int.MaxValue − 2.
            // That leaves room for b = a + 1 in the verification test.
            return (uint)new Random().Next(1000000, int.MaxValue - 1);
        }

        private static DBFlowmeter OpenDevices()
        {
            string err = "";
            DBTunesSimple t = Tunes();
            DBFlowmeter db = new DBFlowmeter();
            Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.Open(t.m_ipaddress, t.m_ipport, t.m_username, t.m_password, ref err));
            return db;
        }

        private static int HistoryCount(DBFlowmeter db, string condition)
        {
            int count = -1;
            string err = "";
            // The condition is appended to the query as given, so callers pass a full WHERE
            // expression with back-quoted column names.
            Assert.Equal(DBFlowmeter.tCode.mysql_ok,
                         db.GetRecordsCount("SELECT COUNT(*) FROM `brilato`.`ahistory` WHERE " + condition, ref count, ref err));
            return count;
        }

        [Fact]
        public void DevicesRecord_WriteIsFoundBySerialAndArchivesTheNewestRowWhenItChanges()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under ru-RU, reading back m_flowmax, m_k and the other numbers has to cope with a
            // decimal comma. The finally block puts back the thread's earlier culture for other
            // tests.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                long id = 0, newerId = 0;
                string err = "";
                DBFlowmeter db = OpenDevices();
                // The adevices column list is loaded into aDevicesColumns before any DevicesRecord
                // call uses it.
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.GetColumnsOfTable(db.aDevicesColumns, "brilato", "adevices", ref err));
                uint serial = NewSerial();
                DBFlowmeterRecBin rec = new DBFlowmeterRecBin { m_serial = serial, m_devtype = 5889, m_du = 15, m_flowmax = 6.36f,
                                                                m_k = 1.0123f, m_class = "1", m_datetime = new DateTime(2024, 5, 7, 10, 20, 30) };
                // The write gives back the row id through ref id, and GetLast must then find that
                // same row by serial.
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_Write(ref id, rec, null, ref err));
                DBFlowmeterRecBin found = new DBFlowmeterRecBin();
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_GetLast(serial, found, ref err));
                Assert.Equal(id, found.m_id);
                Assert.True(rec.IsEquals(found));

                // A newer row of the same serial is the one found and the one a write changes.
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.ExecuteNonQuery(ref newerId,
                    string.Format("INSERT INTO `brilato`.`adevices` SET `serial`={0}, `screen_dn`=25;", serial), ref err));
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_GetLast(serial, found, ref err));
                Assert.Equal(newerId, found.m_id);
                Assert.Equal(25f, found.m_du);

                rec.m_du = 32;
                // The write updates the newest row, so id becomes newerId. It first copies that
                // row's old content to ahistory: exactly one history row of this serial has
                // screen_dn 25.
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_Write(ref id, rec, null, ref err));
                Assert.Equal(newerId, id);
                Assert.Equal(1, HistoryCount(db, string.Format("`serial`={0} AND `screen_dn`=25", serial)));
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_GetLast(serial, found, ref err));
                Assert.True(rec.IsEquals(found));

                // The same record again changes nothing and archives nothing.
                Assert.Equal(DBFlowmeter.tCode.mysql_ok, db.DevicesRecord_Write(ref id, rec, null, ref err));
                Assert.Equal(1, HistoryCount(db, string.Format("`serial`={0}", serial)));
                db.Close(ref err);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DevicesRecord_GetLastOfAnUnknownSerialIsNotFound()
        {
            string err = "";
            DBFlowmeter db = OpenDevices();
            // m_du is preset to 50, so finding 50 afterwards shows that a failed lookup leaves the
            // record untouched.
            DBFlowmeterRecBin rec = new DBFlowmeterRecBin { m_du = 50 };
            Assert.Equal(DBFlowmeter.tCode.mysql_notfound, db.DevicesRecord_GetLast(NewSerial(), rec, ref err));
            // Contains rather than Equal: err holds the localized not-found text, possibly with
            // more around it.
            Assert.Contains(StringProvider.GetString("DataBase_DeviceRecordNotFound"), err);
            Assert.Equal(50f, rec.m_du);
            db.Close(ref err);
        }

        [Fact]
        public void OpenWithAWrongPasswordGivesTheOpenError()
        {
            string err = "";
            DBTunesSimple t = Tunes();
            DBFlowmeter db = new DBFlowmeter();
            // Appending x makes the password wrong, and Open reports it through mysql_fail and an
            // err that starts with the localized open-error text.
            Assert.Equal(DBFlowmeter.tCode.mysql_fail, db.Open(t.m_ipaddress, t.m_ipport, t.m_username, t.m_password + "x", ref err));
            Assert.StartsWith(StringProvider.GetString("DataBase_OpenDataBaseError"), err);
        }

        [Fact]
        public void VerificationRowsGetAnIdAndTheLabelQueryGivesTheNewestBoundRowPerSerial()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                string err = "";
                DBTunesSimple t = Tunes();
                MySQL_Connection conn = new MySQL_Connection();
                Assert.Equal(MySQL_Connection.tCode.mysql_ok, conn.Open(t.m_ipaddress, t.m_ipport, t.m_username, t.m_password, ref err));
                uint a = NewSerial(), b = a + 1;
                // Serial a gets bound rows with tags 1 and 2 and then an unbound row with tag 3.
                // Serial b gets one bound row with adapter type 2. The query must pick tag 2 for
                // a: the newest bound row, not the unbound one inserted after it.
                long first = Add(conn, a, 1, 1, 0);
                long newest = Add(conn, a, 1, 2, 0);
                // The label query takes the MAX of the id column, so it depends on ids growing
                // with each insert, which this checks.
                Assert.True(first > 0 && newest > first);
                Add(conn, a, 0, 3, 0);
                Add(conn, b, 1, 4, 2);

                // As WindowCategoriesHARTCalibration.GetHARTData asks for the labels of a and b.
                string[] col = DBHart_VerificationTbl.StrColNames;
                // The inner SELECT gives, for each of a and b, the largest id among its rows with
                // a positive bound, and =ANY keeps the rows with those ids. For a that is the
                // tag-2 row; for b its only row.
                string query = string.Format("SELECT * FROM `brilato`.`hartverification` WHERE `{0}`=ANY(SELECT MAX(`{0}`) FROM " +
                                             "`brilato`.`hartverification` WHERE ( (`{1}`='{3}' OR `{1}`='{4}') AND (`{2}`>0) ) GROUP BY `{1}`);",
                                             col[0], col[3], col[7], a, b);
                List<DBDataRecord> rows = new List<DBDataRecord>();
                Assert.Equal(MySQL_Connection.tCode.mysql_ok, MySQL_Constructor.GetDataQuery(conn, query, rows, ref err));
                // One row per serial: a's newest bound row and b's single row.
                Assert.Equal(2, rows.Count);
                List<DBHart_VerificationTbl_Data> records = rows.ConvertAll(r => { var d = new DBHart_VerificationTbl_Data(); d.Convert(r); return d; });
                DBHart_VerificationTbl_Data ra = records.Find(r => r.serial == a), rb = records.Find(r => r.serial == b);
                // The last byte 0xF2 is 0xF0 plus tag 2, so a's row is the second insert and not
                // the later unbound tag 3.
                Assert.Equal(new byte[] { 0xA1, 2, 3, 4, 5, 6, 7, 0xF2 }, ra.uniqueId);
                Assert.Equal(2, rb.adaptertype);
                // The float comes back equal under ru-RU, so reading it back copes with the
                // decimal comma.
                Assert.Equal(6.36f, ra.du);
                // NaN written for e2 reads back as NaN, and the booleans keep their values.
                Assert.True(ra.c1 && !ra.c2 && double.IsNaN(ra.e2));
                // datetime was inserted as new DateTime(0) yet comes back close to now, so the
                // stored time is the time of the insert. Five minutes allows for a gap between the
                // test host's clock and the server's.
                Assert.True(Math.Abs((DateTime.Now - ra.datetime).TotalMinutes) < 5);
                conn.Close(ref err);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Inserts a row filled as WindowCategoriesHARTCalibration.AddVerificationData fills it,
        /// the way DBHart_Helper.HARTVerificationRecord_Add stores it; returns its id.
        /// </summary>
        private static long Add(MySQL_Connection conn, uint serial, int bound, byte tag, int adaptertype)
        {
            long id = -1;
            string err = "";
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            // Only the last byte of uniqueId varies, 0xF0 + tag, so tag 2 gives 0xF2, which lets
            // the assertions tell which insert a returned row came from.
            DBHart_VerificationTbl_Data d = new DBHart_VerificationTbl_Data
            {
                uniqueId = new byte[] { 0xA1, 2, 3, 4, 5, 6, 7, (byte)(0xF0 + tag) }, datetime = new DateTime(0), serial = serial,
                devtype = 5889, du = 6.36f, maxflow = 12.5f, bound = bound, etalonr = 250.5f, method = AppSettings_Common.tMethod.current_method,
                adaptertype = adaptertype, q1 = 0, q2 = 12.5f, u1 = 1000.25, u2 = 5000.5, i1 = 4.001, i2 = 19.998,
                r1 = 250.5, r2 = 250.5, e1 = 0.01, e2 = double.NaN, er1 = 0.016, er2 = 0.016, c1 = true, c2 = false,
                dr1 = 0, dr2 = 12.5f
            };
            // GetValues fills matching lists of column names and value texts, which InsertRecord
            // writes into the named database and table, returning the new id through ref.
            d.GetValues(names, values);
            Assert.Equal(MySQL_Connection.tCode.mysql_ok, MySQL_Constructor.InsertRecord(conn, DBStrings._brilatodatabase,
                         DBStrings._hartverification, names, values, ref id, ref err));
            return id;
        }
    }
}
