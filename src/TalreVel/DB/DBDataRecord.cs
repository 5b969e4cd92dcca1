/*
 * Holds database rows as ordered name/value string pairs, groups rows into a list, and describes a
 * column for table-creation SQL. A record finds an element by name and can be filled with copies
 * of another record's elements.
 */
using System;
using System.Collections.Generic;

namespace TalreVel.DB
{
    class DBDataElement
    {
        private string _strName;
        private string _strValue;

        public DBDataElement()
        {
            _strName = null;
            _strValue = null;
        }

        public DBDataElement(String strName, String strValue)
        {
            _strName = strName;
            _strValue = strValue;
        }

        public string StrName
        {
            get { return _strName; }
            set { _strName = value; }
        }

        public string StrValue
        {
            get { return _strValue; }
            set { _strValue = value; }
        }
    }

    class DBDataRecord
    {
        /// <summary>
        /// Elements keep insertion order, and duplicate names are allowed.
        /// </summary>
        private List<DBDataElement> _record;
        private Boolean _specialControl;

        public DBDataRecord()
        {
            _record = new List<DBDataElement>();
        }

        public List<DBDataElement> Record
        {
            get { return _record; }
            set { _record = value; }
        }

        public Boolean SpecialControl
        {
            get { return _specialControl; }
            set { _specialControl = value; }
        }

        /// <summary>
        /// Linear, case-sensitive ordinal search. For a record holding ("a","1") and ("a","2"),
        /// GetValueByName("a") returns the first element, and no match gives null. An element whose
        /// StrName is null makes the loop throw.
        /// </summary>
        public DBDataElement GetValueByName(String name)
        {

            for (int i = 0; i < _record.Count; i++)
            {
                if (_record[i].StrName.Equals(name))
                {
                    return _record[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Each element is copied into a new DBDataElement, so later edits to one record do not
        /// reach the other; SpecialControl is not copied. Passing this record itself leaves it
        /// empty, because Clear runs before the loop reads src.
        /// </summary>
        public void CopyFrom(DBDataRecord src)
        {
            _record.Clear();
            for (int i = 0; i < src._record.Count; i++)
            {
                _record.Add(new DBDataElement(src._record[i].StrName, src._record[i].StrValue));
            }
        }
    }

    class DBDataRecordArray
    {
        internal List<DBDataRecord> List
        {
            get { return _list; }
            set { _list = value; }
        }

        private List<DBDataRecord> _list = new List<DBDataRecord>();

        public DBDataRecordArray()
        {}
    }

    /// <summary>
    /// DBFlowmeterEx escapes Name and Comment when it builds SQL; MySQL_Constructor puts them in as
    /// written. Type and Default always go into the statement as written.
    /// </summary>
    class DBParDescr
    {
        public String Name;
        public String Type;
        public String Default;
        public String Comment;

        public DBParDescr(String name, String type, String defval, String comment)
        {
            Name = name;
            Type = type;
            Default = defval;
            Comment = comment;
        }
    }
}
