/*
 * Plain data holders that carry login settings, business partner fields and user fields as text
 * between callers and the server code. They hold no logic and check nothing: every property,
 * numbers and flags included, is a string that stays null until it is set. A caller that fills
 * only some of them, as the example program does, therefore passes nulls for the rest.
 */
namespace DIModel
{
    /// <summary>
    /// Settings of a DI Server login
    /// </summary>
    public class MLogon_Info
    {
        public string DataBaseServer { get; set; }
        public string DataBaseName { get; set; }
        /// <summary>
        /// The example program never sets DataBaseType, Language or LicenseServer, so they stay
        /// null in the object it passes to DIServerBase.Login.
        /// </summary>
        public string DataBaseType { get; set; }
        public string DataBaseUserName { get; set; }
        public string DataBasePassword { get; set; }
        public string CompanyUserName { get; set; }
        public string CompanyPassword { get; set; }
        public string Language { get; set; }
        public string LicenseServer { get; set; }
    }

    /// <summary>
    /// Fields of a business partner
    /// </summary>
    public class MBusinessParter_Info
    {
        public string CardCode { get; set; }
        public string CardName { get; set; }
        public string CardForeignName { get; set; }
        public string GroupCode { get; set; }
        public string Address { get; set; }
        public string ZipCode { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax { get; set; }
        public string ContactPerson { get; set; }
        public string EmailAddress { get; set; }
        public string Currency { get; set; }
        public string Notes { get; set; }
        public string FreeText { get; set; }
    }

    /// <summary>
    /// Fields of a system user
    /// </summary>
    public class MUser_Info
    {
        public string InternalKey { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        /// <summary>
        /// Kept as free text, so nothing here limits it to a flag value.
        /// </summary>
        public string Superuser { get; set; }
        public string eMail { get; set; }
        public string MobilePhoneNumber { get; set; }
        public string Defaults { get; set; }
        public string FaxNumber { get; set; }
        public string Department { get; set; }
        public string Branch { get; set; }
    }
}
