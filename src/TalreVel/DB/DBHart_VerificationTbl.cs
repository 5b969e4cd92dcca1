/*
 * Holds the column list of the hartverification table and the row class that moves one
 * verification result between fields and SQL text. ColDescr drives table creation in
 * DBHart_Helper, where entry 0 makes the table and the rest are added as columns. StrColNames is
 * derived from ColDescr and serves both the insert names and the lookup on read. The row array in
 * GetValues and the indexes in Convert both count on that same column order. A new column
 * therefore has to be added in the same place in all three.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CommonNamespace;

namespace TalreVel.DB
{
    /// <summary>
    /// The columns of brilato.hartverification, one result of the current-output verification
    /// per row. The order is that of DBHart_VerificationTbl_Data's fields, with id first, so
    /// [3] is serial and [7] is bound; brilato.sql creates the same table.
    /// </summary>
    static class DBHart_VerificationTbl
    {
        /// <summary>
        /// Each entry gives a name, an SQL type, a default of NULL and a description.
        /// </summary>
        internal static DBParDescr[] ColDescr = {
          new DBParDescr("id", "INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY", "NULL", "Номер записи"),
          new DBParDescr("uniqueid", "CHAR(16)", "NULL", "Уникальный номер прибора (hex)"),
          new DBParDescr("datetime", "DATETIME", "NULL", "Время поверки"),
          new DBParDescr("serial", "INT UNSIGNED", "NULL", "Заводской номер"),
          new DBParDescr("devtype", "SMALLINT UNSIGNED", "NULL", "Тип прибора"),
          new DBParDescr("du", "DOUBLE", "NULL", "Ду"),
          new DBParDescr("maxflow", "DOUBLE", "NULL", "Максимальный расход"),
          new DBParDescr("bound", "TINYINT", "NULL", "Запись привязана к прибору"),
          new DBParDescr("etalonr", "DOUBLE", "NULL", "Эталонное сопротивление"),
          new DBParDescr("method", "TINYINT", "NULL", "Способ измерения"),
          new DBParDescr("adaptertype", "TINYINT", "NULL", "Тип адаптера"),
          new DBParDescr("q1", "DOUBLE", "NULL", "Расход, точка 4 мА"),
          new DBParDescr("q2", "DOUBLE", "NULL", "Расход, точка 20 мА"),
          new DBParDescr("u1", "DOUBLE", "NULL", "Напряжение, точка 4 мА"),
          new DBParDescr("u2", "DOUBLE", "NULL", "Напряжение, точка 20 мА"),
          new DBParDescr("i1", "DOUBLE", "NULL", "Ток, точка 4 мА"),
          new DBParDescr("i2", "DOUBLE", "NULL", "Ток, точка 20 мА"),
          new DBParDescr("r1", "DOUBLE", "NULL", "Сопротивление, точка 4 мА"),
          new DBParDescr("r2", "DOUBLE", "NULL", "Сопротивление, точка 20 мА"),
          new DBParDescr("e1", "DOUBLE", "NULL", "Погрешность, точка 4 мА"),
          new DBParDescr("e2", "DOUBLE", "NULL", "Погрешность, точка 20 мА"),
          new DBParDescr("er1", "DOUBLE", "NULL", "Предел погрешности, точка 4 мА"),
          new DBParDescr("er2", "DOUBLE", "NULL", "Предел погрешности, точка 20 мА"),
          new DBParDescr("c1", "TINYINT", "NULL", "Годен, точка 4 мА"),
          new DBParDescr("c2", "TINYINT", "NULL", "Годен, точка 20 мА"),
          new DBParDescr("dr1", "DOUBLE", "NULL", "Динамический диапазон, начало"),
          new DBParDescr("dr2", "DOUBLE", "NULL", "Динамический диапазон, конец")
        };

        /// <summary>
        /// Static field initializers run in textual order, so this line must stay below ColDescr;
        /// placed above it, ConvertAll would get a null array.
        /// </summary>
        public static string[] StrColNames = Array.ConvertAll(ColDescr, d => d.Name);
    }

    /// <summary>
    /// One hartverification row; the fields follow DBHart_VerificationTbl.StrColNames after id.
    /// </summary>
    class DBHart_VerificationTbl_Data
    {
        /// <summary>
        /// Eight bytes, written as the 16 hex characters that fill the CHAR(16) column.
        /// </summary>
        public byte[] uniqueId = new byte[8];
        /// <summary>
        /// Zero ticks stores the server's time.
        /// </summary>
        public DateTime datetime;
        public uint serial;
        public ushort devtype;
        public float du;
        public float maxflow;
        /// <summary>
        /// Kept as an int for a TINYINT column; Convert truncates a fractional text toward zero.
        /// </summary>
        public int bound;
        public float etalonr;
        /// <summary>
        /// Stored as its number; a read leaves it as it is.
        /// </summary>
        public AppSettings_Common.tMethod method;
        public int adaptertype;
        public float q1;
        public float q2;
        public double u1;
        public double u2;
        public double i1;
        public double i2;
        public double r1;
        public double r2;
        public double e1;
        public double e2;
        public double er1;
        public double er2;
        /// <summary>
        /// Stored as 1 or 0; on reading, any positive number gives true.
        /// </summary>
        public bool c1;
        public bool c2;
        public float dr1;
        public float dr2;

        /// <summary>
        /// Fills names (quoted) and values (SQL literals) of every column but id, for
        /// MySQL_Constructor.InsertRecord. Numbers are written in the invariant culture, NaN as
        /// NULL.
        /// </summary>
        internal void GetValues(List<string> names, List<string> values)
        {
            int i;
            // Each byte becomes two ASCII characters, placed at offset i*2.
            byte[] hex = new byte[uniqueId.Length * 2];
            for (i = 0; i < uniqueId.Length; i++)
                CodeConverter.BinByteToAsciiByte(uniqueId, i, hex, i * 2);
            // The entries follow StrColNames from index 1 on. Text columns carry their own quotes
            // here, because the loop below passes them on unchanged. NOW() stays unquoted so the
            // server evaluates it. The method is cast to int so its number is stored rather than
            // its name.
            object[] row = { "'" + Encoding.ASCII.GetString(hex) + "'",
                             datetime.Ticks == 0 ? "NOW()" : "'" + datetime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'",
                             serial, devtype, du, maxflow, bound, etalonr, (int)method, adaptertype,
                             q1, q2, u1, u2, i1, i2, r1, r2, e1, e2, er1, er2, c1 ? 1 : 0, c2 ? 1 : 0, dr1, dr2 };
            // Must run before the loop, which turns a null entry into the literal NULL.
            DBFlowmeter.ReplaceNanNullInObjectArray(row);
            // Cleared so that the caller's lists hold exactly this row and stay paired index by
            // index.
            names.Clear();
            values.Clear();
            for (i = 0; i < row.Length; i++)
            {
                // The i + 1 skips id, so the row gets its number from AUTO_INCREMENT.
                names.Add("`" + DBHart_VerificationTbl.StrColNames[i + 1] + "`");
                // With the invariant culture, a float 1.5 gives "1.5" even where the current
                // culture would write "1,5".
                values.Add(row[i] == null ? "NULL" : System.Convert.ToString(row[i], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Takes the row's columns from rec (as MySQL_Constructor.GetDataQuery read them); a
        /// NULL reads as NaN, or 0 in a whole-number column.
        /// </summary>
        internal void Convert(DBDataRecord rec)
        {
            // Columns are looked up by name, so the order of the query's result columns does not
            // matter. A column the query did not select reads as "", the same as NULL.
            string[] col = new string[DBHart_VerificationTbl.StrColNames.Length];
            for (int i = 0; i < col.Length; i++)
            {
                DBDataElement e = rec.GetValueByName(DBHart_VerificationTbl.StrColNames[i]);
                col[i] = e != null ? e.StrValue : "";
            }
            // The hex text is read back two characters per byte, reversing the step in GetValues.
            byte[] hex = Encoding.ASCII.GetBytes(col[1]);
            for (int i = 0; i < uniqueId.Length; i++)
                CodeConverter.AsciiByteToBinByte(hex, i * 2, uniqueId, i);
            // A NULL date gives zero ticks, which GetValues would store again as NOW().
            datetime = col[2] == "" ? new DateTime(0) : DateTime.Parse(col[2], CultureInfo.CurrentCulture);
            serial = (uint)Whole(col[3]);
            devtype = (ushort)Whole(col[4]);
            du = (float)Number(col[5]);
            maxflow = (float)Number(col[6]);
            bound = (int)Whole(col[7]);
            etalonr = (float)Number(col[8]);
            adaptertype = (int)Whole(col[10]);
            q1 = (float)Number(col[11]);
            q2 = (float)Number(col[12]);
            u1 = Number(col[13]);
            u2 = Number(col[14]);
            i1 = Number(col[15]);
            i2 = Number(col[16]);
            r1 = Number(col[17]);
            r2 = Number(col[18]);
            e1 = Number(col[19]);
            e2 = Number(col[20]);
            er1 = Number(col[21]);
            er2 = Number(col[22]);
            // "1" gives true; "0" or NULL gives false.
            c1 = Whole(col[23]) > 0;
            c2 = Whole(col[24]) > 0;
            dr1 = (float)Number(col[25]);
            dr2 = (float)Number(col[26]);
        }

        /// <summary>
        /// NULL becomes NaN rather than 0, so an absent measurement stays distinct from a zero
        /// reading. Written back through GetValues, it turns into NULL again.
        /// </summary>
        private static double Number(string text)
        {
            return text == "" ? double.NaN : FloatFormatter.GetD(text);
        }

        /// <summary>
        /// The cast truncates, so "2.7" gives 2; NULL gives 0.
        /// </summary>
        private static long Whole(string text)
        {
            return text == "" ? 0 : (long)FloatFormatter.GetD(text);
        }
    }
}
