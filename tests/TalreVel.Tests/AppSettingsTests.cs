/*
 * Saves an AppSettings with every field set, loads it back and checks each field, then checks that
 * CopyFrom gives a copy that later changes to the source do not reach. The second test saves under
 * a bare file name and then makes a failing save to the same name, which must leave the earlier
 * content readable. Each test writes to its own random name and deletes it afterwards.
 */
using System.IO;
using TalreVel;
using Xunit;

namespace TalreVel.Tests
{
    public class AppSettingsTests
    {
        [Fact]
        public void AppSettings_SavedAndLoadedKeepEveryFieldAndACopyStaysApart()
        {
            AppSettings s = new AppSettings();
            s.Common.CommPort = "/dev/ttyS7";
            s.Common.DoCalibration = false;
            s.Common.DoVerification = false;
            s.Common.EnterParamsManually = true;
            s.Common.DynamicRangeManually = true;
            s.Common.IsHartModemOwen = true;
            s.Common.UseBarCode = true;
            // 249.875 is 249 plus 7/8 and so exact in binary, as are 1.25 and 0.5 below, which
            // lets Assert.Equal compare the reloaded doubles exactly.
            s.Common.EtalonResistor = 249.875;
            s.Common.HartAddr = 12;
            s.Common.Method = AppSettings_Common.tMethod.current_method;
            s.Common.StandType = AppSettings_Common.tStandType.RSV_StandType;
            s.PrintLabels.LeftOffset = 1.25;
            s.PrintLabels.RightOffset = 0.5;
            s.PrintLabels.Zoom = 150;
            s.PrintLabels.Center = true;

            // The random directory does not exist yet, so Save has to create it for the assertion
            // to pass.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "AppSettings.txt");
            Assert.True(s.Save(path));
            AppSettings l = AppSettings.Load(path);
            // The directory is removed before the assertions, so a failing assertion leaves no
            // file behind.
            Directory.Delete(Path.GetDirectoryName(path), true);

            Assert.Equal("/dev/ttyS7", l.Common.CommPort);
            Assert.False(l.Common.DoCalibration);
            Assert.False(l.Common.DoVerification);
            Assert.True(l.Common.EnterParamsManually);
            Assert.True(l.Common.DynamicRangeManually);
            Assert.True(l.Common.IsHartModemOwen);
            Assert.True(l.Common.UseBarCode);
            Assert.Equal(249.875, l.Common.EtalonResistor);
            Assert.Equal(12, l.Common.HartAddr);
            Assert.Equal(AppSettings_Common.tMethod.current_method, l.Common.Method);
            Assert.Equal(AppSettings_Common.tStandType.RSV_StandType, l.Common.StandType);
            Assert.Equal(1.25, l.PrintLabels.LeftOffset);
            Assert.Equal(0.5, l.PrintLabels.RightOffset);
            Assert.Equal(150, l.PrintLabels.Zoom);
            Assert.True(l.PrintLabels.Center);

            // CopyFrom must copy the nested Common and PrintLabels objects rather than share them:
            // the changes made to l afterwards must not show in copy.
            AppSettings copy = new AppSettings();
            copy.CopyFrom(l);
            l.Common.CommPort = "COM1";
            l.PrintLabels.Zoom = 50;
            Assert.Equal("/dev/ttyS7", copy.Common.CommPort);
            Assert.Equal(150, copy.PrintLabels.Zoom);
        }

        [Fact]
        public void Save_WritesABareFileNameAndAFailedSaveKeepsTheFileAsItWas()
        {
            AppSettings s = new AppSettings();
            s.Common.CommPort = "/dev/ttyS7";
            string name = Path.GetRandomFileName();
            try
            {
                // With no directory part the file lands in the current working directory, where
                // the finally block deletes it.
                Assert.True(s.Save(name));
                Assert.Equal("/dev/ttyS7", AppSettings.Load(name).Common.CommPort);
                // A dictionary cannot be written as XML.
                Assert.False(CommonNamespace.Serializer.Save(new System.Collections.Generic.Dictionary<int, int>(), name));
                // The reload after the failed Serializer.Save still gives the earlier port, so the
                // serializer must not truncate the target before serialization succeeds.
                Assert.Equal("/dev/ttyS7", AppSettings.Load(name).Common.CommPort);
            }
            finally
            {
                // Runs even when an assertion fails, so no file stays behind in the working
                // directory.
                File.Delete(name);
            }
        }
    }
}
