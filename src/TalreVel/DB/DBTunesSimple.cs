using CommonNamespace;

namespace TalreVel.DB
{
    /// <summary>
    /// How to reach the MySQL server (MySQLDBSettings.txt). Port and password are kept as the text
    /// that goes into the connection string.
    /// </summary>
    public class DBTunesSimple
    {
        public bool m_useDb;
        public string m_ipaddress;
        public string m_ipport;
        public string m_username;
        public string m_password;

        /// <summary>
        /// First-start defaults: the database in use, on this computer's server at the standard
        /// port, as root with no password.
        /// </summary>
        public DBTunesSimple()
        {
            m_useDb = true;
            m_ipaddress = "localhost";
            m_ipport = "3306";
            m_username = "root";
            m_password = "";
        }

        public bool IsEquals(DBTunesSimple other)
        {
            return m_useDb == other.m_useDb && m_ipaddress == other.m_ipaddress && m_ipport == other.m_ipport &&
                   m_username == other.m_username && m_password == other.m_password;
        }

        public static DBTunesSimple Load(string filename)
        { return (DBTunesSimple)Serializer.Load(typeof(DBTunesSimple), filename); }
        /// <summary>
        /// Returns whether the file was written.
        /// </summary>
        public bool Save(string filename) { return Serializer.Save(this, filename); }
    }
}
