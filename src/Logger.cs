using System;
using System.Text;

namespace Utilities
{
    public enum LoggingLevel
    {
        Verbose = 1
    }

    /// <summary>
    /// Writes log lines to the console. A line is written only when its level is at most
    /// m_nLogLevel, so level 0 is always written.
    /// </summary>
    public static class Logger
    {
        public static int m_nLogLevel = 0;

        public static void WriteLogLine(string strLine, LoggingLevel level, bool bTimeStamp)
        {
            WriteLogLine(strLine, (int)level, bTimeStamp);
        }

        public static void WriteLogLine(string strLine, int nLevel, bool bTimeStamp)
        {
            if (nLevel > m_nLogLevel)
                return;
            if (bTimeStamp)
                strLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, strLine);
            Console.WriteLine(strLine);
        }

        /// <summary>
        /// Writes the bytes in hex, nBytesPerLine a line, each line led by its offset.
        /// </summary>
        public static void HexDumpLog(byte[] data, int nLevel, int nBytesPerLine)
        {
            for (int nOffset = 0; nOffset < data.Length; nOffset += nBytesPerLine)
            {
                StringBuilder sbLine = new StringBuilder(string.Format("{0:X8}:", nOffset));
                for (int i = nOffset; i < Math.Min(nOffset + nBytesPerLine, data.Length); i++)
                    sbLine.AppendFormat(" {0:X2}", data[i]);
                WriteLogLine(sbLine.ToString(), nLevel, false);
            }
        }
    }
}
