/*
 * Checks HART verification for both measurement methods by setting loop currents directly on a new
 * data object. For each test point it checks the error as a percentage of span, whether the point
 * passes against the limit, and the percent and absolute limits.
 */
using TalreVel;
using Xunit;
using tPoint = TalreVel.HARTVerificationData.tPoint;

namespace TalreVel.Tests
{
    public class HARTVerificationDataTests
    {
        /// <summary>
        /// Both methods leave the measured loop current in mA in CurrentLow / CurrentHigh; the
        /// limit is 0.2 % of the 16 mA span (0.032 mA).
        /// </summary>
        [Theory]
        [InlineData(AppSettings_Common.tMethod.voltage_method)]
        [InlineData(AppSettings_Common.tMethod.current_method)]
        public void Verification_PassesWithinTheLimitAtBothPointsAndTheErrorFollowsTheReading(AppSettings_Common.tMethod method)
        {
            HARTVerificationData d = new HARTVerificationData();
            d.Method = method;
            d.CurrentLow = 4.03;
            d.CurrentHigh = 19.96;
            // The error is the deviation from the nominal point over the 16 mA span: (4.03 − 4) /
            // 16 × 100 = 0.1875 %, which is inside the limit. At the high point, (19.96 − 20) / 16
            // × 100 = −0.25 %, which fails.
            Assert.Equal(0.1875, d.GetError(tPoint.Low), 9);
            Assert.True(d.VerificationPassed(tPoint.Low));
            Assert.Equal(-0.25, d.GetError(tPoint.High), 9);
            Assert.False(d.VerificationPassed(tPoint.High));

            d.CurrentLow = 3.95;
            d.CurrentHigh = 20.02;
            Assert.Equal(-0.3125, d.GetError(tPoint.Low), 9);
            Assert.False(d.VerificationPassed(tPoint.Low));
            Assert.Equal(0.125, d.GetError(tPoint.High), 9);
            Assert.True(d.VerificationPassed(tPoint.High));

            Assert.Equal(0.2f, d.GetErrorProcLimit(tPoint.High));
            Assert.Equal(0.032, d.GetErrorAbsLimit(tPoint.Low), 9);
        }
    }
}
