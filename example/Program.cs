/*
 * Runs the command models against a connected phone. DosModel reads the state, battery, model and
 * card space, then pushes a temporary PC file to the card, and ShellModel reads that file back.
 * Finally DosModel reboots the phone to the bootloader and FastbootModel brings it back.
 */
using System;
using System.IO;
using DORDETEC.Cmd;
using DORDETEC.Info;
using DORDETEC.Util;

namespace DORDETEC.Example
{
    /// <summary>
    /// 示例: 通过Instance操作手机
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            DosModel dos = Instance.CreateDosModel();
            ShellModel shell = Instance.CreateShellModel();
            FastbootModel fastboot = Instance.CreateFastbootModel();

            Console.WriteLine("state:   " + dos.GetDeviceState());
            Console.WriteLine("battery: " + dos.Battery() + "%");
            Console.WriteLine("model:   " + dos.Getprop("ro.product.model", ""));
            DfInfo df = dos.Df("/mnt/sdcard", "d");
            // Df can give null, as it does for a path with no partition, so a dash is printed
            // instead.
            Console.WriteLine("free on /mnt/sdcard: " + (df == null ? "-" : df.Free + " KB"));

            string file = Path.GetTempFileName();
            File.WriteAllText(file, "hello from the PC");
            string message;
            bool pushed = dos.Push(file, Constant.SdCard + "hello.txt", out message);
            // The temporary file is deleted right after the push, whether or not the push
            // succeeded.
            File.Delete(file);
            Console.WriteLine("push:    " + (pushed ? "ok" : message));
            Console.WriteLine("cat:     " + shell.Cat(Constant.SdCard + "hello.txt"));
            shell.Close();

            dos.RebootBootloader();
            Console.WriteLine("bootloader, fastboot sees the phone: " + fastboot.IsFastboot);
            fastboot.Reboot();
            Console.WriteLine("state:   " + dos.GetDeviceState());
        }
    }
}
