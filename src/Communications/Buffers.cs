/*
 * Holds one transmit and one receive byte array, each 2048 bytes at first, with a count of the
 * bytes in use for each. ClearTx and ClearRx zero the whole current array, not only the used part,
 * and reset its length; Clear does both.
 */
using System.Net.Sockets;

namespace Communications
{
    /// <summary>
    /// Buffers
    /// </summary>
    internal class Buffers
    {
        public const int MaxBuffSize = 2048;

        private byte[] _wBuffer = new byte[MaxBuffSize];
        private byte[] _rBuffer = new byte[MaxBuffSize];
        private int _wLength = 0;
        private int _rLength = 0;

        /// <summary>
        /// The setters can install an array of any size, and the clear loops follow the installed
        /// array's Length rather than MaxBuffSize.
        /// </summary>
        public byte[] TxBuffer { get { return _wBuffer; } set { _wBuffer = value; } }
        public byte[] RxBuffer { get { return _rBuffer; } set { _rBuffer = value; } }
        public int TxLength { get { return _wLength; } set { _wLength = value; } }
        public int RxLength { get { return _rLength; } set { _rLength = value; } }

        public void ClearTx()
        {
            for (int i = 0; i < _wBuffer.Length; i++)
            {
                _wBuffer[i] = 0;
            }
            _wLength = 0;
        }

        public void ClearRx()
        {
            for (int i = 0; i < _rBuffer.Length; i++)
            {
                _rBuffer[i] = 0;
            }
            _rLength = 0;
        }

        public void Clear()
        {
            ClearTx();
            ClearRx();
        }
    }

	//###########################################
}
