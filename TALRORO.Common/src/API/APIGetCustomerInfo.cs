/*
 * Asks the server to refresh the signed-in customer's details. When the server answers with status
 * 0, it replaces WellaNoSystem.Instance.Customer with a Customers object built from the RETURN_*
 * fields. The FuncResult<bool> received from the request is adjusted and passed to ActionCallback,
 * so callers learn only success or failure and must read the customer from WellaNoSystem.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using System.Security.Cryptography;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APIGetCustomerInfo : APIBase<bool>
    {
        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_GetCustomerInfo, false);
            string query = "action=refresh";
            BeginSendRequest(url, query, null, null, null);
        }

        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            if (fRet.Result == true)
            {
                string strStatus = "";
                if (mapResults.TryGetValue("RETURN_STATUS", out strStatus))
                {
                    // The status is parsed before it is compared, so a non-numeric value throws
                    // instead of reaching the failure branch.
                    fRet.status = int.Parse(strStatus);
                    // Every non-zero status is reported with the API.NotLogOn text, whatever the
                    // server sent as its own description.
                    if (strStatus != "0")
                    {
                        fRet.Result = false;
                        fRet.Description = DictUtil.GetResource("API.NotLogOn");
                    }
                    else
                    {
                        // CustomerID and ParentID are converted with StringUtil.StrToLong; every
                        // other field, including the state and country ids, is stored as the raw
                        // string.
                        WellaNoSystem.Instance.Customer = new Customers()
                        {
                            CustomerID = StringUtil.StrToLong(mapResults["RETURN_CUSTOMERID"]),
                            Username = mapResults["RETURN_USERNAME"],
                            Password = mapResults["RETURN_PASSWORD"],
                            EmailAddress = mapResults["RETURN_EMAIL"],
                            FirstName = mapResults["RETURN_FIRSTNAME"],
                            LastName = mapResults["RETURN_LASTNAME"],
                            AddressLine1 = mapResults["RETURN_ADDRESSLINE1"],
                            AddressLine2 = mapResults["RETURN_ADDRESSLINE2"],
                            City = mapResults["RETURN_CITY"],
                            Stated = mapResults["RETURN_STATEID"],
                            Zip = mapResults["RETURN_ZIP"],
                            CountryID = mapResults["RETURN_COUNTRYID"],
                            HomePhoneNumber = mapResults["RETURN_HOMEPHONENUMBER"],
                            CellPhoneNumber = mapResults["RETURN_CELLPHONENUMBER"],
                            ReferalID = mapResults["RETURN_REFERALID"],
                            UserType = mapResults["RETURN_USERTYPE"],
                            ParentID = StringUtil.StrToLong(mapResults["RETURN_PARENTID"])
                        };
                    }
                }
                else
                {
                    // A reply without RETURN_STATUS is reported as a generic API.Error failure.
                    fRet.Result = false;
                    fRet.Description = DictUtil.GetResource("API.Error");
                }
            }

            if (ActionCallback != null)
                ActionCallback(fRet);
        }
    }
}
