/*
 * Collects database names, table names and an SQL clause as compile-time constants, so queries
 * elsewhere share one spelling of each name.
 */
namespace TalreVel.DB
{
    class DBStrings
    {
        /// <summary>
        /// SQL character set and collation clause selecting cp1251 with its case-insensitive
        /// general collation.
        /// </summary>
        public const string _1251charset = @"CHARACTER SET cp1251 COLLATE cp1251_general_ci";

        /// <summary>
        /// Database names; the constants from _users onward are table names.
        /// </summary>
        public const string _brilatodatabase = "brilato";
        public const string _tv7database = "tv7";
        public const string _adidatabase = "adi";
        public const string _servicedeskdatabase = "servicedesk";
        
        public const string _users = "__users";
        public const string _cash = "cash";
        public const string _history = "history";
        public const string _waybills = "waybills";
        public const string _operations = "operations";
        public const string _locations = "locations";
        public const string _stuff = "stuff";
        public const string _contacts = "contacts";
        public const string _control = "control";
        public const string _statuschanges = "statuschanges";
        public const string _statuschangesctrl = "statuschangesctrl";

        public const string _brilatodata = "brilatodata";
        public const string _tv7data = "tv7data";
        public const string _adidata = "adidata";

        public const string _mlorbrilato = "mlorbrilato";
        public const string _adevices = "adevices";
        public const string _poverkamain = "poverkamain";

        public const string _hartverification = "hartverification";
    }
}
