using System;
using Garvefen.FM.Common;
using Xunit;

namespace GarvefenFM.Tests
{
    public class RemouteSysInformationTests
    {
        [Fact]
        public void SnapshotGoesThroughWmi()
        {
            // Mono has no WMI: the first WMI class the snapshot opens fails before the class's
            // own try, so Mono's error escapes the constructor.
            NotImplementedException error = Assert.Throws<NotImplementedException>(() => new RemouteSysInformation());
            Assert.Contains("System.Management.ManagementClass..ctor", error.StackTrace);
            Assert.Contains("RemouteSysInformation.GetSystemOSInformation", error.StackTrace);
        }
    }
}
