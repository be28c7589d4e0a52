/*
 * Wraps business-data operations in SOAP-style XML envelopes, sends them through a Node obtained
 * from NodeClass, and hands back the parsed reply. ExecuteSQL holds one method per remote
 * operation; each builds the request as a string, passes it to Interact, loads the returned string
 * into an XmlDocument and returns what CommonXML.RemoveEnv produces from it. BOCommon,
 * Sales_Quotation and Item are thin callers that supply fixed or assembled SQL, object names or
 * key fragments to ExecuteSQL. DIServerBase opens and closes sessions, and every other operation
 * must be given the SessionID string that Login returned.
 */
using System;
using System.Collections;
using System.Xml;
using System.Text;
using System.Security;
using SBODI_Server;
using DIModel;

namespace DIServer
{
	/// <summary>
	/// Keeps no fields, so instances are interchangeable and every method builds its own Node,
	/// XmlDocument and CommonXML for a single call.
	/// </summary>
	public class ExecuteSQL
	{
		

		/// <summary>
		/// Sends strSql as a DoQuery request and returns the reply after RemoveEnv; the SQL text is
		/// not checked here, so callers own whatever query they pass in.
		/// </summary>
		public XmlDocument xmlExecuteSQL(string SessionID, string strSql)
		{
			Node diNode		=new	  NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			// Every request in this class has the same shape: an XML declaration, an Envelope
			// whose Header carries SessionID, and a Body holding one element in the dis namespace
			// whose child elements are the parameters.
			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:ExecuteSQL xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			// Escape turns characters such as <, & and quotes into entities, so SQL containing
			// comparisons like a<b still leaves the envelope well-formed XML.
			sInput += "<DoQuery>" + SecurityElement.Escape(strSql) + "</DoQuery>";
			sInput+= "</dis:ExecuteSQL></env:Body></env:Envelope>";
			// Interact is the only point where the request leaves this process; its string reply
			// is the sole input to the parsing below.
			sReturn = diNode.Interact(sInput);	

			// LoadXml throws an XmlException if the reply is not well-formed XML, and the
			// exception reaches the caller because nothing here catches it.
			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Asks for the permission on one object type; Object is placed in the body exactly as
		/// passed.
		/// </summary>
		public XmlDocument xmlGetObjectPermission(string SessionID,string Object)
		{

			Node diNode		=new	   NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetObjectPermission  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<Object>" + Object + "</Object>";
			sInput+= "</dis:GetObjectPermission ></env:Body></env:Envelope>";  
			sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		

		}
		/// <summary>
		/// Sends DateToString as inDate in a Format_DateToString request and returns the reply
		/// after RemoveEnv.
		/// </summary>
		public XmlDocument xmlDateToString(string SessionID,string DateToString)
		{

			Node diNode		=new	  NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:Format_DateToString xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<inDate>" + DateToString + "</inDate>";
			sInput+= "</dis:Format_DateToString></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);		

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		
		}
		/// <summary>
		/// Sends StringToDate as inStr in a Format_StringToDate request and returns the reply after
		/// RemoveEnv.
		/// </summary>
		public XmlDocument xmlStringToDate(string SessionID,string StringToDate)
		{

			Node diNode		=new	   NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:Format_StringToDate xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<inStr>" + StringToDate + "</inStr>";
			sInput+= "</dis:Format_StringToDate></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Sends MoneyToString as inMoney in a Format_MoneyToString request and returns the reply
		/// after RemoveEnv.
		/// </summary>
		public XmlDocument xmlMoneyToString(string SessionID,string MoneyToString)
		{

			Node diNode		=new	 NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:Format_MoneyToString  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<inMoney>" + MoneyToString + "</inMoney>";
			sInput+= "</dis:Format_MoneyToString ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}

		/// <summary>
		/// sBPType becomes the CardType element, so the list returned is filtered by whatever card
		/// type string the caller supplies.
		/// </summary>
		public XmlDocument xmlGetBPList(string SessionID,string sBPType)
		{

			Node diNode		=new	    NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetBPList  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<CardType>" + sBPType + "</CardType>";
			sInput+= "</dis:GetBPList ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}

		/// <summary>
		/// Returns the reply to GetBusinessObjectXmlSchema for the named object;
		/// Item.GetEmptyItemXml uses this call rather than the template call.
		/// </summary>
		public XmlDocument xmlGetBusinessObjectXmlSchema(string SessionID,string Object)
		{

			Node diNode		=new	  NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetBusinessObjectXmlSchema  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<Object>" + Object + "</Object>";
			sInput+= "</dis:GetBusinessObjectXmlSchema ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}

		/// <summary>
		/// Fetches one object by key: Object names the type and sKey supplies the key elements.
		/// </summary>
		public XmlDocument xmlGetByKey(string SessionID,string Object,string sKey)
		{
			Node diNode		=new	  NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetByKey   xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<Object>" + Object + "</Object>";
			// sKey is appended as raw markup, so it must already be well-formed XML elements;
			// Item.GetIteminfo, for example, passes an ItemCode element with an escaped value.
			sInput+= sKey;
			sInput+= "</dis:GetByKey  ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}

		public XmlDocument xmlGetDueDate(string SessionID,string refDate,string CardCode)
		{

			Node diNode		=new	   NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetDueDate  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			// CardCode is written before refDate; keep this element order if the parameters are
			// rearranged.
			sInput += "<CardCode>" + CardCode + "</CardCode>";
			sInput += "<refDate>" + refDate + "</refDate>";
			sInput+= "</dis:GetDueDate ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}
		/// <summary>
		/// Takes no parameters beyond the session, so the body element is empty.
		/// </summary>
		public XmlDocument xmlGetSystemCurrency(string SessionID)
		{
			Node diNode		=new	  NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetSystemCurrency xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= "</dis:GetSystemCurrency></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}
		/// <summary>
		/// Like xmlGetSystemCurrency, the body carries only an empty GetLocalCurrency element.
		/// </summary>
		public XmlDocument xmlGetLocalCurrency(string SessionID)
		{
			Node diNode		=new	   NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetLocalCurrency  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= "</dis:GetLocalCurrency ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Sends the Currency code and the sDay string as Date in a GetCurrencyRate request; sDay
		/// goes in as text, so its format is whatever the caller provides.
		/// </summary>
		public XmlDocument xmlGetCurrenceRate(string SessionID,string Currency,string sDay)
		{
			Node diNode		=new	     NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";			

			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetCurrencyRate   xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<Currency>" + Currency + "</Currency>";
			sInput += "<Date>" + sDay + "</Date>";
			sInput+= "</dis:GetCurrencyRate  ></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}
		/// <summary>
		/// Asks for the price of one item for one business partner at a given quantity and date;
		/// all four values are passed as strings.
		/// </summary>
		public XmlDocument xmlGetItemPrice(string SessionID,string sCardCode,string sItemCode,string sQuantity,string sDate)
		{
           
			Node diNode		=new	     NodeClass();			
			string sReturn		=null;
			string sInput		=null;
			XmlDocument xmlOutput	=new	XmlDocument();
			CommonXML Common		=new	CommonXML();


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";			

			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetItemPrice xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<CardCode>" + sCardCode + "</CardCode>";
			// Only ItemCode goes through Escape here, so item codes containing & or < still
			// produce a parseable request.
			sInput+= "<ItemCode>" + SecurityElement.Escape(sItemCode) + "</ItemCode>";
			sInput+= "<Quantity>" + sQuantity + "</Quantity>";
			sInput+= "<Date>" + sDate + "</Date>";			
			sInput+= "</dis:GetItemPrice></env:Body></env:Envelope>";
			sReturn = diNode.Interact(sInput);	

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Parses the caller's object XML, runs it through RemoveEmptyNodes, and sends the inner
		/// markup of the node that call returns inside an AddObject element.
		/// </summary>
		public XmlDocument AddObject(string SessionID,string xmlObject)
		{
			Node diNode		=new	   NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();
			XmlDocument xmlInput =new XmlDocument();
			// With XmlResolver set to null, the document resolves no external DTDs or entities
			// while xmlObject is loaded.
			xmlInput.XmlResolver=null;

			CommonXML Common		=new	CommonXML();
			
			// Parsing happens before any request is built, so malformed xmlObject throws an
			// XmlException and nothing is sent.
			xmlInput.LoadXml(xmlObject);

			string sInput=null;
			XmlNode emptyNode=Common.RemoveEmptyNodes(xmlInput);

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header><env:Body><dis:AddObject xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			// Only InnerXml is copied, so the returned node's own tag is dropped and its children
			// become the direct content of AddObject.
			sInput+= emptyNode.InnerXml;
			sInput+= "</dis:AddObject></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Follows the same steps as AddObject; only the body element differs, here UpdateObject.
		/// </summary>
		public XmlDocument UpdateBusinessObject(string SessionID, string xmlObject)
		{
			Node diNode		=new	  NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();
			XmlDocument xmlInput =new XmlDocument();
			xmlInput.XmlResolver=null;


			CommonXML Common		=new	CommonXML();
			
			xmlInput.LoadXml(xmlObject);

			string sInput=null;
			XmlNode emptyNode=Common.RemoveEmptyNodes(xmlInput);

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header><env:Body><dis:UpdateObject xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= emptyNode.InnerXml;
			sInput+= "</dis:UpdateObject></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Follows the same steps as AddObject, wrapping the cleaned markup in RemoveObject.
		/// </summary>
		public XmlDocument RemoveBusinessObject(string SessionID, string xmlObject)
		{

			Node diNode		=new	   NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();
			XmlDocument xmlInput =new XmlDocument();
			xmlInput.XmlResolver=null;

			CommonXML Common		=new	CommonXML();
			
			xmlInput.LoadXml(xmlObject);

			string sInput=null;
			XmlNode emptyNode=Common.RemoveEmptyNodes(xmlInput);

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header><env:Body><dis:RemoveObject xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= emptyNode.InnerXml;
			sInput+= "</dis:RemoveObject></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Follows the same steps as AddObject, wrapping the cleaned markup in CancelObject.
		/// </summary>
		public XmlDocument CancelBusinessObject(string SessionID, string xmlObject)
		{
			Node diNode		=new	   NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();
			XmlDocument xmlInput =new XmlDocument();
			xmlInput.XmlResolver=null;

			CommonXML Common		=new	CommonXML();
			
			xmlInput.LoadXml(xmlObject);

			string sInput=null;
			XmlNode emptyNode=Common.RemoveEmptyNodes(xmlInput);

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header><env:Body><dis:CancelObject xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= emptyNode.InnerXml;
			sInput+= "</dis:CancelObject></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);
		}
		/// <summary>
		/// Follows the same steps as AddObject, wrapping the cleaned markup in CloseObject.
		/// </summary>
		public XmlDocument CloseBusinessObject(string SessionID, string xmlObject)
		{

			Node diNode		=new	  NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();
			XmlDocument xmlInput =new XmlDocument();
			xmlInput.XmlResolver=null;

			CommonXML Common		=new	CommonXML();
			
			xmlInput.LoadXml(xmlObject);

			string sInput=null;
			XmlNode emptyNode=Common.RemoveEmptyNodes(xmlInput);


			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header><env:Body><dis:CloseObject  xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= emptyNode.InnerXml;
			sInput+= "</dis:CloseObject ></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);

		}
		/// <summary>
		/// Requests a template for the named object type; Sales_Quotation.GetEmptyQuotationXml
		/// calls this with oQuotations.
		/// </summary>
		public XmlDocument GetBusinessObjectTemplate(string SessionID,string Object)
		{
		
			Node diNode		=new	  NodeClass();

			XmlDocument xmlOutput	=new	XmlDocument();

			CommonXML Common		=new	CommonXML();


			string sInput=null;

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";		
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:GetBusinessObjectTemplate xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput += "<Object>" + Object + "</Object>";
			sInput+= "</dis:GetBusinessObjectTemplate></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);			

			xmlOutput.LoadXml(sReturn);
			return Common.RemoveEnv(xmlOutput);


		}

		
	}
}

namespace DIServer.Common
{
	/// <summary>
	/// Each method runs one fixed lookup query through a fresh ExecuteSQL and returns the reply
	/// unchanged.
	/// </summary>
	public class BOCommon
	{
		public BOCommon()
		{
			
		}

		public XmlDocument GetDepartment(string SessionID)
		{
			string strSql="select Code,Name from oudp ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);

		}
		public XmlDocument GetSalePerson(string SessionID)
		{
			string strSql=" select slpcode,slpname from oslp ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);
		}
		public XmlDocument GetCurrency(string SessionID)
		{
			string strSql="select CurrCode,CurrName from ocrn ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);

		}
		public XmlDocument GetGroupCode(string SessionID,string sType)
		{
			// Doubling single quotes keeps sType inside the string literal, and a null sType
			// becomes an empty string; for example, C yields where GroupType='C'.
			string strSql="select GroupCode,GroupName from ocrg where GroupType='" + (sType ?? "").Replace("'", "''") + "' ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);

		}
		public XmlDocument GetItemGroup(string SessionID)
		{
			string strSql=" select ItmsGrpCod,ItmsGrpNam from oitb ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);
			
		}
		public XmlDocument GetBranch(string SessionID)
		{
			string strSql="select Code,Name from oubr ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);
		}
		public XmlDocument GetAllPerson(string SessionID)
		{
			string strSql="select INTERNAL_K,U_NAME,USER_CODE from ousr ";

			ExecuteSQL mySql = new ExecuteSQL();
			return mySql.xmlExecuteSQL(SessionID,strSql);

		}

	}
}

namespace DIServer
{
	/// <summary>
	/// Opens and closes sessions; the string Login returns is what the other classes expect as
	/// SessionID.
	/// </summary>
	public class DIServerBase
	{
		
		
		/// <summary>
		/// Returns the reply's text content: a reply with one text node returns that text
		/// unchanged, and any failure comes back as a string beginning with Error rather than as an
		/// exception.
		/// </summary>
		public string Login(MLogon_Info _info)
		{

			Node diNode		=new	 NodeClass();			
			string sReturn		=null;
			
			string sInput		=null;

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Body><dis:Login xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			// Server, database name, type, language and license server go in unescaped, while the
			// four credential fields pass through Escape so that characters such as & or < in a
			// password keep the request well-formed.
			sInput+= "<DatabaseServer>" + _info.DataBaseServer + "</DatabaseServer>";
			sInput+= "<DatabaseName>" + _info.DataBaseName + "</DatabaseName>";
			sInput+= "<DatabaseType>" + _info.DataBaseType + "</DatabaseType>";
			sInput+= "<DatabaseUsername>" + SecurityElement.Escape(_info.DataBaseUserName) + "</DatabaseUsername>";
			sInput+= "<DatabasePassword>" + SecurityElement.Escape(_info.DataBasePassword) + "</DatabasePassword>";
			sInput+= "<CompanyUsername>" + SecurityElement.Escape(_info.CompanyUserName) + "</CompanyUsername>";
			sInput+= "<CompanyPassword>" + SecurityElement.Escape(_info.CompanyPassword) + "</CompanyPassword>";
			sInput+= "<Language>" + _info.Language + "</Language>";
			sInput+= "<LicenseServer>" + _info.LicenseServer + "</LicenseServer>";
			sInput+= "</dis:Login></env:Body></env:Envelope>";
		
			sReturn = diNode.Interact(sInput);		

			
			// The reader is built with a null parser context and no resolver, so it reads the
			// reply string without loading any external resources.
			XmlValidatingReader xmlReader=new System.Xml.XmlValidatingReader(sReturn,XmlNodeType.Document,null);
			xmlReader.XmlResolver=null;

			string rValue="";
			// Text nodes are gathered in document order. For example, with texts -1 and msg, the
			// first sets rValue to -1 and the second, since -1 does not start with Error, gives
			// Error -1 msg; a third text x then gives Error -1 msg x.
			while (xmlReader.Read())
			{
				if(xmlReader.NodeType==XmlNodeType.Text)
				{
					if(rValue=="")
					{
						rValue=rValue+xmlReader.Value;
					}
					else if(rValue.StartsWith("Error"))
					{
						rValue=rValue+" "+xmlReader.Value;
					}
					else
					{
						rValue="Error "+rValue+" "+xmlReader.Value;
					}
				}
			}
			// A fault reply with a single text node such as boom never passes through the loop's
			// Error branch, so this check turns it into Error: boom; values already starting with
			// Error are left as they are.
			if(sReturn.IndexOf("<env:Fault>")!=-1 && !rValue.StartsWith("Error"))
			{
				rValue="Error: "+rValue;
			}

			return rValue;
		}

		/// <summary>
		/// Sends a Logout request for the session and reports success as a bool.
		/// </summary>
		public bool Logout(string SessionID)
		{

			Node diNode		=new	  NodeClass();			

			XmlDocument xmlOutput	=new	XmlDocument();

			CommonXML Common		=new	CommonXML();

			string sInput=null;

			sInput = "<?xml version=\"1.0\" encoding=\"UTF-16\"?>";
			sInput+= "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\">";
			sInput+= "<env:Header>";
			sInput += "<SessionID>" + SessionID + "</SessionID>";
			sInput+= "</env:Header>";
			sInput+= "<env:Body>";
			sInput+= "<dis:Logout xmlns:dis=\"http://www.sap.com/SBO/DIS\">";
			sInput+= "</dis:Logout></env:Body></env:Envelope>";

			string sReturn = diNode.Interact(sInput);	
			
			XmlValidatingReader xmlReader=new System.Xml.XmlValidatingReader(sReturn,XmlNodeType.Document,null);
			xmlReader.XmlResolver=null;

			string rValue="";
			while (xmlReader.Read())
			{
				if(xmlReader.NodeType==XmlNodeType.Text)
				{
					if(rValue=="")
					{
						rValue=rValue+xmlReader.Value;
					}
					else if(rValue.StartsWith("Error"))
					{
						rValue=rValue+" "+xmlReader.Value;
					}
					else
					{
						rValue="Error "+rValue+" "+xmlReader.Value;
					}
				}
			}
			// The result depends only on whether the reply contains the literal <env:Fault> tag;
			// any other reply, whatever its text, returns true.
			if(sReturn.IndexOf("<env:Fault>")!=-1)
			{
				return false;
			}
			return true;
		}

	}

	

}

namespace DIServer
{
	/// <summary>
	/// Quotation calls that delegate to one shared ExecuteSQL instance.
	/// </summary>
	public class Sales_Quotation
	{
		/// <summary>
		/// Because ExecuteSQL keeps no state, one instance per Sales_Quotation can serve every
		/// call.
		/// </summary>
		protected ExecuteSQL obj=new ExecuteSQL();
		public XmlDocument GetEmptyQuotationXml(string SessionID)
		{
			return obj.GetBusinessObjectTemplate(SessionID,"oQuotations");	
		}
		public XmlDocument AddQuotation(string SessionID,string xmlQuotationObject)
		{
			return obj.AddObject(SessionID,xmlQuotationObject);
		}
		public XmlDocument SelectQuotation(string SessionID,string strSql)
		{
			
			return obj.xmlExecuteSQL(SessionID,strSql);

		}
		/// <summary>
		/// Appends one and-condition per dictionary entry to sql and runs the result, so sql must
		/// already end in a WHERE clause that more conditions can follow.
		/// </summary>
		public XmlDocument GetQuotationList(string SessionID,IDictionary dict,string sql)
		{
			StringBuilder strQuotationList=new StringBuilder();
			StringBuilder strBuilder=new StringBuilder();

			// Keys and values are walked in step, which relies on the dictionary listing its Keys
			// and Values collections in the same entry order.
			IEnumerator keys= dict.Keys.GetEnumerator();
			IEnumerator values = dict.Values.GetEnumerator();
			string[]	strarr=new string[2];
			string temp="";
			for(int i=0;i<dict.Count ;i++)
			{
				keys.MoveNext();
				values.MoveNext();
				temp=(string)values.Current;
				// Each value must look like operator|value. A value without a | leaves only one
				// array element and strarr[1] throws; parts after a second | are ignored.
				strarr=temp.Split(new Char[]{'|'});				
				// The key and operator are inserted as given, and only the value has its quotes
				// doubled. For example, key CardCode with value =|C'01 appends and CardCode =
				// N'C''01'.
				strBuilder.Append(" and  "+ keys.Current + " " +strarr[0] + " N'"+strarr[1].Replace("'", "''")+"' ");
			}

			strQuotationList.Append(sql+strBuilder.ToString());
			
			return SelectQuotation(SessionID,strQuotationList.ToString());		
			
			
		}

		public Sales_Quotation()
		{
			
		}
	}
}

namespace DIServer
{
	public class Item
	{
		protected ExecuteSQL obj=new ExecuteSQL();
		public XmlDocument GetEmptyItemXml(string SessionID)
		{
			// Uses the schema request rather than the template request that quotations use.
			return obj.xmlGetBusinessObjectXmlSchema(SessionID,"oItems");	
		}
		public XmlDocument GetIteminfo(string SessionID,string ItemCode)
		{
			string Object="oItems";
			string sKey="";
			// Escaping the item code keeps the raw key fragment well-formed, since xmlGetByKey
			// inserts it into the request without changes.
			sKey="<ItemCode>"+SecurityElement.Escape(ItemCode)+"</ItemCode> ";
			return obj.xmlGetByKey(SessionID,Object,sKey);

		}
		/// <summary>
		/// Builds its filter exactly as Sales_Quotation.GetQuotationList does: each value is
		/// operator|value, only the value is quote-doubled and wrapped in N'...', and sql must
		/// already accept further and-conditions.
		/// </summary>
		public XmlDocument GetItemList(string SessionID,IDictionary dict,string sql)
		{
			StringBuilder strItemList=new StringBuilder();
			StringBuilder strBuilder=new StringBuilder();

			IEnumerator keys= dict.Keys.GetEnumerator();
			IEnumerator values = dict.Values.GetEnumerator();
			string[]	strarr=new string[2];
			string temp="";
			for(int i=0;i<dict.Count ;i++)
			{
				keys.MoveNext();
				values.MoveNext();
				temp=(string)values.Current;
				strarr=temp.Split(new Char[]{'|'});				
				// As in GetQuotationList, a value without a | throws at strarr[1], and key and
				// operator go into the SQL unchanged.
				strBuilder.Append(" and  "+ keys.Current + " " +strarr[0] + " N'"+strarr[1].Replace("'", "''")+"' ");
			}

			strItemList.Append(sql+strBuilder.ToString());
			
			return SelectItem(SessionID,strItemList.ToString());		
			
			
		}

		public XmlDocument SelectItem(string SessionID,string strSql)
		{
			
			return obj.xmlExecuteSQL(SessionID,strSql);

		}
		public Item()
		{
		}
	}
}
