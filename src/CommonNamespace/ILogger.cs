/*
 * Declares the callbacks a logging sink receives: exceptions and information tagged by source, raw
 * exchanged buffers with direction, connection status changes, and writing activity.
 */
namespace CommonNamespace
{
    interface ILogger
    {
        void OnException(ILoggerDescription.ExceptionSource source, string message);
        void OnInformation(ILoggerDescription.ExceptionSource source, string message);
        void OnDataExchange(string header, byte[] buffer, int offset, int count, bool isOut);
        void OnConnectionsStatusChanged(ILoggerDescription.ConnectionStatus status);
        void OnWriting(bool active);
    }
}
