/*
 * xUnit tests drive RssManager with settings XML built from strings and RSS files written to a
 * fresh temp directory. They click or drive the generated menu and then compare the list box
 * lines. xUnit makes a new class instance per test, so dir and mgr start fresh each time.
 */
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
        /// <summary>
        /// The trailing slash lets names be appended directly to build file paths and rsshead
        /// values.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName + "/";
        readonly RssManager mgr = new RssManager(new ListBox());

        string Feed(string name, params string[] titles)
        {
            // Writes a minimal RSS 2.0 file with one item per title and returns its path for use
            // as a feed link.
            File.WriteAllText(dir + name + ".xml", "<rss version=\"2.0\"><channel><title>" + name + "</title>"
                + string.Concat(titles.Select(t => "<item><title>" + t + "</title></item>")) + "</channel></rss>");
            return dir + name + ".xml";
        }

        static string Site(string title, string head, params string[] items)
        {
            // The link is fixed, and rsshead is the value new feeds build their link from.
            return "<site><title>" + title + "</title><link>http://news/</link><rsshead>" + head + "</rsshead>" + string.Concat(items) + "</site>";
        }

        static string Item(string name, bool chk, string link)
        {
            return "<item><name>" + name + "</name><checked>" + (chk ? 1 : 0) + "</checked><link>" + link + "</link></item>";
        }

        /// <summary>
        /// Wraps the sites in an infoBot root like the settings file and returns the per-site
        /// submenus.
        /// </summary>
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

        string[] Lines()
        {
            return mgr.list.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void SettingsComeBackAsReadAndMakeTheMenu()
        {
            string sites = Site("A", dir + "*.xml", Item("one", false, dir + "one.xml"), Item("two", true, Feed("two", "t1")))
                + Site("B", dir, Item("three", false, dir + "three"));
            var menu = Load(sites);

            var saved = new XmlDocument();
            mgr.SaveToXML(saved, saved.AppendChild(saved.CreateElement("infoBot")));
            // The exact round trip holds even though one.xml never exists, because unchecked feeds
            // are not fetched.
            Assert.Equal(sites, saved.DocumentElement.InnerXml);
            Assert.Equal(new[] { "A", "B" }, menu.Cast<ToolStripItem>().Select(i => i.Text));
            // Each site submenu lists its feeds in order, followed by the "New..." entry.
            Assert.Equal(new[] { "one", "two", "New..." }, Feeds(menu, 0).Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(((ToolStripMenuItem)Feeds(menu, 0)[1]).Checked);
            Assert.Equal(new[] { "A/two: t1" }, Lines());
        }

        [Fact]
        public void CheckingAFeedShowsItsHeadlinesAndUncheckingTakesThemOut()
        {
            var feeds = Feeds(Load(Site("A", dir, Item("one", false, Feed("one", "o1", "o2")), Item("two", false, Feed("two", "t1")))), 0);
            // Clicking an unchecked feed turns it on, and its lines are appended in click order.
            feeds[0].PerformClick();
            feeds[1].PerformClick();
            Assert.Equal(new[] { "A/one: o1", "A/one: o2", "A/two: t1" }, Lines());
            feeds[0].PerformClick();
            Assert.Equal(new[] { "A/two: t1" }, Lines());
        }

        [Fact]
        public void NewBoxAddsAFeedWithItsLinkMadeFromRssHead()
        {
            var menu = Load(Site("A", dir + "*.xml"), Site("B", dir));
            Feed("three", "h1");
            foreach (int i in new[] { 0, 1 })
            {
                var box = (ToolStripTextBox)Feeds(menu, i)[0];
                // The test expects " three " to be trimmed and to replace the * in A's head, and
                // "three.xml" to be appended to B's head, giving the same path for both.
                box.Text = i == 0 ? " three " : "three.xml";
                mgr.groups[i].OnFinishEntering(box, new KeyEventArgs(Keys.Return));
                Assert.Equal(dir + "three.xml", mgr.groups[i].rsses.Single().link);
                // The new feed goes in front of the box, so the box moves from index 0 to index 1.
                Assert.Same(box, Feeds(menu, i)[1]);
            }
            // Adding a feed does not fetch it, so the list stays empty until this click.
            Feeds(menu, 0)[0].PerformClick();
            Assert.Equal(new[] { "A/three: h1" }, Lines());
        }

        [Fact]
        public void DraggingAFeedOutRemovesItAndItsHeadlines()
        {
            var feeds = Feeds(Load(Site("A", dir, Item("one", true, Feed("one", "o1")), Item("two", true, Feed("two", "t1")))), 0);
            var one = feeds[0];
            foreach (string name in new[] { "OnMouseDown", "OnMouseLeave" })
            {
                // The protected mouse handlers are reached through reflection, imitating a press
                // followed by the pointer leaving the item.
                typeof(ToolStripItem).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(one, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            }
            Assert.Equal(new[] { "two" }, mgr.groups[0].rsses.Select(r => r.name));
            Assert.DoesNotContain(one, feeds.Cast<ToolStripItem>());
            Assert.Equal(new[] { "A/two: t1" }, Lines());
        }

        [Fact]
        public void AFeedThatCannotBeLoadedGivesOneErrorLine()
        {
            var feeds = Feeds(Load(Site("A", dir, Item("bad", false, dir + "missing.xml"), Item("two", true, Feed("two", "t1")))), 0);
            feeds[0].PerformClick();
            // Expects the checked feed's line plus exactly one error line, since the missing file
            // gives a single line.
            Assert.Equal(2, Lines().Length);
            Assert.StartsWith("A/bad: ", Lines()[1]);
            Assert.Contains("missing.xml", Lines()[1]);
        }
    }
}
