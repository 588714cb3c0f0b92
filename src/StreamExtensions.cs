using System.ComponentModel;
using System.IO;

namespace Blog
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class StreamExtensions
    {
        /// <summary>
        /// Length is read up front, so the stream must report its length; the whole content goes
        /// into one array.
        /// </summary>
        public static byte[] ReadAllBytes(this Stream stream)
        {
            // code simplified cause we only need this for blazor webassembly

            long size = stream.Length;

            // Arrays are indexed by int, so a longer stream cannot fit in one.
            if (size > int.MaxValue)
                throw new IOException("Too long stream");

            int offset = 0;
            int count = (int)size;
            byte[] result = new byte[count];

            while (count > 0)
            {
                // Read may return fewer bytes than asked, hence the loop.
                int readed = stream.Read(result, offset, count);

                if (readed == 0)
                    // not really necessary due to size-check, but we don't want to get stuck in an endless loop
                    throw new EndOfStreamException("Unexpected EOF");

                offset += readed;
                count -= readed;
            }
            return result;
        }
    }
}
