using System.Collections.Generic;
using System.IO;
using DORDETEC.Cmd;
using DORDETEC.Info;
using DORDETEC.Util;
using Xunit;

namespace DORDETEC.Tests
{
    public class ShellModelTests
    {
        static ShellModel Shell { get { return Instance.CreateShellModel(); } }
        static DosModel Dos { get { return Instance.CreateDosModel(); } }

        static void Push(string from, string to)
        {
            string message;
            // The out message is passed as the assertion text, so a failed push reports its
            // reason.
            Assert.True(Dos.Push(from, to, out message), message);
        }

        [Fact]
        public void BusyboxIsThereOnceItIsPushed()
        {
            Phone.Reset();
            // A plain Reset leaves no busybox, so the negative case is checked before pushing it.
            Assert.False(Shell.HasBusybox());
            Phone.ResetWithBusybox();
            Assert.True(Shell.HasBusybox());
        }

        [Fact]
        public void RootSessionAndANewShellAfterExit()
        {
            Phone.ResetWithBusybox();
            Assert.True(Shell.UseRoot());
            Assert.True(Shell.IsRoot());
            // CurrentId(true) gives 0 here under root and -1 when no root can be had, as the test
            // without su shows.
            Assert.Equal(0, Shell.CurrentId(true));

            Shell.Exit();
            // After Exit a new shell starts, and a variable set in one Exec is still visible in
            // the next, so the calls share one session.
            Shell.Exec("MARK=kept");
            Assert.Equal("kept", Shell.Exec("echo $MARK"));
            Shell.Exit();
            // A second Exit ends that session, so the variable is unset in the next shell and the
            // output is empty.
            Assert.Equal("", Shell.Exec("echo $MARK"));
        }

        [Fact]
        public void PhoneWithoutSuIsNotRoot()
        {
            Phone.ResetWithBusybox();
            File.Delete(Phone.File("/system/bin/su"));
            Assert.False(Shell.UseRoot());
            Assert.False(Shell.IsRoot());
            Assert.Equal(-1, Shell.CurrentId(true));
        }

        [Fact]
        public void FilesOnThePhone()
        {
            Phone.ResetWithBusybox();
            string dir = Constant.SdCard + "notes";
            Shell.Mkdir(dir);
            Assert.True(Shell.Echo(dir + "/a.txt", "first", false));
            Assert.True(Shell.Echo(dir + "/a.txt", "second", true));
            // Lines come back joined by CRLF, with no trailing line break.
            Assert.Equal("first\r\nsecond", Shell.Cat(dir + "/a.txt"));
            Assert.True(Shell.Echo(dir + "/b.txt", new List<string> { "one", "", "two" }));
            // The list's empty entry has no line in the Cat result, so blank entries don't survive
            // the write and read back.
            Assert.Equal("one\r\ntwo", Shell.Cat(dir + "/b.txt"));

            Shell.Cp(dir + "/a.txt", dir + "/c.txt");
            Assert.True(Shell.Mv(dir + "/b.txt", dir + "/d.txt"));
            Assert.True(Shell.Rm(dir + "/a.txt"));
            // After Rm removed a.txt and Mv renamed b.txt, only the copy and the moved file are
            // left, and Ls gives their names joined by CRLF.
            Assert.Equal("c.txt\r\nd.txt", Shell.Ls(dir));
            Assert.True(Shell.ExitFile(dir + "/c.txt"));
            Assert.False(Shell.ExitFile(dir + "/a.txt"));
        }

        [Fact]
        public void SizeHashAndCopyOfAPushedFile()
        {
            Phone.ResetWithBusybox();
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, new byte[3 * 1024 + 100]);
                Push(file, "/data/local/tmp/blob.bin");
                // The 3 * 1024 + 100 = 3172 bytes give 3 and the 5-byte file gives 1, so sizes are
                // in KB, cut down for the first file but not below 1 for the second.
                Assert.Equal(3, Shell.GetFileSize("/data/local/tmp/blob.bin"));
                File.WriteAllText(Phone.File("/data/local/tmp/small.txt"), "small");
                Assert.Equal(1, Shell.GetFileSize("/data/local/tmp/small.txt"));
                using (FileStream rom = File.Create(Phone.File("/mnt/sdcard/rom.img")))
                {
                    // A sparse file of 3L << 30 bytes takes no real space. Its size in bytes is
                    // beyond the int range, but in KB it is 3 << 20 = 3145728, which fits an int.
                    rom.SetLength(3L << 30);
                }
                Assert.Equal(3 << 20, Shell.GetFileSize("/mnt/sdcard/rom.img"));
                // Md5sum must match the PC's MD5 of the same bytes, which also shows that the push
                // kept the content intact.
                Assert.Equal(Tools.GetMD5HashFromFile(file), Shell.Md5sum("/data/local/tmp/blob.bin"));

