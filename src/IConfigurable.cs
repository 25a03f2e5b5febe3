/*
 * Loads from XML, saves back to XML, and builds a menu item.
 */
using System.Xml;

namespace infoBot
{
    public interface IConfigurable
    {
        void CreateFromXML(XmlNode node);
        void SaveToXML(XmlDocument doc, XmlNode node);
        System.Windows.Forms.ToolStripMenuItem GenerateMenuItem();
    }
}
