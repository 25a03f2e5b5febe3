/*
 * Builds a window whose list box fills it, loads infoBot.xml to create an RSS menu, and rewrites
 * that file from the manager's state when the window closes.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace infoBot
{
    static class Program
    {
        const string settings = "infoBot.xml";

        [STAThread]
        static void Main()
        {
            var form = new Form();
            form.Text = "infoBot";
            var list = new ListBox();
            list.Dock = DockStyle.Fill;
            var mgr = new RssManager(list);

            var doc = new XmlDocument();
            doc.Load(settings);
            mgr.CreateFromXML(doc.DocumentElement);

            var strip = new MenuStrip();
            strip.Items.Add(mgr.GenerateMenuItem());
            form.Controls.Add(list);
            form.Controls.Add(strip);
            form.MainMenuStrip = strip;

            form.FormClosed += (o, e) =>
            {
                // Clearing the root first means SaveToXML writes into an empty root instead of
                // adding new site elements after the ones loaded at start.
                doc.DocumentElement.RemoveAll();
                mgr.SaveToXML(doc, doc.DocumentElement);
                doc.Save(settings);
            };
            Application.Run(form);
        }
    }
}