                // Ddifof copies the file onto the block device file; the byte-for-byte comparison
                // checks for a full copy with no padding.
                Shell.Ddifof("/data/local/tmp/blob.bin", "/dev/block/mmcblk0p9");
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Phone.File("/dev/block/mmcblk0p9")));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CardsOfThePhone()
        {
            Phone.ResetWithBusybox();
            List<MountSdcardInfo> mounts = Shell.SdcardMountList();
            Assert.Equal(2, mounts.Count);
            Assert.Equal("sdcard", mounts[0].Label);
            Assert.Equal("/mnt/sdcard/", mounts[0].Mount_Point);
            Assert.Equal("extsd", mounts[1].Label);
            Assert.Equal("/mnt/extsd/", mounts[1].Mount_Point);
            Assert.Equal("1", mounts[1].Part);

            // With CheckSdcardPath set, the second, external card's mount point is returned;
            // without it, Constant.SdCard is returned.
            Assert.Equal("/mnt/extsd/", Shell.GetSdcardPath(new PhoneInfo { CheckSdcardPath = true }));
            Assert.Equal(Constant.SdCard, Shell.GetSdcardPath(new PhoneInfo()));

            // Df with an empty option still gives the card's total size as the PC's df sees it.
            DfInfo df = Shell.Df("/mnt/sdcard", "");
            Assert.Equal(Phone.CardTotal(), df.Total);
            Assert.InRange(df.Free, 1, df.Total);
        }

        [Fact]
        public void InstalledAppIsFoundAndStartedOnce()
        {
            Phone.ResetWithBusybox();
            string apk = Path.Combine(Path.GetTempPath(), ClientApk.PackAge + ".apk");
            File.WriteAllText(apk, "apk");
            try
            {
                // IsInstallApk is given the apk file name, that is, the package name plus .apk.
                Assert.False(Shell.IsInstallApk(ClientApk.PackAge + ".apk"));
                Assert.True(Dos.InstallApk(apk));
                Assert.True(Shell.IsInstallApk(ClientApk.PackAge + ".apk"));

                ClientInterExtras backupSms = ClientApk.InterExtras[ClientInterExtras.BACKUP_SMS_KEY];
                Assert.True(Shell.AmStart(ClientApk.AmStartFullName, backupSms));
                Assert.False(Shell.AmStart(ClientApk.AmStartFullName, backupSms));
            }
            finally
            {
                File.Delete(apk);
            }
        }

        [Fact]
        public void ScreenshotComesBackToThePc()
        {
            Phone.ResetWithBusybox();
            // The screenshot script is pushed and made runnable, and TmpDir is created, before
            // Screens runs. The pulled picture must equal the framebuffer's bytes exactly.
            Push(Tools.ScreenScript(), Constant.ScreensTools);
            Shell.Chmod(Constant.ScreensTools);
            Shell.Mkdir(Constant.TmpDir);
            Shell.Screens();

            string png = Path.GetTempFileName();
            try
            {
                Assert.True(Dos.Pull(Constant.ScreensHotPath, png));
                Assert.Equal(File.ReadAllBytes(Phone.File("/dev/graphics/fb0")), File.ReadAllBytes(png));
            }
            finally
            {
                File.Delete(png);
            }
        }

        [Fact]
        public void FlashImageWritesThePartition()
        {
            Phone.ResetWithBusybox();
            string image = Path.GetTempFileName();
            try
            {
                File.WriteAllText(image, "recovery image");
                Push(Tools.FlashImagePath("", ""), Constant.Flash_imagepath);
                Shell.Chmod(Constant.Flash_imagepath);
                Push(image, Constant.Recovery_imagepath);

                Assert.False(Shell.FlashImage("recovery", Constant.DataLocalTmpDir + "none.img"));
                Assert.True(Shell.FlashImage("recovery", Constant.Recovery_imagepath));
                Assert.Equal("recovery image", File.ReadAllText(Phone.File("/dev/block/recovery")));
            }
            finally
            {
                File.Delete(image);
            }
        }
    }
}
