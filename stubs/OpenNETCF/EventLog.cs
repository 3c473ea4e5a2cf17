// Stand-in for OpenNETCF.Diagnostics.EventLog, the event log of the OpenNETCF libraries, with only
// the members this program calls: it keeps one XML log file and adds one entry per WriteEntry.
using System;
using System.IO;
using System.Xml;

namespace OpenNETCF.Diagnostics
{
    /// <summary>
    /// How the log is written; this stand-in writes XML.
    /// </summary>
    public enum EventLogWriterType
    {
        XML
    }

    /// <summary>
    /// An event log kept as an XML file: a Log element holding one Entry element per write.
    /// </summary>
    public class EventLog
    {
        private readonly string _log;
        private readonly string _source;
        private readonly string _fileName;
        private XmlDocument _document;

        public EventLog(string log, string source, string path, string fileName, EventLogWriterType type)
        {
            _log = log;
            _source = source;
            _fileName = Path.Combine(path, fileName);
            _document = new XmlDocument();
            if (File.Exists(_fileName))
                _document.Load(_fileName);
            else
            {
                XmlElement root = _document.CreateElement("Log");
                root.SetAttribute("Name", _log);
                root.SetAttribute("Source", _source);
                _document.AppendChild(root);
                _document.Save(_fileName);
            }
        }

        public void WriteEntry(string message)
        {
            if (_document == null)
                throw new InvalidOperationException("The event log is closed");
            XmlElement entry = _document.CreateElement("Entry");
            entry.SetAttribute("Source", _source);
            entry.SetAttribute("Type", "Information");
            entry.SetAttribute("Time", DateTime.Now.ToString("o"));
            entry.InnerText = message;
            _document.DocumentElement.AppendChild(entry);
            _document.Save(_fileName);
        }

        public void Close()
        {
            _document = null;
        }
    }
}
