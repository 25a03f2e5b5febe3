using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace infoBot
{
    class RssManager : IConfigurable
    {
        public List<RssGroup> groups = new List<RssGroup>();
        public ListBox list;

        public RssManager(ListBox list)
        {
            this.list = list;
        }

        public void CreateFromXML(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "site")
                {
                    RssGroup group = new RssGroup(this);
                    group.CreateFromXML(child);
                    groups.Add(group);
                }
            }
        }

        public void SaveToXML(XmlDocument doc, XmlNode node)
        {
            foreach (RssGroup group in groups)
            {
                XmlNode tmp = doc.CreateElement("site");
                group.SaveToXML(doc, tmp);
                node.AppendChild(tmp);
            }
        }

        public ToolStripMenuItem GenerateMenuItem()
        {
            var menu = new ToolStripMenuItem("RSS");
            foreach (var group in groups)
            {
                menu.DropDownItems.Add(group.GenerateMenuItem());
            }
            return menu;
        }

        public void HandleRssAdded(RssGroup group, RssPiece rss)
        {
        }

        public void HandleRssDeleted(RssPiece rss)
        {
        }
    }
}
