/*
 * Checks that the machine code is the MD5 of the CPU, MAC, disk and board IDs joined in that
 * order, in lowercase hex, and the same on every read.
 */
using DORDETEC.Util;
using Xunit;

namespace DORDETEC.Tests
{
    public class SystemInfoTests
    {
        [Fact]
        public void MachineCodeHashesTheHardwareIds()
        {
            string code = SystemInfo.GuidByPc;
            Assert.Equal(Security.MD5(SystemInfo.CPUID + SystemInfo.MACAddress + SystemInfo.HardDiskID + SystemInfo.BoardModel), code);
            Assert.Matches("^[0-9a-f]{32}$", code);
            Assert.Equal(code, SystemInfo.GuidByPc);
        }
    }
}
