/*
 * Wraps a string and a double in small mutable holder classes, so every piece of code holding the
 * same instance sees changes made through Value.
 */
namespace CommonNamespace
{
    class StringByReference
    {

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        /// <summary>
        /// Starts as an empty string, so Value reads non-null until a caller assigns null.
        /// </summary>
        private string _value = "";

        public StringByReference()
        {
        }
    }
}

namespace CommonNamespace
{
    class DoubleByReference
    {

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        private double _value;

        public DoubleByReference()
        {
        }
    }
}
