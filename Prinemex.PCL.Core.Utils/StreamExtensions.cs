using System.IO;
using System.Text;

namespace Prinemex.PCL.Core.Utils
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads all the content from a stream and returns it as a string.
        /// </summary>
        /// <returns>Content of the entire stream</returns>
        /// <param name="theStream">The stream to read.</param>
        /// <param name="encoding">The encoding to use, UTF-8 by default.</param>
        public static string Stringify(this System.IO.Stream theStream, Encoding encoding = null)
        {
            encoding = encoding ?? Encoding.UTF8;
            // Disposing the reader also disposes the stream, so the caller cannot use it
            // afterwards.
            using (var contentReader = new System.IO.StreamReader(theStream, encoding))
            {
                return contentReader.ReadToEnd();
            }
        }

        /// <summary>
        /// The position argument is never read; seekable streams are always read from the start.
        /// </summary>
        public static byte[] ReadFully (this Stream stream, int position = 0)
        {
            byte[] buffer = new byte[32768];
            int read;

            if (!stream.CanRead) {
                throw new System.ArgumentException("This is not a readable stream.");
            }

            // Rewinding means a seekable stream always yields its whole content, whatever its
            // current position; a non-seekable one yields only what remains.
            if (stream.CanSeek) {
                stream.Position = 0;
            }

            using (var ms = new MemoryStream()) {
                // Read may return fewer bytes than asked for, so the loop runs until it returns 0.
                while ((read = stream.Read (buffer, 0, buffer.Length)) > 0) {
                    ms.Write (buffer, 0, read);
                }
                return ms.ToArray ();
            }
        }
    }
}
