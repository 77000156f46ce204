/*
 * Plain data object for a contact message: each field is a settable string, and ContactInfoManager
 * wraps an instance in a ContactInfoTransport before sending it.
 */
namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Nothing here validates or defaults any field, so each stays null unless a caller sets it.
    /// </summary>
    public class ContactInfo
    {
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Streetnr { get; set; }
        public string Street { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string SerialNumber { get; set; }
        public string Comment { get; set; }
        public string Lang { get; set; }
    }
}
