using System.Xml;

namespace DIServer
{
    /// <summary>
    /// Unwraps the DI Server's SOAP replies and trims the objects sent to it
    /// </summary>
    public class CommonXML
    {
        /// <summary>
        /// A fault comes back whole; else the reply element's only child element becomes the root,
        /// or the reply element itself where it holds none or several
        /// </summary>
        public XmlDocument RemoveEnv(XmlDocument xmlEnv)
        {
            XmlNode reply = xmlEnv.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
            if (reply == null || reply.LocalName == "Fault")
                return xmlEnv;
            XmlNodeList children = reply.SelectNodes("*");
            XmlDocument xmlOutput = new XmlDocument();
            xmlOutput.AppendChild(xmlOutput.ImportNode(children.Count == 1 ? children[0] : reply, true));
            return xmlOutput;
        }

        /// <summary>
        /// Removes, innermost first, each element with neither child elements nor text
        /// </summary>
        public XmlDocument RemoveEmptyNodes(XmlDocument xmlDoc)
        {
            RemoveEmpty(xmlDoc.DocumentElement);
            return xmlDoc;
        }

        private void RemoveEmpty(XmlElement element)
        {
            foreach (XmlNode child in element.SelectNodes("*"))
                RemoveEmpty((XmlElement)child);
            if (element.SelectSingleNode("*") == null && element.InnerText.Trim() == "" && element.ParentNode != null)
                element.ParentNode.RemoveChild(element);
        }
    }
}
