using System.Collections.Generic;

namespace CommonNamespace
{
    /// <summary>
    /// A list of (internal value, display text) pairs.
    /// </summary>
    class ListDescriptor
    {
        private List<object> _values = new List<object>();
        private List<string> _valuesDisplay = new List<string>();

        public void Add(object value, string valueDisplay)
        {
            _values.Add(value);
            _valuesDisplay.Add(valueDisplay);
        }

        public int GetLength()
        {
            return _values.Count;
        }

        public string GetValueDisplay(int index)
        {
            return _valuesDisplay[index];
        }

        public object GetValueInternal(int index)
        {
            return _values[index];
        }

        /// <summary>
        /// Index of the first entry whose value equals value, or -1.
        /// </summary>
        public int Find(object value)
        {
            for (int i = 0; i < _values.Count; i++)
            {
                if (_values[i].Equals(value))
                    return i;
            }
            return -1;
        }
    }
}
