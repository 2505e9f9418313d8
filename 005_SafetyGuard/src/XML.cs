using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace SafetyGuard
{
    /// <summary>
    /// An XML file whose root is &lt;catalog&gt;; Open creates it when missing, and every change
    /// is saved at once.
    /// </summary>
    public class XML
    {
        private XmlDocument _document = new XmlDocument();
        private string _file;

        public void Open(string file)
        {
            _file = file;

            if (File.Exists(file))
            {
                // Read through a stream: a file name is taken as a URI, which turns '\' into '/'.
                using (FileStream stream = File.OpenRead(file))
                    _document.Load(stream);
                return;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(file));
            _document.LoadXml("<catalog></catalog>");
            _document.Save(file);
        }

        /// <summary>
        /// Reads each selected node's Date, Sensitive, LimitMode and LimitValue children, in the
        /// forms the schedule page writes them.
        /// </summary>
        public void GetComponent(string xpath, out Collection<RecordSchedule> components)
        {
            components = new Collection<RecordSchedule>();

            foreach (XmlNode node in _document.SelectNodes(xpath))
            {
                RecordSchedule schedule = new RecordSchedule();
                schedule.Date = Convert.ToDateTime(node["Date"].InnerText);
                schedule.Sensitive = Convert.ToInt32(node["Sensitive"].InnerText);
                schedule.LimitMode = (LimitMode)Enum.Parse(typeof(LimitMode), node["LimitMode"].InnerText);
                schedule.LimitValue = Convert.ToInt32(node["LimitValue"].InnerText);
                components.Add(schedule);
            }
        }

        public void Insert(string component)
        {
            XmlDocumentFragment fragment = _document.CreateDocumentFragment();
            fragment.InnerXml = component;
            _document.DocumentElement.AppendChild(fragment);
            _document.Save(_file);
        }

        /// <summary>
        /// Returns false when nothing matched.
        /// </summary>
        public bool Remove(string xpath)
        {
            XmlNodeList nodes = _document.SelectNodes(xpath);
            int count = nodes.Count;

            for (int i = 0; i < count; i++)
                nodes[i].ParentNode.RemoveChild(nodes[i]);

            _document.Save(_file);
            return count > 0;
        }
    }
}
