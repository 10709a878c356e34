/*
 * Builds a printable address block with CRLF line breaks from a name, an optional contact and an
 * AddressModel: the name, Address1, optional Address2, a City line, then optional Phone and Fax
 * lines and a contact line after a blank line. The result is cut to at most 255 characters, even
 * mid-line.
 */
using System.Text;
using MELDADEX.Store.Core.EntityFramework.Models;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class FormatExtension
    {
        public static string Address(this string name, string contact, AddressModel address)
        {
            StringBuilder addr = new StringBuilder(name);

            addr.Append("\r\n");
            addr.Append(address.Address1);

            // Address2, State, Zip, Phone and Fax are read through Length, so they must be
            // non-null; only contact is null-checked.
            if (address.Address2.Length != 0)
            {
                addr.Append("\r\n");
                addr.Append(address.Address2);
            }

            // With State "S" and Zip "Z" the line reads "City, S Z"; with only Zip it reads "City,
            // Z"; with neither, just the city.
            StringBuilder postAddress = new StringBuilder(address.State);
            if (address.State.Length != 0 && address.Zip.Length != 0)
            {
                postAddress.Append(" ");
            }
            postAddress.Append(address.Zip);

            addr.Append("\r\n");
            addr.Append(address.City);

            if (postAddress.Length != 0)
            {
                addr.Append(", ");
                addr.Append(postAddress.ToString());
            }

            if (address.Phone.Length > 0)
            {
                addr.Append(string.Format("\r\nPhone: {0}", address.Phone));
            }

            if (address.Fax.Length > 0)
            {
                addr.Append(string.Format("\r\nFax: {0}", address.Fax));
            }

            if (contact != null && contact.Length != 0)
            {
                addr.Append(string.Format("\r\n\r\nContact: {0}", contact));
            }

            if (addr.Length > 255)
            {
                return addr.ToString().Substring(0, 255);
            }

            return addr.ToString();

        }
    }
}
