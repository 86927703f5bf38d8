/*
 * Builds TWAP algorithm orders from the trade ticket. The constructor creates a parameter set and
 * filters its algorithm list to TWAP alone. A command shows those parameters in a modal dialog for
 * editing. Validation adds the parameters' own validity to the base checks. Submit copies the
 * account, symbol, side, quantity and the parameters into a new AlgoInstanceViewModel. It then
 * registers that instance with the strategy factory, starts it, and reports completion.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 算法单交易ViewModel类
    /// </summary>
    public class AlgoOrderViewModel : OrderViewModel
    {
        /// <summary>
        /// 上次设置的算法参数
        /// </summary>
        public AlgoParamViewModel AlgoParam { get; set; }

        public AlgoOrderViewModel()
        {
            AlgoParam = new AlgoParamViewModel(null);
            // GetDefaultView returns the default view for AlgoInfoSource, so the filter set on the
            // next line applies to every binding that uses that default view.
            var algoInfoViewSrc = System.Windows.Data.CollectionViewSource.GetDefaultView(AlgoParam.AlgoInfoSource);
            //算法单只支持TWAP
            algoInfoViewSrc.Filter = item => (item as DataModel.ModelAlgoInfo).Key == "TWAP";
            // Preselects TWAP so the ticket starts on the only algorithm the filter leaves
            // visible.
            AlgoParam.SelectAlgoByID("TWAP", false);
        }

        /// <summary>
        /// 设置算法参数
        /// </summary>
        private ICommand _SetAlgoParamCommand;
        public ICommand SetAlgoParamCommand
        {
            get
            {
                if (_SetAlgoParamCommand == null)
                {
                    // The command is created on first access and cached in the field; it can
                    // always execute.
                    _SetAlgoParamCommand = new Common.RelayCommand(
                        param =>
                        {
                            DefaultWindow showDlg = new DefaultWindow()
                            {
                                Title = ResourcesHelper.GetResource("Res_SettingAlgorithmParameters"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = Application.Current.MainWindow,
                                Content = AlgoParam,
                                ContentTemplate = Application.Current.Resources["_AlgoParamDialog"] as DataTemplate,
                                Width = 600,
                                Height = 600,
                            };
                            // The dialog has no buttons of its own wired here; it closes when the
                            // parameter view model raises RequestClose, or through the window
                            // itself.
                            AlgoParam.RequestClose += (a, b) =>
                            {
                                showDlg.Close();
                            };
                            // ShowDialog blocks until the dialog closes, and edits land directly
                            // in AlgoParam because it is the window's content.
                            showDlg.ShowDialog();
                        },
                        param => true);
                }
                return _SetAlgoParamCommand;
            }
        }

        public override bool IsValide
        {
            get
            {
                // The order is valid only if both the base ticket checks and the selected
                // algorithm's parameters pass.
                return base.IsValide && AlgoParam.IsValid;
            }
        }

        /// <summary>
        /// 返回是否需要价格.
        /// </summary>
        public override bool IsNeedPriceValue()
        {
            // Algorithm orders never ask the user for a price, whatever the side or symbol.
            return false;
        }

        protected override bool Submit()
        {
            AlgoInstanceViewModel algoInstance = new AlgoInstanceViewModel();

            algoInstance.Account = this.Account;
            algoInstance.AccountType = this.AcctType;

            algoInstance.SymbolFull = this.Symbol;
            algoInstance.TradeSide = this.TradeSide;
            // An explicit cast to long truncates any fractional part, for example 150.7 becomes
            // 150.
            algoInstance.TargetQty = (long)this.AmountValue;
            // The instance gets its own parameter object, so it does not share the ticket's
            // AlgoParam or its InputParam list.
            algoInstance.AlgoParam = new AlgoParamViewModel(null);
            CopyAlgoParam(this.AlgoParam, algoInstance.AlgoParam);

            // The instance is registered with the factory before its operation command runs.
            StrategyViewModelFactory.GetInstance().AddStrategy(algoInstance);
            algoInstance.OperationCommand.Execute(null);

            // Success is reported as soon as the operation command has been invoked; Submit then
            // returns true.
            SubComplete(null, ResourcesHelper.GetResource("Res_TheAlgorithmHasBeenStartedPleaseCheckTheExecutionOfTheAlgorithm"));

            return true;
        }

        /// <summary>
        /// The algorithm is selected first and InputParam is cleared afterwards, so the target list
        /// ends up holding exactly one Copy() of each source entry, whatever selecting placed
        /// there.
        /// </summary>
        private void CopyAlgoParam(AlgoParamViewModel source, AlgoParamViewModel target)
        {
            target.SelectAlgoByID(source.AlgoId, false);
            target.InputParam.Clear();
            target.InputParam.AddRange(source.InputParam.Select(x => x.Copy()).ToList());
        }
    }
}
