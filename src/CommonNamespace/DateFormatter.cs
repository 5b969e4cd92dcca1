using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace CommonNamespace
{
    /// <summary>
    /// Класс для преобразования формата системной даты/времени
    /// </summary>
    class DateFormatter
    {
        /// <summary>
        /// Возвращает дату в формате день/месяц/год ДД.ММ.ГГГГ
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string Date_DDMMYYYY(DateTime date) { return String.Format("{0}.{1}.{2}", date.Day.ToString("D2"), date.Month.ToString("D2"), date.Year.ToString("D2")); }

        /// <summary>
        /// Возвращает время в формате часов/минут/секунд ЧЧ:ММ:СС
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string Date_HHMMSS(DateTime date) { return String.Format("{0}:{1}:{2}", date.Hour.ToString("D2"), date.Minute.ToString("D2"), date.Second.ToString("D2")); }

        /// <summary>
        /// Sequential layout lets PtrToStructure map these fields in order onto the 20-byte header
        /// with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct _IMAGE_FILE_HEADER
        {
            public UInt16 Machine;
            public UInt16 NumberOfSections;
            public UInt32 TimeDateStamp;   // This is the one we are interested in
            public UInt32 PointerToSymbolTable;
            public UInt32 NumberOfSymbols;
            public UInt16 SizeOfOptionalHeader;
            public UInt16 Characteristics;
        }

        /// <summary>
        /// Reads the link time stamp from the file's PE header; returns 1900-01-01 when Location
        /// names no existing file.
        /// </summary>
        public static DateTime GetBuildDateTime(Assembly assembly)
        {
            DateTime dt;
            if (File.Exists(assembly.Location))
            {
                // At least 4 bytes because the same buffer first holds the PE header offset.
                byte[] headerBytes = new byte[Math.Max(Marshal.SizeOf(typeof(_IMAGE_FILE_HEADER)), 4)];
                using (FileStream readStream = new FileStream(assembly.Location, FileMode.Open, FileAccess.Read))
                {
                    // reads first 4 bytes at offset 0x3c, read byte-position of PE header:
                    readStream.Position = 60;
                    readStream.Read(headerBytes, 0, 4);

                    // read _IMAGE_FILE_HEADER from beginning of PE header:
                    readStream.Position = BitConverter.ToUInt32(headerBytes, 0);
                    // Skips the 4-byte PE signature that precedes the file header.
                    readStream.Read(headerBytes, 0, 4);
                    readStream.Read(headerBytes, 0, headerBytes.Length);
                }

                // pin IMAGE_FILE_HEADER structure
                GCHandle handle = GCHandle.Alloc(headerBytes, GCHandleType.Pinned);
                try
                {
                    _IMAGE_FILE_HEADER header = (_IMAGE_FILE_HEADER)Marshal.PtrToStructure(
                        handle.AddrOfPinnedObject(),typeof(_IMAGE_FILE_HEADER));
                    // TimeDateStamp counts seconds since 1970-01-01 UTC; the uint is widened to
                    // long before multiplying, so ticks do not overflow. 86400 gives 1970-01-02
                    // 00:00 UTC before local conversion.
                    dt = TimeZone.CurrentTimeZone.ToLocalTime(
                        new DateTime(1970, 1, 1) + new TimeSpan(header.TimeDateStamp * TimeSpan.TicksPerSecond));
                }
                finally
                {
                    // Unpins in finally, so the buffer is released even when marshaling throws.
                    handle.Free();
                }
            }
            else
            {
                return new DateTime(1900, 1, 1);
            }
            return dt;
        }
    }
}
