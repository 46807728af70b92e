/*
 * Fetches the account's storage, download and cash figures and delivers them as an AccountBalance
 * through ActionCallback. SendRequestToServer posts action=refresh with the quick flag.
 * EndRequestToServer reads RETURN_STATUS and, when it is 0, parses five fields of the reply with
 * StringUtil into a new AccountBalance.
 */
using System;
using TALRORO.Common.DataAccess;
using TALRORO.Common.Util;
using Zenvivan.Common.Util;

namespace TALRORO.Common.API
{
    public class APIGetAccountBalance : APIBase<AccountBalance>
    {
        private bool quick;

        public APIGetAccountBalance(bool quickSet)
        {
            this.quick = quickSet;
        }
        public override void SendRequestToServer()
        {
            string url = GetBaseUrlWithSessionID(APIURLsPool.API_GetAccountBalance, false);
            // A bool formats as "True" or "False", so quick set to true sends
            // action=refresh&quick=True.
            string param = string.Format("action=refresh&quick={0}", this.quick);
            BeginSendRequest(url, param);
        }
        protected override void EndRequestToServer(FuncResult<bool> fRet)
        {
            FuncResult<AccountBalance> fBalanceResult = new FuncResult<AccountBalance>();
            if (fRet.Result)
            {
                string value = "";
                if (this.mapResults.TryGetValue("RETURN_STATUS", out value))
                {
                    fBalanceResult.status = int.Parse(value);
                    fRet.status = int.Parse(value);
                    if (value.Equals("0"))
                    {
                        // On status 0 all five RETURN_ keys are read with the indexer, so every
                        // one of them is expected in the reply. CustomerID and
                        // UsedMaxdownloadBytes are left at 0.
                        AccountBalance cb = new AccountBalance();
                        cb.Maxspace = StringUtil.StrToLong(this.mapResults["RETURN_MAXSPACE"]);
                        cb.FileSpaceUsed = StringUtil.StrToLong(this.mapResults["RETURN_FILESPACEUSED"]);
                        cb.CashBalance = StringUtil.StrToDouble(this.mapResults["RETURN_CASHBALANCE"]);
                        cb.MaxdownloadBytes = StringUtil.StrToLong(this.mapResults["RETURN_MAXDOWNLOADBYTES"]);
                        cb.UsedDownloadBtye = StringUtil.StrToLong(this.mapResults["RETURN_USEDDOWNLOADBYTES"]);
                        fBalanceResult.Result = true;
                        fBalanceResult.ObjValue = cb;
                    }
                    else
                    {
                        // Every non-zero status is reported as not logged on, and the base result
                        // is also set to false.
                        fRet.Result = false;
                        fBalanceResult.Result = false;
                        fBalanceResult.Description = DictUtil.GetResource("API.NotLogOn");
                    }
                }
                else
                {
                    fBalanceResult.Result = false;
                    fBalanceResult.Description = DictUtil.GetResource("API.Error");
                }
            }
            else
            {
                fBalanceResult.Result = false;
                fBalanceResult.Description = fRet.Description;
            }
            if (this.ActionCallback != null)
            {
                this.ActionCallback(fBalanceResult);
            }
        }
    }
}
