/*
 * Runs the DPInst model with /path against temporary folders and checks both its output and its
 * copies. Each .inf file must be named in the output and copied to DriverStore under
 * Constant.AppDir. Other files must not be named.
 */
using System;
using System.IO;
using DORDETEC.Cmd;
using DORDETEC.Util;
using Xunit;

namespace DORDETEC.Tests
{
    public class DPInstModelTests
    {
        [Fact]
        public void DriverPackagesInAFolderAreInstalled()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "android_winusb.inf"), "[Version]\n");
                File.WriteAllText(Path.Combine(dir, "adb_composite.inf"), "[Version]\n");
                File.WriteAllText(Path.Combine(dir, "readme.txt"), "");

                // The /q and /se switches are passed along with /path; the assertions check only
                // the folder scan.
                string output = Instance.CreateDPInstModel().Exec("/q /se /path " + dir);
                Assert.Contains("android_winusb.inf", output);
                Assert.Contains("adb_composite.inf", output);
                Assert.DoesNotContain("readme.txt", output);
                Assert.True(File.Exists(Path.Combine(Constant.AppDir, "DriverStore", "android_winusb.inf")));
                Assert.True(File.Exists(Path.Combine(Constant.AppDir, "DriverStore", "adb_composite.inf")));
            }
            finally
            {
                // The recursive delete removes the temporary packages; the copies in DriverStore
                // are left in place.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FolderWithoutPackagesAndEmptyCommand()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Assert.Contains("No driver packages found", Instance.CreateDPInstModel().Exec("/q /path " + dir));
                // A command of only whitespace gives an empty string rather than the message about
                // missing packages.
                Assert.Equal("", Instance.CreateDPInstModel().Exec(" "));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
