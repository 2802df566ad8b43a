using System.IO;
using System.Text;
using RC.Crypt;
using Xunit;

namespace Tests.Crypt
{
    /// <summary>
    /// The config download is XOR-"CryptStream" encrypted; CoreDataConfigLoader reads it back with
    /// CryptUtils.DecryptString.
    /// </summary>
    public class CryptUtilsTests
    {
        /// <summary>
        /// The tests only need this key to be the same on both sides of the round trip.
        /// </summary>
        private const ulong Key = 0xDEADBEEF;

        private static byte[] Encrypt(string text, ulong key)
        {
            MemoryStream target = new MemoryStream();
            CryptStream stream = new CryptStream(target, CryptMode.Crypt, key);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            // The bytes are taken from the target right after Write, with the CryptStream neither
            // flushed nor closed.
            return target.ToArray();
        }

        [Fact]
        public void ConfigBytesDecryptBackToTheJson()
        {
            // The Cyrillic name makes the text multi-byte UTF-8, so the round trip covers more
            // than ASCII.
            string json = "{\"version\":7,\"name\":\"ровер\"}";
            byte[] crypted = Encrypt(json, Key);

            // This guards against a round trip that passes only because nothing was changed.
            Assert.NotEqual(Encoding.UTF8.GetBytes(json), crypted);
            Assert.Equal(json, CryptUtils.DecryptString(crypted, Key));
        }

        [Fact]
        public void StringCipherIsItsOwnInverseOnTheLow16Bits()
        {
            // Only 0x0001 reaches the characters here: 'R' (0x52) XOR 1 is 'S' (0x53), and XOR-ing
            // again gives 'R' back.
            string crypted = CryptUtils.CryptDecriptString("Rover", 0x10001);

            Assert.Equal("Snwds", crypted);
            Assert.Equal("Rover", CryptUtils.CryptDecriptString(crypted, 0x10001));
        }
    }
}
