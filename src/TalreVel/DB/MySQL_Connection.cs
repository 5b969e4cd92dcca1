/*
 * Wraps one MySQL connection that can be opened, closed, checked and reopened, with errors
 * reported through a ref string. The five-argument Open builds a connection string and stores it,
 * and the one-argument Open, which Check also calls to reconnect, reuses the stored string. Open,
 * Close and Check all lock the same object, which the Sync property exposes to callers.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;

namespace TalreVel.DB
{
    class MySQL_Connection
    /*!
     * Класс является оберткой над mysql-коннектом.
    */
    {
        public const int commandtimeout = 60;

        /// <summary>
        /// Lock object shared by Open, Close and Check. C# locks are reentrant, so Check can call
        /// Close and Open while it already holds this lock without deadlocking.
        /// </summary>
        private object _sync;
        private MySqlConnection _conn;
        /// <summary>
        /// Set only by the five-argument Open. Later calls to the one-argument Open, including
        /// reconnects from Check, reuse the last server, port and credentials stored here.
        /// </summary>
        private String _connstr;

        public MySqlConnection Connection
        {
            get { return _conn; }
        }
        public object Sync
        {
            get { return _sync; }
        }

        public MySQL_Connection()
        {
            _sync = new object();

            _conn = null;

            _connstr = "";
        }


        /// <summary>
        /// Open, the only method here that returns this type, returns only mysql_ok or mysql_fail.
        /// </summary>
        public enum tCode
        {
            mysql_ok, mysql_fail, mysql_notfound, mysql_size
        }

        /// <summary>
        /// Открывает соединение с MySql-сервером
        /// </summary>
        public tCode Open(string ip, string port, string user, string pass, ref string strerror)
        {
            _connstr = String.Format("Server={0};Port={1};Uid={2};Pwd={3};Charset=cp1251;TreatTinyAsBoolean=false;", ip, port, user, pass);
            return Open(ref strerror);
        }

        public tCode Open(ref String strerror)
        {
            tCode result = tCode.mysql_fail;

            lock (_sync)
            {
                try
                {
                    // The previous connection is disposed before it is replaced, so calling Open
                    // again does not leave the old connection open.
                    if (_conn != null)
                    {
                        _conn.Dispose();
                    }

                    _conn = new MySqlConnection();
                    _conn.ConnectionString = _connstr;
                    _conn.Open();

                    result = tCode.mysql_ok;
                }
                catch (MySqlException ex)
                {
                    // Any error from disposing the failed connection is swallowed, and finally
                    // still records the original message. _conn ends up null, so a later Check
                    // takes the branch that opens a new connection.
                    try
                    {
                        _conn.Dispose();
                        _conn = null;
                    }
                    catch (Exception) { }
                    finally
                    {
                        strerror = "Ошибка при попытке открытия базы данных (тип1, Open): " + ex.Message;
                        result = tCode.mysql_fail;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        _conn.Dispose();
                        _conn = null;
                    }
                    catch (Exception) { }
                    finally
                    {
                        strerror = "Ошибка при попытке открытия базы данных (тип2, Open): " + ex.Message;
                        result = tCode.mysql_fail;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Закрывает соединения с MySql-сервером
        /// </summary>
        public bool Close(ref String strerror)
        {
            bool result = false;

            lock (_sync)
            {
                try
                {
                    // When there is no connection, nothing is closed and the method still reports
                    // success.
                    if (_conn != null)
                    {
                        _conn.Close();
                        _conn.Dispose();
                    }
                    result = true;
                }
                catch (MySqlException ex)
                {
                    strerror = "Ошибка при попытке закрытия базы данных (тип1, Close): " + ex.Message;
                    result = false;
                }
                catch (Exception ex)
                {
                    strerror = "Ошибка при попытке закрытия базы данных (тип2, Close): " + ex.Message;
                    result = false;
                }
                finally
                {
                    // Cleared even when Close or Dispose threw, so the next Check treats the
                    // connection as absent and opens a fresh one.
                    _conn = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Проверка соединения, проверка и возобновление, если требуется
        /// </summary>
        public bool Check(ref String strerror)
        {
            bool result;

            lock (_sync)
            {
                try
                {
                    // если установлено соединение
                    if (_conn != null)
                    {
                        // Any state other than Open causes a full close and a reopen from the
                        // stored connection string. Close's result is ignored, and a message it
                        // writes to strerror may be overwritten by Open.
                        if (_conn.State != ConnectionState.Open)
                        {
                            // разрываем соединение
                            Close(ref strerror);

                            // пробуем "переприсоединиться"                              
                            if (Open(ref strerror) != tCode.mysql_ok)
                            {
                                // Returning here also leaves the lock, and strerror holds Open's
                                // message.
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // No connection exists yet, for example before the first Open or after
                        // Close, so one is opened from the stored string.
                        if (Open(ref strerror) != tCode.mysql_ok)
                        {
                            return false;
                        }
                    }
                    result = true;
                }
                catch (MySqlException ex)
                {
                    strerror = "Ошибка при проверке соединения с базой данных (тип1), Check: " + ex.Message;
                    result = false;
                }
                catch (Exception ex)
                {
                    strerror = "Ошибка при проверке соединения с базой данных (тип2, Check): " + ex.Message;
                    result = false;
                }
            }

            return result;
        }
    };
}
