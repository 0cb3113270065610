/*
 * Checks the Tools and RegexTool helpers against fixed strings, real sh processes and temporary
 * files. It covers size strings becoming kilobytes, HTML scraped by regex, echoed shell output
 * being cleaned, delayed process output read in full, and file sizes and MD5 hashes. Disk tests
 * use a fresh temporary directory deleted in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using DORDETEC.Util;
using Xunit;

namespace DORDETEC.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void SizesOfDfOutputAreKilobytes()
        {
            // Suffixes scale by 1024 and round: 925.4M is 925.4 × 1024 = 947609.6, giving 947610;
            // 7.4G is 7.4 × 1024 × 1024 = 7759462.4, giving 7759462.
            Assert.Equal(2048, Tools.GetSizeByOutput("2048K"));
            Assert.Equal(947610, Tools.GetSizeByOutput("925.4M"));
            // Surrounding whitespace and a trailing B are accepted.
            Assert.Equal(947610, Tools.GetSizeByOutput(" 925.4MB\n"));
            Assert.Equal(7759462, Tools.GetSizeByOutput("7.4G"));
            Assert.Equal(512, Tools.GetSizeByOutput("512"));
            // Text without a number, and null, both give 0.
            Assert.Equal(0, Tools.GetSizeByOutput("n/a"));
            Assert.Equal(0, Tools.GetSizeByOutput(null));
        }

        [Fact]
        public void RegexHelpersFindTextInPages()
        {
            // Each of . ( ) \ / * gets a backslash in front.
            Assert.Equal(@"a\.b\(c\)\\\/\*", Tools.RegexToString(@"a.b(c)\/*"));

            // With two matches the last one is returned; an empty span gives an empty string.
            Assert.Equal("y", RegexTool.SniffwebCode("<b>x</b><b>y</b>", "<b>", "</b>"));
            Assert.Equal("2", RegexTool.SniffwebCode("[x](1) [y](2)", "](", ")", false));
            Assert.Equal("", RegexTool.SniffwebCode("<b></b>", "<b>", "</b>"));

            // Tag and attribute names match in any case, other attributes may come before href,
            // and the link group keeps the quotes.
            MatchCollection links = RegexTool.AllLinkLabels("<a href=\"/one\">One</a> <A class=x HREF=/two>Two</A>");
            Assert.Equal(2, links.Count);
            Assert.Equal("\"/one\"", links[0].Groups["link"].Value);
            Assert.Equal("Two", links[1].Groups["text"].Value);

            string page = "<meta name=\"keywords\" content=\"phone,root\"><meta name='description' content='flash tool'>";
            // Single and double quotes both work; an absent name gives a failed Match, not null.
            Assert.Equal("flash tool", RegexTool.GetMetamsg(page, "description").Groups["content"].Value);
            Assert.False(RegexTool.GetMetamsg(page, "author").Success);
        }

        [Fact]
        public void ShellOutputDropsPromptsMarkerAndEchoedCommand()
        {
            // The prompt-prefixed line, the echoed command, the # and $ lines, the blank line and
            // the final marker line are removed; the rest is joined by \r\n.
            string output = "LXSJ:ls /data\r\r\nls /data\r\r\napp\r\r\nlocal\r\r\n#\r\r\n$\r\r\n\r\r\nsjlexundoshash\r\r\n";
            Assert.Equal("app\r\nlocal", Tools.FormatSrOutput(output, "ls /data"));

            Assert.Equal("uid=0(root) gid=0(root)", Tools.FormatSrOutput("uid=0(root) gid=0(root)\n", "id"));
            // Output lines that only share text with the command are kept, as is "device" under
            // "devices".
            Assert.Equal("package:com.elvatec.lxsj", Tools.FormatSrOutput("package:com.elvatec.lxsj\n", "pm list packages com.elvatec.lxsj"));
            Assert.Equal("List of devices attached\r\nSERIAL\tdevice", Tools.FormatSrOutput("List of devices attached\nSERIAL\tdevice\n", "devices"));
            // Null output gives an empty string.
            Assert.Equal("", Tools.FormatSrOutput(null, "id"));
        }

        /// <summary>
        /// A reader that is held up once after its first piece, as a busy PC holds up the reading
        /// thread: the command writes its last piece and exits in the meantime.
        /// </summary>
        class HeldUpReader : StreamReader
        {
            /// <summary>
            /// Set after the first read so the delay happens only once.
            /// </summary>
            bool held;

            public HeldUpReader(Stream stream) : base(stream) { }

            public override int Read(char[] buffer, int index, int count)
            {
                int r = base.Read(buffer, index, count);
                if (!held)
                {
                    held = true;
                    // 600 ms outlasts the script's 0.3 s sleep, so "two" is written and the
                    // process has exited before the second read; ShellOutput must still collect
                    // it.
                    Thread.Sleep(600);
                }
                return r;
            }
        }

        /// <summary>
        /// The script is wrapped in double quotes, so it must not contain any itself.
        /// </summary>
        static Process Sh(string script)
        {
            return Process.Start(new ProcessStartInfo("sh", "-c \"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        }

        [Fact]
        public void ShellOutputReadsOutputThatArrivesInPieces()
        {
            Assert.Equal("one\r\ntwo", Tools.ShellOutput(Sh("echo one; sleep 0.3; echo two").StandardOutput));

            Process p = Sh("echo one; sleep 0.3; echo two");
            Assert.Equal("one\r\ntwo", Tools.ShellOutput(new HeldUpReader(p.StandardOutput.BaseStream), p, ""));
        }

        [Fact]
        public void FileSizesAndHashesOnThePc()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "a", "b"));
            try
            {
                string small = Path.Combine(dir, "small.txt");
                File.WriteAllText(small, "hello phone");
                File.WriteAllBytes(Path.Combine(dir, "a", "b", "big.bin"), new byte[4096]);

                // 11 bytes give 1, while the tree's 4107 bytes give 4.
                Assert.Equal(1, Tools.GetFileSize(small));
                Assert.Equal(4096 + 11, Tools.GetDirectoryLength(dir));
                Assert.Equal(4, Tools.GetFileSize(dir));
                Assert.Equal(0, Tools.GetFileSize(Path.Combine(dir, "none")));

                // a ROM image of 3 GB, beyond an int of bytes
                using (FileStream rom = File.Create(Path.Combine(dir, "a", "rom.img")))
                {
                    // Only a length is set, no data written; 3 GiB plus 4107 bytes is 3221229579,
                    // past int.MaxValue, and dividing by 1024 gives 3145728 + 4.
                    rom.SetLength(3L << 30);
                }
                Assert.Equal((3 << 20) + 4, Tools.GetFileSize(dir));

                // The content is ASCII, so the file's bytes match the string hashed by
                // Security.MD5.
                Assert.Equal(Security.MD5("hello phone"), Tools.GetMD5HashFromFile(small));
                Assert.Matches("^[0-9a-f]{32}$", Tools.GetMD5HashFromFile(small));

                // A missing file gives an empty string, not an exception.
                Assert.Equal("", Tools.GetMD5HashFromFile(Path.Combine(dir, "missing.bin")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RunExeStartsTheProgram()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string script = Path.Combine(dir, "setup.sh");
                string done = Path.Combine(dir, "done");
                File.WriteAllText(script, "#!/bin/sh\necho ok > \"" + done + "\"\n");
                // Without the execute bit the script could not be started directly.
                System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();

                Tools.RunExe(script);
                // The output file is polled for up to 100 × 50 ms = 5 s before the assertion.
                for (int i = 0; i < 100 && !File.Exists(done); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.True(File.Exists(done));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void JsonSampleParsesThroughLitJson()
        {
            // No assertion: the test passes as long as the call does not throw.
            Tools.GetDataByJson("");
        }
    }
}
