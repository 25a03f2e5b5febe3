/*
 * Holds a named group of feed entries that share a URL template, and round-trips them through XML
 * as title, link, rsshead and item elements. Every entry, whether loaded or typed into the menu,
 * gets the manager's add and delete handlers. The group's submenu ends in a text box, and pressing
 * Enter there turns the typed name into a new entry placed just above the box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace infoBot
{
    class RssGroup : IConfigurable
    {
        public string name;
        /// <summary>
        /// URL template: a '*' marks where an entry name goes, otherwise the name is appended (see
        /// ProcessURL).
        /// </summary>
        public string head;
        public string link;

        public List<RssPiece> rsses = new List<RssPiece>();
        private RssManager mgr;
        /// <summary>
        /// Set by GenerateMenuItem and used by OnFinishEntering to insert new entries, so it is
        /// null until a menu has been generated.
        /// </summary>
        private ToolStripMenuItem menu;

        public RssGroup(RssManager mgr)
        {
            this.mgr = mgr;
        }

        public RssGroup(RssManager mgr, string siteName, string rssHead, string siteLink)
        {
            this.mgr = mgr;
            name = siteName;
            head = rssHead;
            link = siteLink;
        }

        public void CreateFromXML(XmlNode node)
        {
            string key;
            // Children match by name in any order. Unknown ones are skipped, and repeated ones
            // keep the last value.
            foreach(XmlNode child in node.ChildNodes)
            {
                key = child.Name;
                if (key == "item")
                {
                    RssPiece rss = new RssPiece(this);
                    rss.CreateFromXML(child);
                    rss.SetHandlers(mgr.HandleRssDeleted, mgr.HandleRssAdded);
                    rsses.Add(rss);
                }
                else if (key == "title")
                    name = child.InnerText;
                else if (key == "rsshead")
                    head = child.InnerText;
                else if (key == "link")
                    link = child.InnerText;
            }
        }

        public void SaveToXML(XmlDocument doc, XmlNode node)
        {
            XmlNode tmp = doc.CreateElement("title");
            tmp.InnerText = name;
            node.AppendChild(tmp);
            tmp = doc.CreateElement("link");
            tmp.InnerText = link;
            node.AppendChild(tmp);
            tmp = doc.CreateElement("rsshead");
            tmp.InnerText = head;
            node.AppendChild(tmp);

            // Entries follow the group fields, each in its own item element, which CreateFromXML
            // reads back.
            foreach (RssPiece rss in rsses)
            {
                tmp = doc.CreateElement("item");
                rss.SaveToXML(doc, tmp);
                node.AppendChild(tmp);
            }
        }

        public ToolStripMenuItem GenerateMenuItem()
        {
            menu = new ToolStripMenuItem(name);
            foreach(var rss in rsses)
            {
                menu.DropDownItems.Add(rss.GenerateMenuItem());
            }

            var newItemText = new ToolStripTextBox();
            newItemText.Text = "New...";
            newItemText.Click += OnClickNew;
            newItemText.KeyDown += OnFinishEntering;
            newItemText.LostFocus += OnLeaveEnter;
            // The text box is added last so that new entries can be inserted at Count - 1, just
            // above it.
            menu.DropDownItems.Add(newItemText);

            return menu;
        }

        public void OnLeaveEnter(object o, EventArgs e)
        {
            ((ToolStripTextBox)o).Text=" New...";
        }

        public void OnClickNew(object o, EventArgs e)
        {
            ((ToolStripTextBox)o).Text = "";
        }

        private string ProcessURL(string name)
        {
            // Only the first '*' is replaced: head 'a*b*c' with name 'x' gives 'a' + 'x' + 'b*c' =
            // 'axb*c', while a head with no '*' such as 'p/' gives 'p/x'.
            int pos = head.IndexOf("*");
            if(pos < 0)
            {
                return head + name;
            }
            else
            {
                string pre = head.Substring(0, pos),
                                post = head.Substring(pos + 1, head.Length - pos - 1);

                return pre + name + post;
            }
        }

        public void OnFinishEntering(object o, EventArgs e)
        {
            // Only Enter creates an entry; other keys just edit the text.
            if(((KeyEventArgs)e).KeyCode == Keys.Return)
            {
                ToolStripTextBox tsb = (ToolStripTextBox)o;
                string name = tsb.Text.Trim();

                var rss = new RssPiece(name, ProcessURL(name), this);
                rss.SetHandlers(mgr.HandleRssDeleted, mgr.HandleRssAdded);
                rsses.Add(rss);
                menu.DropDownItems.Insert(menu.DropDownItems.Count - 1, rss.GenerateMenuItem());
                tsb.Text = "";
            }
        }
    }
}
