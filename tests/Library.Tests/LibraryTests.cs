using System.Runtime.InteropServices;
using SHA1;
using WTS;
using Xunit;

namespace Library.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void HashFxGivesTheKnownMd5AndSha1Digests()
        {
            HashFx hash = new HashFx();
            // These are the standard MD5 and SHA-1 digests of "abc". The default algorithm is MD5,
            // and 1 selects SHA-1.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", hash.encryptString("abc"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", hash.encryptString("abc", 1));
        }

        [Fact]
        public void HashFxOnlyHexEncodesRawBytesAndKnowsTwoAlgorithms()
        {
            HashFx hash = new HashFx();
            // A byte array is hex-encoded without hashing and left-padded with zeros to 32 digits:
            // 0x0a gives 30 zeros and then "0a".
            Assert.Equal(new string('0', 30) + "0a", hash.encryptString(new byte[] { 0x0a }));
            // Any algorithm number other than the two known ones returns null.
            Assert.Null(hash.HashByte(new byte[] { 1 }, 2));
        }

        [DllImport("libc")]
        static extern int getsid(int pid);

        [Fact]
        public void GetActiveSessionIdReturnsThisSession()
        {
            // getsid(0) gives the session of the calling process.
            Assert.Equal((uint)getsid(0), TerminalService.GetActiveSessionId());
        }
    }
}
