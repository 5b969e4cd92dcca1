using System;

namespace TalreVel.Brilato
{
    /// <summary>
    /// The accuracy classes and the register value of each.
    /// </summary>
    class BrilatoDevicePrecClassInt
    {
        private string[] _strValues = { "A", "B", "C" };
        private ushort[] _values = { 0, 1, 2 };

        public int GetCount()
        {
            return _strValues.Length;
        }

        public string GetStrValue(int index)
        {
            return _strValues[index];
        }

        /// <summary>
        /// 0xFFFF for a class that is not in the table.
        /// </summary>
        public ushort GetUShortValueByStrClass(string cl)
        {
            int i = Array.IndexOf(_strValues, cl);
            return i != -1 ? _values[i] : (ushort)0xFFFF;
        }

        /// <summary>
        /// An empty string for a value that is not in the table.
        /// </summary>
        public string GetStrValueByUShortClass(ushort cl)
        {
            int i = Array.IndexOf(_values, cl);
            return i != -1 ? _strValues[i] : "";
        }
    }
}
