/*
 * Appends text to a log file named after the caller. Output stays buffered until Flush is called.
 */
using System.IO;

namespace PBB.Common
{
    public class DebugLog
    {
        StreamWriter writer;

        public DebugLog(string name)
        {
            // Opening in append mode keeps earlier contents of an existing log.
            writer = new StreamWriter(name + ".log", true);
        }
        public void WriteLog(string text, bool newLine)
        {
            if (newLine) writer.WriteLine(text);
            else writer.Write(text);
        }
        public void Flush()
        {
            writer.Flush();
        }
    }
}
