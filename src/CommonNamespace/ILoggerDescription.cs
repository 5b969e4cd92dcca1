/*
 * Holds three nested enumerations naming exception sources, error kinds and connection states; the
 * class itself keeps no state and its constructor does nothing.
 */
namespace CommonNamespace
{
    class ILoggerDescription
    {
        public ILoggerDescription()
        {
        }

        public enum ExceptionSource
        {
            CommonFunctions,
            CommunicationChannel,
            ModbusProtocol,
            MainManager
        }

        /// <summary>
        /// The closing members sit one past the real values, so size_error is 4 and size is 3.
        /// </summary>
        public enum TypeError
        {
            no_error = 0,
            timeout_error,
            commerror_error,
            logicerror_error,
            size_error
        }

        public enum ConnectionStatus
        {
            disconnected = 0,
            connected,
            paired,
            size
        }
    }
}
