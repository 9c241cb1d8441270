/*
 * Holds one log4net event as mapped by XmlSerializer: the XML attributes and elements fill the
 * string properties, and Log4NetFileSerializer fills RowNumber and TimeDiff after reading.
 */
using System;
using System.Xml.Serialization;

namespace Meldemex.Core.Common.Logging.Log4Net
{
    [XmlRoot("LogEvent")]
    public class LogEvent
    {
        [XmlAttribute("culture")]
        public string Culture { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }

        [XmlElement("exception")]
        public string Exception { get; set; }
        public string FilePath { get; set; }

        [XmlAttribute("level")]
        public string Level { get; set; }

        [XmlAttribute("logger")]
        public string Logger { get; set; }
        public int RowNumber { get; set; }

        [XmlAttribute("thread")]
        public string Thread { get; set; }
        public double? TimeDiff { get; set; }
        /// <summary>
        /// Parsed from TimestampInternal on every read and converted to local time. A null or
        /// unparseable value throws here, and ToString throws with it. Because it has no setter,
        /// XmlSerializer does not write it.
        /// </summary>
        public DateTime Timestamp
        {
            get { return DateTime.Parse(TimestampInternal).ToLocalTime(); }
        }

        [XmlAttribute("timestamp")]
        public string TimestampInternal { get; set; }

        [XmlAttribute("user")]
        public string User { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        public override string ToString()
        {
            return $"{RowNumber} {Logger} {Timestamp} {Message}";
        }
    }
}
