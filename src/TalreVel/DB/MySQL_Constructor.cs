/*
 * Runs MySQL schema and data operations as static methods on a shared MySQL_Connection. Each
 * method locks the connection's Sync object for the whole call, checks the link with Check, builds
 * the SQL text by string formatting and runs it through a MySqlCommand. Exceptions are not thrown
 * to the caller. The result comes back as a MySQL_Connection.tCode, and the message is written to
 * the ref strerror, prefixed by _StrDataBaseError, a type tag, the class name and the method name.
 * GetDataQuery reads rows and passes each one to FillRecords, which turns every column into a
 * name/value DBDataElement. Identifiers, values and conditions are pasted into the statement
 * exactly as given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MySql.Data.MySqlClient;

namespace TalreVel.DB
{
    class MySQL_Constructor
    {
        /// <summary>
        /// Prefix of every error text built here, in the form "{prefix} (type{tag},
        /// {class}:{method}): {exception message}", e.g. "... (type1,
        /// MySQL_Constructor:CreateDatadase): Access denied ...".
        /// </summary>
        public const string _StrDataBaseError = "Ошибка при работе с базой данных";

        //конструктор
        public MySQL_Constructor() {}

        //создание базы данных
        public static MySQL_Connection.tCode CreateDatadase(MySQL_Connection conn, string dbname, ref string strerror)
        {
            // Holding conn.Sync makes calls from this class on the same connection run one at a
            // time, so two commands never share the MySqlConnection at once.
            lock (conn.Sync)
            {
                string sql = "";
                // The instance is created only so that GetType().Name can supply the class name
                // for the error text.
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                // Starts as failure; only a completed ExecuteNonQuery sets mysql_ok, so any
                // exception leaves mysql_fail.
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                //создаем в случае отсутствия
                try
                {
                    // When Check fails the method returns at once; strerror then holds whatever
                    // Check wrote, not a message formatted here.
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // IF NOT EXISTS lets a repeat call on an existing database succeed instead
                        // of raising an error; the backticks let names with spaces or reserved
                        // words through.
                        sql = String.Format("CREATE DATABASE IF NOT EXISTS `{0}`", dbname);
                        cmd.Connection = conn.Connection;
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    // Tag "1" marks a MySqlException and tag "2" (the next catch) any other
                    // exception; GetCurrentMethod yields this method's name, e.g.
                    // "CreateDatadase".
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                return resCode;
            }
        }

        /// <summary>
        /// Removes all rows from dbname.table and returns mysql_ok only if the statement ran; a
        /// missing table is reported as a type1 error.
        /// </summary>
        public static MySQL_Connection.tCode ClearTable(MySQL_Connection conn, string dbname, string table, ref string strerror)
        {
            lock (conn.Sync)
            {
                string sql = "";
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                //очищаем таблицу
                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // In MySQL, TRUNCATE also resets the table's AUTO_INCREMENT counter,
                        // unlike a DELETE without WHERE.
                        sql = String.Format("TRUNCATE TABLE `{0}`.`{1}`", dbname, table);
                        cmd.Connection = conn.Connection;
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                return resCode;
            }
        }

        /// <summary>
        /// Creates the table with one column, taken from descr, when the table does not exist;
        /// further columns are added with CreateTableColumns.
        /// </summary>
        public static MySQL_Connection.tCode CreateTable(MySQL_Connection conn, string dbname, string table, string charset, DBParDescr descr,
            ref string strerror)
        {
            lock (conn.Sync)
            {

                string sql = "";
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                //создаем в случае отсутствия
                try
                {
                    if(conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;

                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // Default is inserted raw, so a text default must carry its own quotes,
                        // while Comment is wrapped in single quotes here. E.g. Name "id", Type
                        // "INT", Default "0", Comment "key" gives CREATE TABLE IF NOT EXISTS
                        // `db`.`t` (`id` INT DEFAULT 0 COMMENT 'key').
                        sql = String.Format("CREATE TABLE IF NOT EXISTS `{0}`.`{1}` (`{2}` {3} DEFAULT {4} COMMENT '{5}')", dbname,
                            table, descr.Name, descr.Type, descr.Default, descr.Comment);
                        // A non-empty charset is appended after the closing parenthesis as table
                        // options, e.g. " DEFAULT CHARSET=utf8"; null and "" both leave it out.
                        if (charset != null && !charset.Equals(""))
                            sql += " " + charset;

                        cmd.Connection = conn.Connection;
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }

                return resCode;
            }
        }

        /// <summary>
        /// Adds each descriptor as a column with its own ALTER TABLE ... ADD statement, reusing one
        /// command object.
        /// </summary>
        public static MySQL_Connection.tCode CreateTableColumns(MySQL_Connection conn, string dbname, string table, DBParDescr[] descr,
            ref string strerror)
        {
            lock (conn.Sync)
            {

                int i;
                string sql = "";
                DBParDescr components = null;
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                //перечисляем в случае отсутствия
                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;
                    using (MySqlCommand cmd = new MySqlCommand())
                    {
                        // An empty descr runs no statement and returns mysql_ok; a null descr
                        // throws here and is reported with tag "2" as mysql_fail.
                        for (i = 0; i < descr.Length; i++)
                        {
                            // A failed column, for example one that already exists, is recorded
                            // with tag "1a" or "1b" and the loop moves on. strerror keeps only the
                            // last such message.
                            try
                            {
                                components = descr[i];

                                sql = String.Format("ALTER TABLE `{0}`.`{1}` ADD `{2}` {3} DEFAULT {4} COMMENT '{5}'",
                                                dbname, table, components.Name, components.Type, components.Default, components.Comment);
                                cmd.Connection = conn.Connection;
                                cmd.CommandText = sql;
                                cmd.ExecuteNonQuery();
                            }
                            catch( MySqlException exc)
                            {
                                strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1a", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                    exc.Message);
                            }
                            catch (Exception exc)
                            {
                                strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1b", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                    exc.Message);
                            }
                        }
                        // Set after the loop even when some columns failed. Only errors outside
                        // the loop give mysql_fail, so a partial failure shows only as a changed
                        // strerror.
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                return resCode;
            }
        }

        //запись в таблицу
        public static MySQL_Connection.tCode InsertRecord(MySQL_Connection conn, string dbname, string table, List<string> names,
          List<string> values, ref long id, ref string strerror)
        {
            // Inserts one row built from the parallel names and values lists and returns the new
            // AUTO_INCREMENT key through id.
            lock (conn.Sync)
            {

                int i;
                string sql = "";
                string writeNames = "";
                string writeValues = "";
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;
                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;
                    writeNames = "";
                    // Column names are joined with ", " and are not backticked, unlike dbname and
                    // table; e.g. ["a","b"] gives "a, b".
                    for(i = 0; i < names.Count; i++)
                    {
                        writeNames += names[i];
                        if (i != names.Count - 1)
                            writeNames += ", ";
                    }

                    writeValues = "";
                    // Values are pasted verbatim, so text must arrive quoted: ["1","'x'"] gives
                    // "1, 'x'". The two counts are not compared, and a mismatch comes back from
                    // the server as a type1 error.
                    for (i = 0; i < values.Count; i++)
                    {
                        writeValues += values[i];
                        if (i != values.Count - 1)
                            writeValues += ", ";
                    }

                    // E.g. INSERT INTO `db`.`t` (a, b) VALUES (1, 'x');
                    sql = String.Format("INSERT INTO `{0}`.`{1}` ({2}) VALUES ({3});",
                            dbname, table, writeNames, writeValues);
                    using (MySqlCommand cmd = new MySqlCommand( sql, conn.Connection ))
                    {
                        // Row operations use the shared commandtimeout; the schema methods above
                        // keep the driver's default timeout.
                        cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                        // id is written only after a successful insert, so on failure the caller's
                        // value is left as it was.
                        id = cmd.LastInsertedId;
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                return resCode;
            }
        }

        //обновление записи
        public static MySQL_Connection.tCode UpdateRecord(MySQL_Connection conn, string dbname, string table, List<string> names,
          List<string> values, string condition, ref string strerror)
        {
            // Builds "SET n1=v1, n2=v2" by pairing names[i] with values[i] over names.Count. A
            // values list shorter than names throws ArgumentOutOfRangeException, reported with tag
            // "2".
            lock (conn.Sync)
            {

                int i;
                string sql = "";
                string strTmp = "";
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;
                    sql = String.Format("UPDATE `{0}`.`{1}` SET ", dbname, table);
                    strTmp = "";
                    for (i = 0; i < names.Count; i++)
                    {
                        strTmp += names[i] + "=" + values[i];
                        if (i != names.Count - 1)
                            strTmp += ", ";
                    }
                    sql += strTmp;

                    // An empty condition drops the WHERE clause and updates every row; a null
                    // condition throws and is reported with tag "2". E.g. names ["a"], values
                    // ["5"], condition "id=3" gives UPDATE `db`.`t` SET a=5 WHERE id=3;.
                    if (!condition.Equals(""))
                        strTmp = String.Format(" WHERE {0};", condition);
                    else
                        strTmp = ";";
                    sql += strTmp;

                    using(MySqlCommand cmd = new MySqlCommand(sql, conn.Connection))
                    {
                        cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                        resCode = MySQL_Connection.tCode.mysql_ok;
                    }
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                }

                return resCode;
            }
        }

        //чтение данных
        public static MySQL_Connection.tCode GetDataQuery(MySQL_Connection conn, string sql, List<DBDataRecord> records,
          ref string strerror)
        {
            // Runs the given query and fills records with one DBDataRecord per row returned.
            lock (conn.Sync)
            {
                MySqlCommand cmd = null;
                MySqlDataReader rdr = null;
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;
                DBDataRecord recs;

                try
                {
                    // Cleared before Check, so a failed check still leaves the caller's list empty
                    // rather than holding stale rows.
                    records.Clear();
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;

                    cmd = new MySqlCommand( sql, conn.Connection );
                    cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                    cmd.CommandText = sql;
                    rdr = cmd.ExecuteReader();
                    // HasRows is read before reading any row. mysql_notfound means an empty
                    // result, and mysql_ok means rows existed even if FillRecords dropped some of
                    // them.
                    resCode = rdr.HasRows ? MySQL_Connection.tCode.mysql_ok : MySQL_Connection.tCode.mysql_notfound;

                    while ( rdr.Read() )
                    {
                        recs = new DBDataRecord();
                        // A row whose FillRecords result is not mysql_ok is left out of records;
                        // only strerror shows it.
                        if (FillRecords(rdr, conn, recs, ref strerror) == MySQL_Connection.tCode.mysql_ok)
                            records.Add(recs);
                    }
                    rdr.Close();
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                finally
                {
                    // Runs on every path. After an early return from a failed Check both objects
                    // are still null and are skipped.
                    if (cmd != null)
                        cmd.Dispose();
                    if (rdr != null)
                        rdr.Dispose();
                }
                return resCode;
            }
        }

        //запись строчек в код
        private static MySQL_Connection.tCode FillRecords( MySqlDataReader rdr, MySQL_Connection conn, DBDataRecord rec, ref string strerror )
        {
            // Turns the reader's current row into DBDataElements, one per column, appended to
            // rec.Record as name/value strings.
            int i = 0;
            DBDataElement recs = null;
            MySQL_Constructor mysql_constr = new MySQL_Constructor();
            MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;
            string strName, strValue;

            // Taking conn.Sync again is allowed because a C# lock is re-entrant for the thread
            // that already holds it in GetDataQuery.
            lock (conn.Sync)
            {
                try
                {
                    for (i = 0; i < rdr.FieldCount; i++)
                    {
                        strName = "";
                        strValue = "";
                        //если null - оно выдает exception
                        try {
                            // Each read sits in its own try so that one failing column does not
                            // stop the rest of the row.
                            strName = rdr.GetName(i);
                        }
                        catch (Exception ) { }
                        try
                        {
                            // Any exception here, such as the one for an SQL NULL, is swallowed
                            // and strValue stays "", so NULL and empty text look the same to the
                            // caller.
                            strValue = rdr.GetString(i);
                        }
                        catch (Exception ) { }
                        try
                        {
                            recs = null;
                            // strName starts as "" on each pass and is never null, so every column
                            // yields an element; if GetName failed, the element is named "".
                            if (strName != null)
                            {
                                recs = new DBDataElement();
                                recs.StrName = strName;
                                recs.StrValue = strValue;
                            }
                        }
                        catch (Exception ) { }
                        finally
                        {
                            // Added in finally, so an element is kept even if an assignment above
                            // threw after it was created.
                            if (recs != null)
                                rec.Record.Add( recs );
                        }
                    }
                    // The inner errors are swallowed, so this is reached unless the loop itself
                    // (e.g. FieldCount) throws.
                    resCode = MySQL_Connection.tCode.mysql_ok;
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
            }
            return resCode;
        }
        //выполнить запрос
        public static MySQL_Connection.tCode ExeQuery(MySQL_Connection conn, string sql,
          ref string strerror)
        {
            // Runs any statement text as given and reports only ok or fail; the affected-row count
            // from ExecuteNonQuery is discarded.
            lock (conn.Sync)
            {
                MySqlCommand cmd = null;
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;

                    cmd = new MySqlCommand(sql, conn.Connection);
                    cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                    resCode = MySQL_Connection.tCode.mysql_ok;
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                return resCode;
            }
        }
        //выполнить запрос insert
        public static MySQL_Connection.tCode ExeInsertQuery(MySQL_Connection conn, string sql, ref long id,
          ref string strerror)
        {
            // Same as ExeQuery, but on success copies the command's LastInsertedId into id.
            lock (conn.Sync)
            {
                MySqlCommand cmd = null;
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;

                try
                {
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;

                    cmd = new MySqlCommand(sql, conn.Connection);
                    cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                    // Read from the same command right after execution, so it reflects this
                    // statement's insert.
                    id = cmd.LastInsertedId;
                    resCode = MySQL_Connection.tCode.mysql_ok;
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                return resCode;
            }
        }

        //чтение колонок в таблице
        public static MySQL_Connection.tCode GetColumnsOfTable(MySQL_Connection conn, List<string> columns, string database, string table,
          ref string strerror)
        {
            // Lists the column names of database.table in table order through strings returned by
            // MySQL's DESC.
            lock (conn.Sync)
            {

                MySqlCommand cmd = null;
                MySqlDataReader rdr = null;
                MySQL_Constructor mysql_constr = new MySQL_Constructor();
                MySQL_Connection.tCode resCode = MySQL_Connection.tCode.mysql_fail;
                // DESC returns one row per column with the column name first, so rdr[0] is the
                // name; a table with id and name gives ["id","name"].
                String sql = String.Format( "DESC `{0}`.`{1}`", database, table );

                try
                {
                    // Cleared before Check, so a failed check returns an empty list; an error
                    // partway through reading leaves the names read so far.
                    columns.Clear();
                    if (conn.Check(ref strerror) == false) return MySQL_Connection.tCode.mysql_fail;

                    cmd = new MySqlCommand(sql, conn.Connection);
                    cmd.CommandTimeout = MySQL_Connection.commandtimeout;
                    rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        columns.Add( (string)rdr[0] );
                    }
                    rdr.Close();
                    resCode = MySQL_Connection.tCode.mysql_ok;
                }
                catch (MySqlException exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "1", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                catch (Exception exc)
                {
                    strerror = String.Format("{0} (type{1}, {2}:{3}): {4}", _StrDataBaseError, "2", mysql_constr.GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name,
                            exc.Message);
                    resCode = MySQL_Connection.tCode.mysql_fail;
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                    if (rdr != null)
                        rdr.Dispose();
                }
                return resCode;
            }
        }

    }
}
