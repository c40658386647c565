/*
 * Collects log events in memory and writes them as one timestamped block to a fixed-name text file
 * in a given folder, newest block first. Each write reads the existing file, drops its oldest
 * block once the block count reaches maxLogFileLines, and places the remainder after the new
 * block. Any failure while writing is silently ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CS_GARVEFEN_Export_GALSANEX
{
    // define a log file
    public class LogFile
    {
        public string path
        {
            get;
            protected set;
        }

        /// <summary>
        /// Buffered events in insertion order; WriteLogFile writes them all and leaves the list as
        /// it is.
        /// </summary>
        public List<LogEvent> logEvents
        {
            get;
            protected set;
        }

        public const string infoString = "albl_INFO";
        public const string errorString = "albl_ERROR";
        public const string warningString = "albl_WARNING";

        private const string logFileName = "GARVEFEN_Export_GALSANEX_log.txt";
        /// <summary>
        /// Counts separator-delimited blocks, one per write, not text lines.
        /// </summary>
        private const int maxLogFileLines = 30;
        /// <summary>
        /// Written after each block; CutOldData splits the old file on it.
        /// </summary>
        private const string lineEnd = @"---------------------------------------------------------------------------------------";

        private StreamWriter sw;
        private pelnovel.CSLocalization localization;
        

        public LogFile(string path, pelnovel.CSLocalization localization)
        {
            this.path = Path.Combine(path, logFileName);
            logEvents = new List<LogEvent>();
            this.localization = localization;
        }

        // add new event to the logfile buffer
        public void AddEvent(Constants.eventTypes type, string message)
        {
            // A type outside the three handled cases keeps an empty label.
            string typeString = String.Empty;

            switch (type)
            {
                case Constants.eventTypes.ERROR:
                    typeString = localization.GetText(errorString);
                    break;

                case Constants.eventTypes.INFO:
                    typeString = localization.GetText(infoString);
                    break;

                case Constants.eventTypes.WARNING:
                    typeString = localization.GetText(warningString);
                    break;
            }

            logEvents.Add(new LogEvent(type, typeString, message));
        }

        // write buffer from memory to file
        public void WriteLogFile()
        {
            FileInfo fileInfo = new FileInfo(path);
            string oldData = "";

            // Old content must be read here, before the StreamWriter below overwrites the file, or
            // it would be lost.
            if (fileInfo.Exists)
            {
                oldData = GetCutOldData();
            }
            else
            {
                // The folder is created only when the log file is missing, so the writer can open
                // the path.
                var directoryName = Path.GetDirectoryName(path);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }

            try
            {
                sw = new StreamWriter(path);

                if (sw.BaseStream.CanWrite)
                {
                    sw.WriteLine(DateTime.Now.ToString(CultureInfo.InvariantCulture));

                    foreach (LogEvent logEvent in logEvents)
                    {
                        sw.WriteLine(logEvent.typeString + ", " + logEvent.message);
                    }

                    sw.WriteLine(lineEnd);
                    // Older blocks go after the new one, keeping the newest run at the top.
                    sw.Write(oldData);
                    sw.Flush();
                }
            }
            catch
            {
                // log files do not work -> ignore
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }
        }

        private string GetCutOldData()
        {
            string data = string.Empty;
            if (File.Exists(path))
            {
                data = CutOldData(File.ReadAllText(path));
            }
            return data;
        }

        private string CutOldData(string str)
        {
            // Empty pieces are dropped, so the trailing separator left by each write does not
            // count as a block.
            var oldData = str.Split(new string[] { lineEnd }, StringSplitOptions.RemoveEmptyEntries);
            // With 30 or more blocks only the last, oldest one is blanked, so at most one block is
            // removed per write; for 30 blocks, 29 remain.
            if (oldData.Length >= maxLogFileLines)
            {
                oldData[oldData.Length - 1] = string.Empty;
            }
            // Rejoining with the separator restores the block boundaries for the next split.
            return string.Join(lineEnd, oldData);
        }
    }

    // define one log event
    public class LogEvent
    {
        public Constants.eventTypes type
        {
            get;
            protected set;
        }

        public string typeString
        {
            get;
            protected set;
        }

        public string message
        {
            get;
            protected set;
        }

        /// <summary>
        /// Holds one buffered entry with its already localized type label, fixed at construction.
        /// </summary>
        public LogEvent(Constants.eventTypes type, string typeString, string message)
        {
            this.type = type;
            this.typeString = typeString;
            this.message = message;
        }
    }
}
