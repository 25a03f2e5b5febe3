using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace infoBot.Tests
{
    public class RssManagerTests
    {
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName + "/";
        readonly RssManager mgr = new RssManager(new ListBox());

        static string Site(string title, string head, params string[] items)
        {
            return "<site><title>" + title + "</title><link>http://news/</link><rsshead>" + head + "</rsshead>" + string.Concat(items) + "</site>";
        }

        static string Item(string name, bool chk, string link)
        {
            return "<item><name>" + name + "</name><checked>" + (chk ? 1 : 0) + "</checked><link>" + link + "</link></item>";
        }

        ToolStripItemCollection Load(params string[] sites)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<infoBot>" + string.Concat(sites) + "</infoBot>");
            mgr.CreateFromXML(doc.DocumentElement);
            return mgr.GenerateMenuItem().DropDownItems;
        }

        static ToolStripItemCollection Feeds(ToolStripItemCollection sites, int i)
        {
            return ((ToolStripMenuItem)sites[i]).DropDownItems;
        }

        [Fact]
        public void SettingsComeBackAsReadAndMakeTheMenu()
        {
            string sites = Site("A", dir + "*.xml", Item("one", false, dir + "one.xml"), Item("two", true, dir + "two.xml"))
                + Site("B", dir, Item("three", false, dir + "three"));
            var menu = Load(sites);

            var saved = new XmlDocument();
            mgr.SaveToXML(saved, saved.AppendChild(saved.CreateElement("infoBot")));
            Assert.Equal(sites, saved.DocumentElement.InnerXml);
            Assert.Equal(new[] { "A", "B" }, menu.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal(new[] { "one", "two", "New..." }, Feeds(menu, 0).Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(((ToolStripMenuItem)Feeds(menu, 0)[1]).Checked);
        }
    }
}
