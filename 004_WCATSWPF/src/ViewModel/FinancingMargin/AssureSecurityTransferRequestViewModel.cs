/*
 * Bindable request for one collateral transfer. The batch view model builds one per CSV row and
 * passes it to FinancingSecuritiesRequestManage.AssureSecurityTransferTask. Every setter raises a
 * change notification only when the value actually changes, and EntrustBSText is computed from the
 * EntrustBs code on each read.
 */
namespace WCATSWPF.ViewModel.FinancingMargin;

using System.ComponentModel.DataAnnotations;
using WCATSWPF.Common.Commands;

public class AssureSecurityTransferRequestViewModel : BaseViewModel
{
    /// <summary>
    /// RequestId, CatsAcct and CatsToken are not assigned when the batch view model builds a
    /// request.
    /// </summary>
    private string requestId;  // 申请Id
    private string catsAcct; // 两融账户
    private string catsToken; // token
    private string account; // 资金账号
    private string accountType; // "资金账号类型

    private string stockAccountType; // "普通账号类型
    private string stockAccount; // 股东账号

    private string symbol; // "代码
    /// <summary>
    /// Stored as a double, while the CSV row holds an int; the batch view model's assignment widens
    /// the value implicitly, so 500 becomes 500.0.
    /// </summary>
    private double entrustAmount; // "数量
    private string entrustBs; // 1-担保证券提交 2-担保证券返还

    public string RequestId
    {
        get => requestId;
        set
        {
            if(requestId != value)
            {
                requestId = value;
                OnPropertyChanged(nameof(RequestId));
            }
        }
    }

    public string CatsAcct
    {
        get => catsAcct;
        set
        {
            if(catsAcct != value)
            {
                catsAcct = value;
                OnPropertyChanged(nameof(CatsAcct));
            }
        }
    }

    public string CatsToken
    {
        get => catsToken;
        set
        {
            if(catsToken != value)
            {
                catsToken = value;
                OnPropertyChanged(nameof(CatsToken));
            }
        }
    }

    public string Account
    {
        get => account;
        set
        {
            if(account != value)
            {
                account = value;
                OnPropertyChanged(nameof(Account));
            }
        }
    }

    public string AccountType
    {
        get => accountType;
        set
        {
            if(accountType != value)
            {
                accountType = value;
                OnPropertyChanged(nameof(AccountType));
            }
        }
    }

    public string StockAccountType
    {
        get => stockAccountType;
        set
        {
            if(stockAccountType != value)
            {
                stockAccountType = value;
                OnPropertyChanged(nameof(StockAccountType));
            }
        }
    }

    public string StockAccount
    {
        get => stockAccount;
        set
        {
            if(stockAccount != value)
            {
                stockAccount = value;
                OnPropertyChanged(nameof(StockAccount));
            }
        }
    }

    public string Symbol
    {
        get => symbol;
        set
        {
            if(symbol != value)
            {
                symbol = value;
                OnPropertyChanged(nameof(Symbol));
            }
        }
    }

    public double EntrustAmount
    {
        get => entrustAmount;
        set
        {
            if(entrustAmount != value)
            {
                entrustAmount = value;
                OnPropertyChanged(nameof(EntrustAmount));
            }
        }
    }

    public string EntrustBs
    {
        get => entrustBs;
        set
        {
            if(entrustBs != value)
            {
                entrustBs = value;
                OnPropertyChanged(nameof(EntrustBs));
            }
        }
    }

    /// <summary>
    /// Starts as an empty string rather than null. The batch view model overwrites it, along with
    /// StockAccount, from the seat lookup only for A5 credit accounts, so other requests keep it
    /// empty.
    /// </summary>
    private string seatNo = string.Empty;
    public string SeatNo
    {
        get => seatNo;
        set
        {
            if (seatNo != value)
            {
                seatNo = value;
                OnPropertyChanged(nameof(SeatNo));
            }
        }
    }

    /// <summary>
    /// Maps code "1" and code "2" to localized texts; null or any other code gives an empty string.
    /// </summary>
    public string EntrustBSText
    {
        get {
            string txt = string.Empty;

            switch (EntrustBs)
            {
                case "1":
                    txt = ResourcesHelper.GetResource("Res_SecuredSecuritiesSubmission");
                    break;
                case "2":
                    txt = ResourcesHelper.GetResource("Res_SecuredSecuritiesReturn");
                    break;
            }
            return txt;
        }
    }

}
