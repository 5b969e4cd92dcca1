namespace CommonNamespace
{
    /// <summary>
    /// Коды ошибок, возвращаемые из функций Database::sql*
    /// </summary>
    public enum tCode
    {
        sql_ok,				// выполнено
        sql_fail,			// ошибка
        sql_notfound,	    // не найдено по данному запросу
        /// <summary>
        /// Count of codes, not a result; keep it last.
        /// </summary>
        mysql_size,         // число кодов
    }

}
