/*
 * Checks the USB key check with no key plugged in: CryptAutorizationData returns false, puts the
 * localized key-not-found text in strError and leaves every byte of the buffer unchanged.
 */
using CommonNamespace;
using Xunit;

namespace TalreVel.Tests
{
    public class AutorizationTests
    {
        [Fact]
        public void KeyCheck_WithNoKeyPluggedIn_FailsWithTheKeyNotFoundText()
        {
            byte[] buf = { 1, 2, 3, 4, 5, 6, 7, 8 };
            string strError = "";
            Assert.False(new Autorization().CryptAutorizationData(buf, (byte)buf.Length, Autorization.tType.Access_AutorizationUsb, ref strError));
            Assert.Equal(StringProvider.GetString("UsbAccessKey_NotFound"), strError);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, buf);
        }
    }
}
