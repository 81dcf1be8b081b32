using System;
using System.IO;
using Xunit;

namespace Garribex.MilliK.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void FileVersionIsReadFromABuiltAssemblyAndIsNullWithoutOne()
        {
            string plain = Path.GetTempFileName();
            try
            {
                Assert.Equal(new Version(1, 0, 0, 0), NativeFile.GetFileVersion(typeof(SerialInterface).Assembly.Location));
                Assert.Null(NativeFile.GetFileVersion(plain));
                Assert.Null(NativeFile.GetFileVersion(plain + ".missing"));
            }
            finally
            {
                File.Delete(plain);
            }
        }
    }
}
