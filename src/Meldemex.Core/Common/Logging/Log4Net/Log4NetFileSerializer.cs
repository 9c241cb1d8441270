/*
 * Reads a log file into a list of LogEvent objects and writes such lists back out through
 * SimpleXmlSerializer. On reading, the text is first shaped into one XML document and the events
 * are then numbered by position. UpdateTimeDiffColumn only reads Timestamp, so it works on any
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Meldemex.Core.Common.XmlSerialization;

namespace Meldemex.Core.Common.Logging.Log4Net
{
    public class Log4NetFileSerializer
    {
        public IList<LogEvent> GetLogEventsFromFile(string filePath)
        {
            var simpleXmlSerializer = new SimpleXmlSerializer<LogEvent>();
            var fileContents = IOHelper.WriteSafeReadAllLines(filePath).Join(Environment.NewLine);

            // The log files are often singular, but not always XML. For performance we don't load the file,
            // but instead just do a string compare, and check the last little bit.
            if (!fileContents.StartsWith("<?xml") || (!fileContents.EndsWith("</Log4NetEventsDataSet>") && !fileContents.EndsWith("</Log4NetEventsDataSet>" + Environment.NewLine) && !fileContents.EndsWith("</LogEvents>") && !fileContents.EndsWith("</LogEvents>" + Environment.NewLine)))
            {
                // Text that is not already a complete document, such as a bare run of event
                // elements, is wrapped in a declaration and a LogEvents root. After wrapping it
                // ends with </LogEvents>, so it takes the string path below.
                fileContents = "<?xml version=\"1.0\" standalone=\"yes\"?><LogEvents>" + fileContents + "</LogEvents>";
            }

            IList<LogEvent> logEvents = null;
            // Only the dataset form is parsed here, with namespaces removed first; DeserializeList
            // renames whatever root it finds to ArrayOfLogEvent.
            if (fileContents.EndsWith("</Log4NetEventsDataSet>") || fileContents.EndsWith("</Log4NetEventsDataSet>" + Environment.NewLine))
            {
                var document = XDocument.Parse(fileContents);
                XmlHelper.RemoveNamespaceFromXDocument(document);
                logEvents = simpleXmlSerializer.DeserializeList(document);
            }

            if (logEvents == null)
            {
                logEvents = simpleXmlSerializer.DeserializeListFromString(fileContents);
            }

            for (int i = 0; i < logEvents.Count; i++)
            {
                // RowNumber is the zero-based position in file order; for example, the third event
                // gets 2.
                logEvents[i].RowNumber = i;
            }

            return logEvents;
        }

        public void SerializeListToFile(IList<LogEvent> logEvents, string filePath, string rootNodeName = null)
        {
            var simpleXmlSerializer = new SimpleXmlSerializer<LogEvent>();
            simpleXmlSerializer.SerializeListToFile(logEvents, filePath, rootNodeName);
        }

        public void UpdateTimeDiffColumn(IList<LogEvent> logEvents, int startRow)
        {
            // An index outside 0..Count-1 does nothing, and an empty list already fails the range
            // checks.
            if (startRow >= 0 && startRow < logEvents.Count && logEvents.Count > 0)
            {
                this.UpdateTimeDiffColumn(logEvents, logEvents[startRow]);
            }
        }

        public void UpdateTimeDiffColumn(IList<LogEvent> logEvents, LogEvent startRow)
        {
            if (startRow == null)
            {
                return;
            }

            foreach (var logEvent in logEvents)
            {
                // Milliseconds relative to the start event, negative for earlier events: a start
                // of 10:00:00.000 and an event at 10:00:01.500 give 1500.
                logEvent.TimeDiff = logEvent.Timestamp.Subtract(startRow.Timestamp).TotalMilliseconds;
            }
        }
    }
}
