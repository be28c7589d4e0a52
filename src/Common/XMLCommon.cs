/*
 * Reads and edits XML files through XmlDocument and XPath lookups built from string arguments.
 * Most methods take a file path and do a full load, edit and save round in one call. Elements are
 * found either by their "value" attribute or, for appSettings, by the "key" attribute of "add"
 * elements. XmlControl instead loads one shared document. GetData, Replace, Delete and
 * InsertElement then work on it in memory, and Save writes it out.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
namespace DIServer.Common
{
    public class XMLCommon
    {
        /// <summary>
        /// This document is shared by XmlControl, GetData, Replace, Delete and InsertElement.
        /// XmlControl must load it first, or their lookups find nothing and they throw on null.
        /// Their edits stay in memory until Save writes this document back to the file XmlControl loaded.
        /// </summary>
        protected XmlDocument objXmlDoc = new XmlDocument();
        /// <summary>
        /// Holds the path given to the last successful XmlControl call and stays null before then;
        /// Save writes to it.
        /// </summary>
        protected string strXmlFile;

        public int RowCount(XmlDocument _info)
        {
            // "//row" counts row elements at any depth, so three rows under the root plus one
            // nested deeper gives 4.
            return _info.SelectNodes("//row").Count;
        }
        public XmlDocument GetXMLFromFile(string sPath)
        {
            XmlDocument xdoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities the file refers to;
            // every loader in this class does the same.
            xdoc.XmlResolver = null;
            xdoc.Load(sPath);
            return xdoc;
        }
        /// <summary>
        /// 修改XML文件某一节点的值
        /// </summary>
        /// <param name="xmlPath">XML文件路径</param>
        /// <param name="AppKey">XML文件某一节点</param>
        /// <param name="AppValue">修改后的值</param>
        public void SaveXMLTextValue(string xmlPath, string AppKey, string AppValue)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);
            XmlNode xNode;
            XmlElement xElem1;

            // Matches the first element named AppKey anywhere in the file; if there is none,
            // nothing changes and the file is not rewritten.
            xNode = xDoc.SelectSingleNode("//" + AppKey);
            if (xNode != null)
            {
                xElem1 = (XmlElement)xNode;
                xElem1.InnerText = AppValue;
                xDoc.Save(xmlPath);
            }
        }
        /// <summary>
        /// 在指定的节点下插入新的节点
        /// </summary>
        /// <param name="xmlPath">xml文件路径</param>
        /// <param name="MainNode">主节点名</param>
        /// <param name="MValue">主节点值</param>
        /// <param name="ChildNode">新插入的节点名</param>
        /// <param name="Element">新插入节点的子节点</param>
        /// <param name="Content">新插入节点的子节点值</param>
        public void InsertNode(string xmlPath, string MainNode, string MValue, string ChildNode, string[] Element, string[] Content)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            // If no MainNode element exists, cParent is null and AppendChild throws before Save,
            // leaving the file untouched.
            XmlNode cParent = xmlDoc.SelectSingleNode("//" + MainNode);
            XmlElement cChild = xmlDoc.CreateElement(ChildNode);
            cChild.SetAttribute("value", MValue);
            cParent.AppendChild(cChild);
            // Element and Content are paired by index, so Content needs at least as many entries.
            // For example, Element {"a","b"} with Content {"1","2"} appends <ChildNode
            // value="MValue"><a>1</a><b>2</b></ChildNode>.
            for (int i = 0; i < Element.Length; i++)
            {
                XmlElement cElement = xmlDoc.CreateElement(Element[i]);
                cElement.InnerText = Content[i];
                cChild.AppendChild(cElement);
            }
            xmlDoc.Save(xmlPath);
        }

        public void InsertDepartmentNode(string xmlPath, string MainNode, string CValue, string ChildNode, string Manager, string[] mContent, string Employee, string[] eContent)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            XmlNode cParent = xmlDoc.SelectSingleNode("//" + MainNode);
            XmlElement cChild = xmlDoc.CreateElement(ChildNode);
            cChild.SetAttribute("value", CValue);
            cParent.AppendChild(cChild);
            // Every manager and employee child gets the same value attribute as the new parent;
            // all managers are appended before any employee.
            for (int i = 0; i < mContent.Length; i++)
            {
                XmlElement cElement = xmlDoc.CreateElement(Manager);
                cElement.InnerText = mContent[i];
                cElement.SetAttribute("value", CValue);
                cChild.AppendChild(cElement);
            }
            for (int i = 0; i < eContent.Length; i++)
            {
                XmlElement cElement = xmlDoc.CreateElement(Employee);
                cElement.InnerText = eContent[i];
                cElement.SetAttribute("value", CValue);
                cChild.AppendChild(cElement);
            }
            xmlDoc.Save(xmlPath);
        }

        /// <summary>
        /// Works on a document already in memory and does not save; the same instance is returned
        /// after being changed in place.
        /// </summary>
        public XmlDocument InsertNodeToXMLDocument(XmlDocument xmlDoc, XmlNode xmlNode, string FatherNode)
        {
            XmlNode xParent = xmlDoc.SelectSingleNode("//" + FatherNode);
            // Builds new elements in xmlDoc by name rather than appending xmlNode's nodes. Only
            // the first child is copied, along with the name and InnerText of its direct children,
            // so attributes are dropped.
            XmlElement cChild = xmlDoc.CreateElement(xmlNode.FirstChild.Name);
            xParent.AppendChild(cChild);
            for (int i = 0; i < xmlNode.FirstChild.ChildNodes.Count; i++)
            {
                XmlElement cElement = xmlDoc.CreateElement(xmlNode.FirstChild.ChildNodes[i].Name);
                cElement.InnerText = xmlNode.FirstChild.ChildNodes[i].InnerText;
                cChild.AppendChild(cElement);
            }
            return xmlDoc;
        }
        /// <summary>
        /// 删除一个已有的节点
        /// </summary>
        /// <param name="xmlPath">xml文件路径</param>
        /// <param name="MainNode">主节点名</param>
        /// <param name="ChildNode">那个已有的节点名</param>
        /// <param name="sValue">已有的节点的值</param>
        public void RemoveNode(string xmlPath, string MainNode, string ChildNode, string sValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            // Builds a path such as //item[@value='5'] that matches the element at any depth.
            string sPath = "//" + ChildNode + "[@value='" + sValue + "']";
            XmlNode RemoveChild = xmlDoc.SelectSingleNode(sPath);
            if (RemoveChild != null)
            {
                // RemoveChild needs the match to be a direct child of the first MainNode element;
                // otherwise it throws.
                xmlDoc.SelectSingleNode("//" + MainNode).RemoveChild(RemoveChild);
            }
            // Saves even when nothing matched, rewriting the file unchanged.
            xmlDoc.Save(xmlPath);
        }

        public bool IsExist(XmlDocument xDoc, string sNodeName, string sNodeValue, string sNodeText, string sPNode, string sPValue)
        {
            // Only the first sPNode element whose value equals sPValue is searched; other elements
            // with the same name are ignored.
            string sPath = "//" + sPNode + "[@value='" + sPValue + "']";
            XmlNode xNode = xDoc.SelectSingleNode(sPath);

            if (xNode != null && xNode.HasChildNodes)
            {
                XmlNodeList xNodeList;
                // ".//" limits the search to descendants of that parent, at any depth.
                xNodeList = xNode.SelectNodes(".//" + sNodeName + "[@value='" + sNodeValue + "']");
                for (int i = 0; i < xNodeList.Count; i++)
                {
                    // Text must match exactly and case-sensitively; the first match ends the loop
                    // with true.
                    if (xNodeList.Item(i).InnerText.ToString() == sNodeText)
                        return true;
                }
                return false;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// 判断XML文件中是否存在某节点
        /// </summary>
        /// <param name="xmlPath">XML文件路径</param>
        /// <param name="ChildNode">节点名</param>
        /// <param name="sValue">节点的值</param>
        /// <returns></returns>
        public bool IsNodeExist(string xmlPath, string ChildNode, string sValue)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            // True when any ChildNode element anywhere in the file carries this value attribute.
            string sPath = "//" + ChildNode + "[@value='" + sValue + "']";
            XmlNode xNode = xmlDoc.SelectSingleNode(sPath);
            if (xNode != null)
            {
                return true;
            }
            return false;
        }

        public void XmlControl(string XmlFile)
        {
            try
            {
                objXmlDoc.XmlResolver = null;
                objXmlDoc.Load(XmlFile);
            }
            catch (Exception e)
            {
                // On failure the exception reaches the caller and strXmlFile keeps its previous
                // value.
                throw e;
            }

            strXmlFile = XmlFile;
        }

        public DataView GetData(string XmlPathNode)
        {
            DataSet ds = new DataSet();
            // XmlPathNode is used as a complete XPath, with no "//" added. ReadXml infers tables
            // from the node's markup. For example,
            // <list><item><a>1</a></item><item><a>2</a></item></list> gives an "item" table with
            // column a and two rows.
            StringReader sr = new StringReader(objXmlDoc.SelectSingleNode(XmlPathNode).OuterXml);
            ds.ReadXml(sr);
            // Only the first inferred table is returned; if nothing could be inferred, Tables[0]
            // throws.
            return ds.Tables[0].DefaultView;
        }
        /// <summary>
        /// 保存XmlControl载入的文档到其文件
        /// </summary>
        public void Save()
        {
            // Writes every pending in-memory edit at once; the file changes only here.
            objXmlDoc.Save(strXmlFile);
        }
        public void Replace(string XmlPathNode, string Content)
        {
            // Setting InnerText replaces all of the node's children, including child elements,
            // with a single text node.
            objXmlDoc.SelectSingleNode(XmlPathNode).InnerText = Content;
        }
        public void Delete(string Node)
        {
            // The parent path is the text before the last slash, so "/config/items/item" gives
            // "/config/items". A path with no slash makes Substring throw.
            string Mynode = Node.Substring(0, Node.LastIndexOf("/"));
            // The target must be a direct child of that parent, or RemoveChild throws.
            objXmlDoc.SelectSingleNode(Mynode).RemoveChild(objXmlDoc.SelectSingleNode(Node));
        }
        /// <summary>
        /// 插入有属性的XML节点块
        /// </summary>
        /// <param name="MainNode">插入块到具体的父节点,如店铺</param>
        /// <param name="Element">节点名</param>
        /// <param name="Attrib">属性名</param>
        /// <param name="AttribContent">属性值</param>
        /// <param name="Content">节点值</param>
        public void InsertElement(string MainNode, string Element, string Attrib, string AttribContent, string Content)
        {
            // The new element is appended last among the first MainNode match's children, and it
            // exists only in memory until Save.
            XmlNode mymainnode = objXmlDoc.SelectSingleNode(MainNode);
            XmlElement myelement = objXmlDoc.CreateElement(Element);
            myelement.SetAttribute(Attrib, AttribContent);
            myelement.InnerText = Content;
            mymainnode.AppendChild(myelement);
        }
        /// <summary>
        /// 在MainNode节点中插入一节点
        /// </summary>
        /// <param name="MainNode">插入块到具体的父节点,如店铺</param>
        /// <param name="Element">节点名</param>
        /// <param name="Content">节点值</param>
        public void InsertElement(string MainNode, string Element, string Content)
        {
            // Same as the overload above but without an attribute; a missing MainNode makes
            // AppendChild throw.
            XmlNode mymainnode = objXmlDoc.SelectSingleNode(MainNode);
            XmlElement myelement = objXmlDoc.CreateElement(Element);
            myelement.InnerText = Content;
            mymainnode.AppendChild(myelement);
        }
        /// <summary>
        /// 修改XML文件某一节点的值
        /// </summary>
        /// <param name="xmlPath">XML文件路径</param>
        /// <param name="AppKey">XML文件某一节点</param>
        /// <param name="AppValue">修改后的值</param>
        public void SetXmlFileValue(string xmlPath, string AppKey, string AppValue)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);
            XmlNode xNode;
            XmlElement xElem1;
            XmlElement xElem2;
            // If the file has no appSettings element, xNode is null and the next line throws.
            xNode = xDoc.SelectSingleNode("//appSettings");
            // Although the lookup is called on the appSettings node, "//" searches from the
            // document root, so it finds the first matching add anywhere in the file.
            xElem1 = (XmlElement)xNode.SelectSingleNode("//add[@key='" + AppKey + "']");
            if (xElem1 != null)
            {
                xElem1.SetAttribute("value", AppValue);
            }
            else
            {
                // For example, AppKey "Timeout" and AppValue "30" append <add key="Timeout"
                // value="30" /> to the first appSettings element.
                xElem2 = xDoc.CreateElement("add");
                xElem2.SetAttribute("key", AppKey);
                xElem2.SetAttribute("value", AppValue);
                xNode.AppendChild(xElem2);
            }
            xDoc.Save(xmlPath);
        }

        public void GetXmlFileValue(string xmlPath, string AppKey, ref string AppValue)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);
            // Only add elements directly under an appSettings element are considered here.
            XmlElement xElem1 = (XmlElement)xDoc.SelectSingleNode("//appSettings/add[@key='" + AppKey + "']");
            // When no key matches, AppValue keeps whatever the caller passed in, so the incoming
            // value works as a default.
            if (xElem1 != null)
            {
                AppValue = xElem1.GetAttribute("value");
            }
        }
    }
}
