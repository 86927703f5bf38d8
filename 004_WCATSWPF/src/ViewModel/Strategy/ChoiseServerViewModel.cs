/*
 * Backs a server-selection dialog over copies of the given host list. The constructor finds the
 * entry matching the starting host by addresses and ports and selects it. Confirming raises
 * SelectionChangedEvent with the starting and chosen hosts only when the selection differs and, if
 * NeedConfirm is set, the user answers Yes. On first load each host copy is pinged in the
 * background, and its round-trip texts are written back to it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy
{
    public class ChoiseServerViewModel : CloseableViewModel
    {
        #region Properties
        private ICommand _ConfirmCommand;

        public event Action PreConfirmEvent;
        public event Action<CATSServerHostInfo, CATSServerHostInfo> SelectionChangedEvent;
        public ICommand ConfirmCommand
        {
            get
            {
                if(_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        if (IsSelectionChanged)
                        {
                            // With NeedConfirm set, any answer other than Yes leaves the dialog
                            // open and raises nothing.
                            if (!NeedConfirm || MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_YouSureToChangeAccessService"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, true, false) == System.Windows.MessageBoxResult.Yes)
                            {
                                // 确定更改指定中心
                                SelectionChangedEvent?.Invoke(InitServerHost, SelectServerHost);

                                CloseCommand.Execute(null);
                            }
                        }
                        else
                        {
                            // 没有改变
                            CloseCommand.Execute(null);
                        }
                    },
                    param => true);
                }
                return _ConfirmCommand;
            }
        }


        private CATSServerHostInfo _SelectServerHost;
        public CATSServerHostInfo SelectServerHost
        {
            get => _SelectServerHost;
            set
            {
                if (_SelectServerHost != value)
                {
                    _SelectServerHost = value;
                    OnPropertyChanged(nameof(SelectServerHost));
                }
            }
        }

        public CATSServerHostInfo InitServerHost { get; private set; }

        /// <summary>
        /// InitServerHost is taken from HostInfos itself, so choosing that same entry again counts
        /// as unchanged. A null starting host makes any non-null choice a change.
        /// </summary>
        public bool IsSelectionChanged => SelectServerHost != InitServerHost;

        public bool NeedConfirm { get; private set; } = false;

        public ObservableCollection<CATSServerHostInfo> HostInfos { get; private set; } = new ObservableCollection<CATSServerHostInfo>();

        #endregion

        #region Ctor
        public ChoiseServerViewModel(List<CATSServerHostInfo> hostinfos, CATSServerHostInfo initHost, bool needConfirm = false)
        {
            NeedConfirm = needConfirm;
            // Hosts are copied, so ping results written later go to these copies and not to the
            // caller's objects. A null list yields an empty collection.
            HostInfos.AddRange(hostinfos?.Select(x => CopyFrom(x)) ?? new List<CATSServerHostInfo>());
            // 如果是跟随客户端的，InitHost可能不能直接EQUAL，所以只能做筛选
            if(initHost != null)
            {
                // Matches only on the two server addresses and ports, ignoring Desc and the timing
                // fields. With no match, or a null initHost, both InitServerHost and the selection
                // stay null.
                InitServerHost = HostInfos.FirstOrDefault(x => x.HQServer == initHost.HQServer
                                                            && x.HQPort == initHost.HQPort
                                                            && x.TradeServer == initHost.TradeServer
                                                            && x.TradePort == initHost.TradePort);
            }
            SelectServerHost = InitServerHost;
        }

        /// <summary>
        /// Copies the four address fields, Desc and both round-trip texts into a new instance.
        /// </summary>
        private CATSServerHostInfo CopyFrom(CATSServerHostInfo host)
        {
            return new CATSServerHostInfo()
            {
                HQServer = host.HQServer,
                HQPort = host.HQPort,
                TradeServer = host.TradeServer,
                TradePort = host.TradePort,
                Desc = host.Desc,
                HqRoundtripTime = host.HqRoundtripTime,
                TradeRoundtripTime = host.TradeRoundtripTime
            };
        }
        #endregion

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            PingHost();
        }

        /// <summary>
        /// Starts one background task per host and returns without waiting for them. Each task runs
        /// four rounds with a 10 ms pause between rounds. Every round overwrites the previous
        /// texts, so the last completed round is what remains.
        /// </summary>
        public void PingHost()
        {
            try
            {
                var tasks = new List<Task>();
                foreach (var hostinfo in HostInfos)
                {
                    // Captures the current host for the closure, so each task writes only to its
                    // own entry.
                    var host = hostinfo;
                    var task = Task.Run(async () =>
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            // Each round pings the quote server and then the trade server. A
                            // status named TimedOut writes a fixed timeout label; any other status
                            // writes the round-trip time, so 12 becomes "12 ms".
                            var HQReply = await WHelper.PingHost(host.HQServer);
                            var TradeReply = await WHelper.PingHost(host.TradeServer);

                            // 行情服务器
                            if(string.Equals("TimedOut", HQReply.Status.ToString()))
                            {
                                host.HqRoundtripTime = "超时";
                            }
                            else
                            {
                                host.HqRoundtripTime = HQReply.RoundtripTime.ToString() + " ms";
                            }
                            // 交易服务器
                            if (string.Equals("TimedOut", TradeReply.Status.ToString()))
                            {
                                host.TradeRoundtripTime = "超时";
                            }
                            else
                            {
                                host.TradeRoundtripTime = TradeReply.RoundtripTime.ToString() + " ms";
                            }

                            Thread.Sleep(10);
                        }
                    });
                    tasks.Add(task);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
