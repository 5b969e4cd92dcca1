/*
 * Builds a list of precision class names at construction and converts between class names and
 * their ushort codes. The list is filled once from BrilatoDevicePrecClassInt, and every conversion
 * is delegated to that same object.
 */
using System;
using CommonNamespace;

namespace TalreVel.Brilato
{
    class BrilatoDevicePrecClass
    {
        private ListDescriptor m_listClass;
        private BrilatoDevicePrecClassInt m_values;
        
        public BrilatoDevicePrecClass()
        {
            m_listClass = new ListDescriptor();
            m_values = new BrilatoDevicePrecClassInt();
            
            // Each string value is added with the same text as both arguments, so its position in
            // the list matches its position in m_values.
            for (int i = 0; i < m_values.GetCount(); i++)
            {
                string temp = m_values.GetStrValue(i);
                m_listClass.Add(temp, temp);
            }
        }

        public ListDescriptor ListClass
        {
            get { return m_listClass; }
        }
        /// <summary>
        /// Linear search for the first position whose display value equals cl. Returns -1 when no
        /// entry matches, so callers must check for -1 before using the result as an index.
        /// </summary>
        public int FindClassIndex(string cl)
        {
            int i;
            int rv = -1;
            
            for (i = 0; i < m_listClass.GetLength(); i++)
            {
                if (m_listClass.GetValueDisplay(i).Equals(cl))
                {
                    rv = i;
                    break;
                }
            }
            return rv;
        }

        public string GetDefaultClass()
        {
            return "A";
        }

        public ushort GetUShortValue(string cl)
        {
            return m_values.GetUShortValueByStrClass(cl);
        }

        public string GetStrValue(ushort cl)
        {
            return m_values.GetStrValueByUShortClass(cl);
        }
    }
}
