using System.IO;
using System.Text;
using DORDETEC.Cmd;
using DORDETEC.Info;
using Xunit;

namespace DORDETEC.Tests
{
    public class DosModelTests
    {
        static DosModel Dos { get { return Instance.CreateDosModel(); } }

        [Fact]
        public void DeviceStateFollowsThePhone()
        {
            Phone.Reset();
            Assert.Equal(DeviceState.Normal, Dos.GetDeviceState());
            Phone.SetMode("offline");
            Assert.Equal(DeviceState.OffLine, Dos.GetDeviceState());
            Phone.SetMode("bootloader");
            Assert.Equal(DeviceState.NoDrive, Dos.GetDeviceState());
            // The mode is set back to device because the tests that skip Reset would otherwise
            // find the phone in bootloader mode.
            Phone.SetMode("device");
        }

        [Fact]
        public void RestartIsTrueWhetherTheDaemonRanOrNot()
        {
            // Restart is called once after Stop and once with the daemon already running, and both
            // calls must give true.
            Dos.Stop();
            Assert.True(Dos.Restart());
            Assert.True(Dos.Restart());
        }

        [Fact]
        public void BatteryAndPropsComeFromThePhone()
        {
            Phone.Reset();
            File.WriteAllText(Phone.File("/sys/class/power_supply/battery/capacity"), "42\n");
            Assert.Equal(42, Dos.Battery());
            Assert.Equal("StandIn One", Dos.Getprop("ro.product.model", null));
            // With a non-empty second argument, the value is looked up in that text, here on its
            // second CRLF-separated line.
            Assert.Equal("4.4", Dos.Getprop("ro.no.such", "ro.a=b\r\nro.no.such=4.4\r\n"));
        }

        [Fact]
        public void DfGivesTheSizesOfThePhonesCard()
        {
            Phone.Reset();
            // The expected total comes from the PC's df on the folder that stands in for the card,
            // so Df must report the same size in KB.
            int total = Phone.CardTotal();

            DfInfo info = Dos.Df("/mnt/sdcard", "d");
            Assert.Equal(total, info.Total);
            // Free can't be matched exactly because other disk writes change it between reads; it
            // only has to be positive and no more than the total.
            Assert.InRange(info.Free, 1, total);

            DfInfo card = null;
            Assert.True(Dos.HasSdcard(ref card));
            Assert.Equal(total, card.Total);

            Assert.Null(Dos.Df("/nosuch", "d"));
        }

        [Fact]
        public void PushRefusesMissingFileAndMissingPartition()
        {
            string file = Path.GetTempFileName();
            try
            {
                string message;
                Assert.False(Dos.Push(file + ".missing", "/mnt/sdcard/note.txt", out message));
                Assert.Equal("文件不存在或是空文件", message);

                File.WriteAllText(file, "note");
                // A real file is used here so that the missing target partition is the only reason
                // left for the push to fail.
                Assert.False(Dos.Push(file, "/nosuch/note.txt", out message));
                Assert.Equal("目标分区不存在", message);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FilesGoToThePhoneAndBack()
        {
            Phone.Reset();
            string file = Path.GetTempFileName();
            string back = file + ".back";
            try
            {
                File.WriteAllText(file, "backup of contacts");
                string message;
                Assert.True(Dos.Push(file, "/mnt/sdcard/contacts.vcf", out message));
                Assert.Contains("1 file pushed", message);
                Assert.Equal("backup of contacts", File.ReadAllText(Phone.File("/mnt/sdcard/contacts.vcf")));

                Assert.True(Dos.Pull("/sdcard/contacts.vcf", back));
                Assert.Equal("backup of contacts", File.ReadAllText(back));
                Assert.False(Dos.Pull("/sdcard/none.vcf", back));
            }
            finally
            {
                File.Delete(file);
                File.Delete(back);
            }
        }

        [Fact]
        public void InstallApkReplacesOnlyWithReinstall()
        {
            Phone.Reset();
            string apk = Path.Combine(Path.GetTempPath(), "com.elvatec.lxsj.apk");
            File.WriteAllText(apk, "apk");
            try
            {
                Assert.True(Dos.InstallApk(apk, false));
                Assert.True(File.Exists(Phone.File("/data/app/com.elvatec.lxsj.apk")));
                // Without the reinstall flag, a second install of the same apk fails; the
                // one-argument call that follows still succeeds.
                Assert.False(Dos.InstallApk(apk, false));
                Assert.True(Dos.InstallApk(apk));
            }
            finally
            {
                File.Delete(apk);
            }
        }

        [Fact]
        public void BootloaderAndBackThroughFastboot()
        {
            Phone.Reset();
            FastbootModel fastboot = Instance.CreateFastbootModel();
            // The same instance gives false and then true, so IsFastboot is read anew on each
            // access.
            Assert.False(fastboot.IsFastboot);

            Dos.RebootBootloader();
            Assert.True(fastboot.IsFastboot);

            fastboot.Reboot();
            Assert.Equal(DeviceState.Normal, new DosModel().GetDeviceState());
        }

        [Fact]
        public void RebootRecoveryWritesTheBootCommandForPid14959()
        {
            Phone.Reset();
            Dos.RebootRecovery(new PhoneInfo { Pid = 14959 });
            byte[] misc = File.ReadAllBytes(Phone.File("/dev/block/mmcblk0p5"));
            // For Pid 14959 a recovery reboot writes the ASCII text boot-recovery, followed by a
            // NUL byte, at the start of /dev/block/mmcblk0p5.
            Assert.Equal("boot-recovery", Encoding.ASCII.GetString(misc, 0, 13));
            Assert.Equal(0, misc[13]);

            Dos.RebootRecovery(null);
            Assert.Equal("recovery", File.ReadAllText(Phone.File("/.mode")).Trim());
        }
    }
}
