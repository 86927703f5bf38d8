/*
 * Runs a login diagnostic on a background task started by the constructor, appending every step to
 * ShootingText for display. It resolves the trade and market server addresses, either from
 * configured global settings or from a lookup for the account. It then tries a TCP connection to
 * each server and ends with advice chosen by whether either attempt failed.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel;

public class LoginTroubleShooting : CloseableViewModel {

  public string LastErrorMsg { get; set; }
  
  public string CATSAcct { get; set; }

  private string _ShootingText = string.Empty;

  public string ShootingText {
    get => _ShootingText;
    set {
      if (_ShootingText != value) {
        _ShootingText = value;
        OnPropertyChanged(nameof(ShootingText));
      }
    }
  }

  private string? trdSvrIP = "";
  private string? mdSvrIP = "";
  private int trdSvrPort;
  private int mdSvrPort;

  private bool isSysNormal = true;

  public LoginTroubleShooting() {
    // The diagnostic runs on its own task, so the Sleep calls pause only that task and not the
    // constructor's caller.
    Task.Factory.StartNew(() => {
      Log("======================================");
      Log(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") ?? "");
      Log(ResourcesHelper.GetResource("Res_YouHaveEncounteredSomeProblemsWhileLoggingInWeAreInvestigating"));
      Log(ResourcesHelper.GetResource("Res_CatsAccountEntered", WordsType.COLON) + " " + CATSAcct);
      Log(ResourcesHelper.GetResource("Res_ErrorPrompt", WordsType.COLON) + " " + LastErrorMsg);
      Log("\r\n======================================");

      Log(ResourcesHelper.GetResource("Res__1TestToObtainAccessServerInformation_Ellipsis"));

      Thread.Sleep(500);
      List<CATSServerHostInfo> lstHostInfo;
      int nResultIndex = 0;
      string sErrorMsg;

      // Configured addresses are used only when all four settings are non-blank; otherwise the
      // account lookup supplies a list and the index of the entry to use.
      if (!GlobalHelper.GetInstance().TradeServerAddr.IsNullOrEmptyOrWhiteSpace() 
          && !GlobalHelper.GetInstance().TradeServerPort.IsNullOrEmptyOrWhiteSpace()
          && !GlobalHelper.GetInstance().HQServerAddr.IsNullOrEmptyOrWhiteSpace()
          && !GlobalHelper.GetInstance().HQServerPort.IsNullOrEmptyOrWhiteSpace()) {
        lstHostInfo = [new () {
          TradeServer = GlobalHelper.GetInstance().TradeServerAddr,
          TradePort = GlobalHelper.GetInstance().TradeServerPort,
          HQServer = GlobalHelper.GetInstance().HQServerAddr,
          HQPort = GlobalHelper.GetInstance().HQServerPort
        }];
      }
      else {
        // If the lookup fails, its error message is logged and the diagnostic ends with no
        // connection tests and no closing advice.
        if (!WHelper.GetCatsServerHostInfos(CATSAcct, out lstHostInfo, out nResultIndex, out sErrorMsg)) {
          Log(sErrorMsg);
          return;
        }
      }

      // With configured settings, nResultIndex stays 0, which selects the single entry built
      // above.
      var hostInfo = lstHostInfo[nResultIndex];
      trdSvrIP = hostInfo.TradeServer;
      // ToInt is given -1; a port of -1 is out of range for Socket.Connect, which then throws and
      // is logged as a failed connection.
      trdSvrPort = hostInfo.TradePort.ToInt(-1);
      mdSvrIP = hostInfo.HQServer;
      mdSvrPort = hostInfo.HQPort.ToInt(-1);

      Log($"{ResourcesHelper.GetResource("Res_AcquisitionComplete")}. trd:{trdSvrIP}:{trdSvrPort}, md:{mdSvrIP}:{mdSvrPort}");
      Log("\r\n======================================");

      Log(ResourcesHelper.GetResource("Res__2CheckTheConnectionQualityOfCatsServer_Ellipsis"));
      Thread.Sleep(500);
      CheckServerConnection();
      Thread.Sleep(500);

      Log("\r\n======================================");
      // isSysNormal stays true only if both connection attempts succeeded, and it chooses which
      // closing advice is logged.
      if (isSysNormal) {
        Log(ResourcesHelper.GetResource("Res_TheDetectionIsCompleteIfTheLoginProcessPromptsOtherErrorsSuchAs") + 
          ResourcesHelper.GetResource("Res__1PleaseTryToDisable360AndOtherMonitoringSoftwareOrJoinThe") + 
          ResourcesHelper.GetResource("Res_PleaseInformTheCatsTeamToConfirmWhetherTheBackgroundComponents"));
      }
      else {
        Log(ResourcesHelper.GetResource("Res_PleaseFeedBackTheAboveTestResultsToTheCatsTeamViaBusiness"));
      }
    });
  }

  /// <summary>
  /// Each IPv4 server is tried separately, so a failure on the trade server still lets the market
  /// test run; either failure clears isSysNormal. Connect blocks until it succeeds or throws.
  /// </summary>
  private void CheckServerConnection() {
    Socket socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    try {
      Log(ResourcesHelper.GetResource("Res_TryingToConnectToTheTransactionServer_Ellipsis"));
      socketSend.Connect(trdSvrIP, trdSvrPort);
      Log(ResourcesHelper.GetResource("Res_OKTheTransactionServerIsConnectedNormally"));
    }
    catch (Exception ex) {
      isSysNormal = false;
      Log("[FAIL]" + ResourcesHelper.GetResource("Res_TransactionServerConnectionFailed", WordsType.EXCEPTION) + ex.Message);
    }
      
    socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    try {
      Log(ResourcesHelper.GetResource("Res_TryToConnectToTheMarketServer_Ellipsis"));
      socketSend.Connect(mdSvrIP, mdSvrPort);
      Log(ResourcesHelper.GetResource("Res_OKTheQuotationServerIsConnectedNormally"));
    }
    catch (Exception ex) {
      isSysNormal = false;
      Log("[FAIL]" + ResourcesHelper.GetResource("Res_QuotationServerConnectionFailure", WordsType.EXCEPTION) + ex.Message);
    }
  }

  /// <summary>
  /// Each message becomes one CRLF-terminated line, and every append goes through the ShootingText
  /// setter, which raises its change notification.
  /// </summary>
  private void Log(string msg) {
    ShootingText += msg + "\r\n";
  }
}
