/*
 * Runs fastboot.exe once per command through the shared fastboot console: Exec kills any previous
 * run, sets the new arguments, starts the process and returns the output read by
 * Tools.ShellOutput. A blank command returns empty without starting anything.
 */
using System;
using DORDETEC.Util;

namespace DORDETEC.Cmd
{
    public class FastbootModel : Cmdbase
    {


        public FastbootModel() : base(true) { }

        public void Close()
        {
            try
            {
                fastbootConsole.Kill();
                fastbootConsole.Close();
            }
            catch (Exception ex)
            {
            }
        }

        public string Exec(string command)
        {
            if (command.Trim() == "")
                return string.Empty;

            Close();
            fastbootConsole.StartInfo.Arguments = command;
            fastbootConsole.Start();
            fastbootConsole.StandardInput.AutoFlush = true;
            var ret = Tools.ShellOutput(fastbootConsole.StandardOutput, command);

            Log.Doscmd(command);
            return ret;
        }

        public string Reboot()
        {
            return Exec("reboot");
        }

        public bool Hasdrive
        {
            get { return IsFastboot; }
        }
        public bool IsFastboot
        {
            get
            {
                string output = Exec("devices").Trim();
                // Fastboot lists each device as a serial, a tab and the mode, so a tab in the
                // trimmed output means at least one device is listed.
                return output != "" && output.Contains("\t");
            }
        }

    }
}
