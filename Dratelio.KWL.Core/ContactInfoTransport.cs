/*
 * Flattens a ContactInfo into a JSON-serializable object with one public string property per
 * field, copied once at construction.
 */
using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Transport object for transmitting contact infos
    /// </summary>
    public class ContactInfoTransport
    {
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Streetnr { get; set; }
        public string Street { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Serialnumber { get; set; }
        public string Comment { get; set; }
        public string Lang { get; set; }

        /// <summary>
        /// The only constructor needs a ContactInfo, and a null info throws NullReferenceException
        /// on the first read; SerialNumber is copied into the differently cased Serialnumber
        /// property.
        /// </summary>
        public ContactInfoTransport(ContactInfo info)
        {
            Surname = info.Surname;
            Name = info.Name;
            Streetnr = info.Streetnr;
            Street = info.Street;
            Postcode = info.Postcode;
            City = info.City;
            Email = info.Email;
            Phone = info.Phone;
            Serialnumber = info.SerialNumber;
            Comment = info.Comment;
            Lang = info.Lang;
        }

    }
}
