/*
 * Contract for a customer account, covering IDs, credentials, contact details and address fields.
 * Most members are read-write strings, including Cash, CountryID and SubGroupID, so those values
 * travel as text. CellPhoneNUmberView, UserTypeFullDescription and the IsGroupAdmin,
 * IsPaidAccount, IsFreeAccount and IsFreeServiceAccount flags are get-only, so callers cannot set
 * them through this interface, and IsLogon is its one method.
 */
using System;

namespace TALRORO.Common
{
    public interface ICustomers
    {
        long CustomerID { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        string EmailAddress { get; set; }

        string Cash { get; set; }

        long ParentID { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        string AddressLine1 { get; set; }

        string AddressLine2 { get; set; }

        string City { get; set; }

        string Stated { get; set; }

        string Zip { get; set; }

        string CountryID { get; set; }

        string HomePhoneNumber { get; set; }

        string CellPhoneNUmberView { get;}
        string CellPhoneNumber { get; set; }

        long Site { get; set; }

        string UserType { get; set; }

        string SubGroupID { get; set; }

        string URL { get; set; }

        bool IsGroupAdmin { get; }

        bool IsPaidAccount { get; }

        bool IsFreeAccount { get; }

        bool IsFreeServiceAccount { get; }

        string ReferalID { get; set; }

        string UserTypeFullDescription { get; }

        DateTime CreatedTime { get; set; }

        bool IsLogon();
    }
}
