/*
 * Reloads setting.xml from the current directory on every call, with no caching.
 */
using System.Xml;

namespace PBB.Server
{
    public static class StaticFactory
    {
        public static XmlNode GetSettingNode(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load("setting.xml");
            // The indexer returns only the first child element with that name.
            return doc.DocumentElement[name];
        }
    }
}
