/*
 * Holds one device parameter as a name/value pair of strings, tagged with its public type. Both
 * strings start as the "---" placeholder, and ClearStrValues sets them back to it.
 */
namespace TalreVel.Brilato
{
    class BrilatoDevice_StringParameter
    {
        public const string DEFAULT_NAME = "---";
        public const string DEFAULT_VALUE = "---";

        private string _name = DEFAULT_NAME;
        public string Name { get { return _name; } set { _name = value; } }

        private string _value = DEFAULT_VALUE;
        public string Value { get { return _value; } set { _value = value; } }
        
        private BrilatoDevice_ParamsDescr.Param.tPublicType _publicType;
        internal BrilatoDevice_ParamsDescr.Param.tPublicType PublicType
        {
            get { return _publicType; }
            set { _publicType = value; }
        }

        /// <summary>
        /// This constructor sets the type to Size, so a caller that needs another type must set
        /// PublicType afterwards.
        /// </summary>
        public BrilatoDevice_StringParameter()
        {
            _publicType = BrilatoDevice_ParamsDescr.Param.tPublicType.Size; // here - just dummy value
            _name = DEFAULT_NAME;
            _value = DEFAULT_VALUE;
        }

        public BrilatoDevice_StringParameter(BrilatoDevice_ParamsDescr.Param.tPublicType param)
        {
            _publicType = param;
            _name = DEFAULT_NAME;
            _value = DEFAULT_VALUE;
        }
        
        /// <summary>
        /// Only the two strings are reset, and PublicType keeps its value, so the object stays
        /// bound to the same parameter type after clearing.
        /// </summary>
        internal void ClearStrValues()
        {
            _name = DEFAULT_NAME;
            _value = DEFAULT_VALUE;
        }
    }
}
