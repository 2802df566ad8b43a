/*
 * Reversibly scrambles bytes and strings with a numeric key. When CryptStream writes, it shifts
 * each byte by 200 plus the byte's offset in the wrapped stream, then XORs it with one of four key
 * bytes. When it reads, it undoes both steps, so data must be read back from the same offsets it
 * was written at. DecryptString runs a byte array through a decrypting CryptStream and reads the
 * result as text. CryptDecriptString XORs each character of a string directly, so a second call
 * with the same key restores the first input.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace RC.Crypt
{
    public class CryptUtils
    {
        public CryptUtils()
        {
        }

        /// <summary>
        /// Reads all of source through a decrypting CryptStream over a MemoryStream. StreamReader
        /// chooses the text encoding, which is UTF-8 unless a byte order mark says otherwise.
        /// </summary>
        public static string DecryptString(byte[] source, ulong xorKey)
        {
            Stream stream = new MemoryStream(source);
            CryptStream cryptStream = new CryptStream(stream, CryptMode.Decrypt, xorKey);
            StreamReader reader = new StreamReader(cryptStream);
            string result = reader.ReadToEnd();
            return result;
        }

        public static string CryptDecriptString(string source, ulong xorKey)
        {
            string result = source;
            char[] letters = result.ToCharArray();
            
            // Each char is XORed with the key and cast back to char, which keeps only the low 16
            // bits of the result.
            for(int i = 0; i < letters.Length; i++)
            {
                letters[i] = (char)(letters[i] ^ xorKey);
            }
            
            string finalResult = string.Empty;
            // Insert at index i appends here, because i always equals the length built so far.
            for(int i = 0; i < letters.Length; i++)
            {
                finalResult = finalResult.Insert(i, char.ToString(letters[i]));
            }
            
            return finalResult;
        }
    }

    public class CryptStream : Stream
    {
        private Stream _baseStream;
        private CryptMode _mode;
        private long _baseStreamLength;
        private byte[] _xorKey = new byte[4];
        
        public CryptStream(Stream stream, CryptMode mode, ulong xorKey)
        {
            _baseStream = stream;
            _mode = mode;
            
            // Only the low four bytes of the 64-bit key are kept, least significant first.
            _xorKey[0] = (byte)(xorKey & 0xFF);
            _xorKey[1] = (byte)((xorKey & 0xFF00) >> 8);
            _xorKey[2] = (byte)((xorKey & 0xFF0000) >> 16);
            _xorKey[3] = (byte)((xorKey & 0xFF000000) >> 24);
            
            // Length is captured once, and _Decrypt clamps reads against this stored value rather
            // than the live length.
            _baseStreamLength = _baseStream.Length;
        }
        
        public override bool CanRead
        {
            get { return _mode == CryptMode.Decrypt && _baseStream.CanRead; }
        }
        
        public override bool CanSeek
        {
            get { return _baseStream.CanSeek; }
        }
        
        public override bool CanWrite
        {
            get { return _mode == CryptMode.Crypt && _baseStream.CanWrite; }
        }
        
        public override long Length
        {
            get { return _baseStream.Length; }
        }
        
        public override long Position
        {
            get { return _baseStream.Position; }
            set { _baseStream.Position = value; }
        }
        
        public override void Flush()
        {
            _baseStream.Flush();
        }
        
        public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            return _baseStream.Seek(offset, origin);
        }
        
        public override void SetLength(long value)
        {
            _baseStream.SetLength(value);
        }
        
        public override int Read(byte[] buffer, int offset, int count)
        {
            int returnCount = _Decrypt(buffer, offset, count); 
            return returnCount;
        }
        
        public override void Write(byte[] buffer, int offset, int count)
        {
            _Crypt(buffer, offset, count);
        }
        
        private int _Crypt(byte[] buffer, int offset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Position is read before each WriteByte, so pos is this byte's own offset in the
                // wrapped stream and advances by one per byte.
                long pos = Position;
                byte oneByte = buffer[offset + i];
                
                // сначала сдвигаем байт, затем xor'им
                byte xoredByte = (byte)(oneByte + 200 + pos);
                
                // Example: byte 10 at offset 3 becomes (10 + 200 + 3) mod 256 = 213, and 213 is
                // then XORed with key byte 3.
                xoredByte = _XorByte(xoredByte, pos);
                
                _baseStream.WriteByte(xoredByte);
            }
            
            return count;
        }
        
        private int _Decrypt(byte[] buffer, int offset, int count)
        {
            // если нужно прочитать - больше чем есть в стриме, уменьшим count
            if (_baseStreamLength - Position < count)
            {
                count = (int)(_baseStreamLength - Position);
            }
            
            for (int i = 0; i < count; i++)
            {
                long pos = Position;
                
                int readedByte = _baseStream.ReadByte();
                // -1 means the wrapped stream ended before the stored length; the count of bytes
                // decrypted so far is returned.
                if (readedByte == -1)
                {
                    // через ReadByte обнаружили конец потока?!! 
                    return i;
                }
                
                byte oneByte = (byte)readedByte;
                
                // сначала расшифруем
                
                byte xoredByte = _XorByte(oneByte, pos);
                
                // This runs in the reverse order of _Crypt, XOR first and then the subtraction,
                // wrapping mod 256. In the example above, the XOR gives back 213, and 213 - 200 -
                // 3 = 10.
                xoredByte = (byte)(xoredByte - 200 - pos);
                
                buffer[offset + i] = xoredByte;
            }
            
            return count;
        }
        
        /// <summary>
        /// The key byte cycles with the absolute position: offsets 0, 4 and 8 use key byte 0,
        /// offsets 1, 5 and 9 use key byte 1, and so on.
        /// </summary>
        private byte _XorByte(byte sourceByte, long position)
        {
            // с каждым byte3_xorKey xor'ится несколько значений позиций
            byte xorKey = _xorKey[position % 4];
            
            byte letter = (byte)(sourceByte ^ xorKey);
            return letter;
        }
    }
}
