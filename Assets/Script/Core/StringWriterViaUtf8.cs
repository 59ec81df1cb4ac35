/*
 * Buffers text in memory like StringWriter but reports UTF-8 instead of UTF-16 as its Encoding.
 */
using System.IO;
using System.Text;

namespace Assets.Script.Core
{
    public class StringWriterViaUtf8 : StringWriter
    {
        public override Encoding Encoding
        {
            get
            {
                return Encoding.UTF8;
            }
        }
    }
}
