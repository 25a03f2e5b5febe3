/*
 * Represents one feed entry whose name, link and checked flag persist as name, checked ('1' or
 * '0') and link elements. Clicking its menu item flips the flag and calls the add handler when it
 * becomes checked, or the delete handler when it becomes unchecked. Leaving the item while a mouse
 * button is still pressed removes the entry from its group and menu. Both actions invoke the
 * delegates directly, so SetHandlers must run first.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace infoBot
{
    class RssPiece:IConfigurable
    {
        public string name;
        public string link;

        public bool chkflg;

        public RssGroup group;

        public delegate void AddEventHandler(RssGroup group,RssPiece rss);
        public delegate void DelEventHandler(RssPiece rss);

        public DelEventHandler delHandler;
        public AddEventHandler addHandler;

        /// <summary>
        /// Set by GenerateMenuItem, and used by the click and mouse-leave handlers, so they act on
        /// the most recently generated item.
        /// </summary>
        ToolStripMenuItem menu;

        /// <summary>
        /// True between a mouse press and release on the menu item; a leave while it is set counts
        /// as dragging the entry out.
        /// </summary>
        private bool _dragFlg;

        public RssPiece(RssGroup group)
        {
            this.group = group;
        }

        public void SetHandlers(DelEventHandler del,AddEventHandler add)
        {
            delHandler = del;
            addHandler = add;
        }

        public RssPiece(string rssName, string rssLink, RssGroup group)
        {
            name = rssName;
            link = rssLink;
            chkflg = false;
            this.group = group;
        }

        public void CreateFromXML(XmlNode node)
        {
            foreach(XmlNode child in node.ChildNodes)
            {
                if (child.Name == "name")
                {
                    name = child.InnerText.Trim();
                }
                else if (child.Name == "checked")
                {
                    // Any text other than '1' after trimming loads as unchecked.
                    chkflg = child.InnerText.Trim().Equals("1");
                }
                else if (child.Name == "link")
                {
                    link = child.InnerText.Trim();
                }
            }
        }

        public void SaveToXML(XmlDocument doc, XmlNode node)
        {
            XmlNode tmp = doc.CreateElement("name");
            tmp.InnerText = name;
            node.AppendChild(tmp);

            tmp = doc.CreateElement("checked");
            tmp.InnerText = chkflg ? "1" : "0";
            node.AppendChild(tmp);

            tmp = doc.CreateElement("link");
            tmp.InnerText = link;
            node.AppendChild(tmp);
            
        }

        void HandleClick(object o,EventArgs a)
        {
            chkflg = !chkflg;
            // Keeps the check mark in step with the flag that SaveToXML writes.
            menu.Checked = chkflg;
            if (chkflg)
                addHandler(group, this);
            else
                delHandler(this);
        }

        public ToolStripMenuItem GenerateMenuItem()
        {
            menu = new ToolStripMenuItem(name);
            menu.Click += HandleClick;
            menu.Checked = chkflg;
            menu.DisplayStyle = ToolStripItemDisplayStyle.Text;
            menu.MouseDown += menu_MouseDown;
            menu.MouseDown += UserMouseDown;
            menu.MouseUp += UserMouseUp;
            menu.MouseLeave += UserMouseLeave;
            return menu;
        }

        void UserMouseLeave(object o,EventArgs a)
        {
            if (_dragFlg)
            {
                // The delete handler runs even if the entry was unchecked; then the entry leaves
                // its group's list and its owning menu.
                delHandler(this);
                group.rsses.Remove(this);
                menu.Owner.Items.Remove(menu);
                _dragFlg = false;
            }
        }

        void UserMouseDown(object o,MouseEventArgs e)
        {
            _dragFlg = true;
        }

        void UserMouseUp(object o,MouseEventArgs e)
        {
            _dragFlg = false;
        }

        void menu_MouseDown(object sender, MouseEventArgs e)
        {
        }
    }
}
