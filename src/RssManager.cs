/*
 * Holds the site groups and the list box that shows headlines, one line per item. Each site
 * element becomes a group, and each feed already flagged is fetched into the list. Saving writes
 * one site element per group, in list order. Removal deletes list lines by their group/feed
 * prefix, so that prefix is the only link between a line and its feed.
 */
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
                    foreach (RssPiece rss in group.rsses)
                    {
                        // Only feeds flagged in the settings are fetched at load, so unchecked
                        // ones need not exist yet.
                        if (rss.chkflg)
                            HandleRssAdded(group, rss);
                    }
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

        private static string Prefix(RssGroup group, RssPiece rss)
        {
            // The ": " ending keeps "A/one" from matching lines of a feed named "A/onex", e.g.
            // "A/one: o1".
            return group.name + "/" + rss.name + ": ";
        }

        public void HandleRssAdded(RssGroup group, RssPiece rss)
        {
            string prefix = Prefix(group, rss);
            try
            {
                var doc = new XmlDocument();
                doc.Load(rss.link);
                // The link is loaded as a path or URL, and only rss/channel/item titles under the
                // root are read.
                foreach (XmlNode item in doc.SelectNodes("rss/channel/item"))
                {
                    list.Items.Add(prefix + item["title"].InnerText);
                }
            }
            catch (Exception e)
            {
                // Any failure adds a single line with the message, and lines already added before
                // the failure stay.
                list.Items.Add(prefix + e.Message);
            }
        }

        public void HandleRssDeleted(RssPiece rss)
        {
            string prefix = Prefix(rss.group, rss);
            // Walking backwards keeps RemoveAt from shifting indexes that are still to be checked.
            // The cast assumes every list entry is a string.
            for (int i = list.Items.Count - 1; i >= 0; i--)
            {
                if (((string)list.Items[i]).StartsWith(prefix))
                    list.Items.RemoveAt(i);
            }
        }
    }
}
