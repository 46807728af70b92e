/*
 * Describes a customer account: identity, contact and address details, an account-type code and an
 * attached AccountBalance. Nearly every member is plain storage. The logic sits in three places.
 * CellPhoneNumber replaces an empty string with "none". IsLogon treats a positive CustomerID as a
 * logged-on user. UserTypeFullDescription turns the one-letter type code into a display label.
 */
using System;
using TALRORO.Common.DataAccess;

namespace TALRORO.Common.DataAccess
{
    public class Customers
    {
        private long customerID;
        private string username;
        private string password;
        private string emailAddress;
        private long parentID;
        private string firstName;
        private string lastName;
        private string addressLine1;
        private string addressLine2;
        private string city;
        private string stated;
        private string zip;
        private string countryID;

        private string homePhoneNumber;
        private string cellPhoneNumber;

        private long site;
        private string userType;
        private string referalID;


        /// <summary>
        /// The balance object is held by reference; this class neither creates nor copies it, so it
        /// stays null until one is assigned.
        /// </summary>
        private AccountBalance acctBalance;

        public long CustomerID
        {
            get { return this.customerID; }
            set { this.customerID = value; }
        }
        public string Username
        {
            get { return this.username; }
            set { this.username = value; }
        }
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }
        public string EmailAddress
        {
            get { return this.emailAddress; }
            set { this.emailAddress = value; }
        }
        public long ParentID
        {
            get { return this.parentID; }
            set { this.parentID = value; }
        }
        public string FirstName
        {
            get { return this.firstName; }
            set { this.firstName = value; }
        }
        public string LastName
        {
            get { return this.lastName; }
            set { this.lastName = value; }
        }
        public string AddressLine1
        {
            get { return this.addressLine1; }
            set { this.addressLine1 = value; }
        }
        public string AddressLine2
        {
            get { return this.addressLine2; }
            set { this.addressLine2 = value; }
        }
        public string City
        {
            get { return this.city; }
            set { this.city = value; }
        }
        public string Stated
        {
            get { return this.stated; }
            set { this.stated = value; }
        }
        public string Zip
        {
            get { return this.zip; }
            set { this.zip = value; }
        }
        public string CountryID
        {
            get { return this.countryID; }
            set { this.countryID = value; }
        }
        public string HomePhoneNumber
        {
            get { return this.homePhoneNumber; }
            set { this.homePhoneNumber = value; }
        }
        public string CellPhoneNumber
        {
            // Only the empty string is replaced, and null is returned as null. The stored value
            // itself is unchanged, so setting "" and then reading gives "none".
            get { return this.cellPhoneNumber==""?"none":this.cellPhoneNumber; }
            set { this.cellPhoneNumber = value; }
        }
        public long Site
        {
            get { return this.site; }
            set { this.site = value; }
        }
        public string UserType
        {
            get { return this.userType; }
            set { this.userType = value; }
        }
        public string ReferalID
        {
            get { return this.referalID; }
            set { this.referalID = value; }
        }

        public AccountBalance AcctBalance
        {
            get
            {
                return this.acctBalance;
            }
            set
            {
                this.acctBalance = value;
            }
        }

        public bool IsLogon()
        {
            // CustomerID starts at 0, so a new instance reports false until an ID above zero is
            // assigned. Negative IDs also count as not logged on.
            return this.CustomerID > 0;
        }
        public string UserTypeFullDescription
        {
            get
            {
                // The code is compared case-sensitively against ten letters, so "f" or any
                // unlisted value returns "Error". A null userType throws NullReferenceException at
                // the first Equals call.
                string save = "Error";
                if (this.userType.Equals("F"))
                {
                    save = "Free User";
                }
                else if (this.UserType.Equals("P"))
                {
                    save = "Paid User";
                }
                else if (this.userType.Equals("T"))
                {
                    save = "True User";
                }
                else if (this.userType.Equals("G"))
                {
                    save = "Free Groupe Member";
                }
                else if (this.userType.Equals("H"))
                {
                    save = "True Groupe Member";
                }
                else if (this.userType.Equals("I"))
                {
                    save = "Paid Groupe Member";
                }
                else if (this.userType.Equals("J"))
                {
                    save = "Free Sub Group Administrator";
                }
                else if (this.userType.Equals("K"))
                {
                    save = "True Sub Group Administrator";
                }
                else if (this.userType.Equals("L"))
                {
                    save = "Paid Sub Group Administrator";
                }
                else if (this.userType.Equals("V"))
                {
                    save = "Vendor Member";
                }

                return save;
            }
        }
    }
}
