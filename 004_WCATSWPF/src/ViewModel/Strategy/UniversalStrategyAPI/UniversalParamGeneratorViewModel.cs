/*
 * View model for a dialog that turns a strategy's parameter editor into one parameter string and
 * copies it to the clipboard. The constructor creates an empty editor view model for the chosen
 * strategy type. It also starts a half-second DispatcherTimer whose ticks rebuild the string, so
 * the displayed text follows the user's edits; closing the dialog stops the timer. A converter
 * chosen by type builds the string, and for algorithm orders it is reshaped so the algorithm ID
 * comes first.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 统一策略参数配置内容界面
    /// </summary>
    public class UniversalParamGeneratorViewModel : CloseableViewModel
    {
        /// <summary>
        /// 策略类型
        /// </summary>
        public StrategyType Type { get; set; }
        /// <summary>
        /// 功能类型
        /// </summary>
        public FunctionType FuncType { get; set; }

        /// <summary>
        /// Holds the last generated text; the setter notifies only when the value differs, so
        /// unchanged ticks do not refresh the binding.
        /// </summary>
        private string _UniversalStrategyParam = string.Empty;
        /// <summary>
        /// 统一参数结果
        /// </summary>
        public string UniversalStrategyParam
        {
            get
            {
                return _UniversalStrategyParam;
            }
            set
            {
                if (_UniversalStrategyParam != value)
                {
                    _UniversalStrategyParam = value;
                    OnPropertyChanged(nameof(UniversalStrategyParam));
                }
            }
        }

        private object _StrategyParamVM; //策略参数VM，根据不同类型，参数VM是不一样的，所以需要用object表示
        /// <summary>
        /// 策略参数VM
        /// </summary>
        public object StrategyParamVM
        {
            get
            {
                return _StrategyParamVM;
            }
            // The setter is private, so the editor is created once, in the constructor, for the
            // type given there.
            private set
            {
                if (_StrategyParamVM != value)
                {
                    _StrategyParamVM = value;
                    OnPropertyChanged(nameof(StrategyParamVM));
                }
            }
        }

        private ICommand _CopyCommand;
        /// <summary>
        /// 一键复制生成的统一参数内容的命令
        /// </summary>
        public ICommand CopyCommand
        {
            get
            {
                if (_CopyCommand == null)
                {
                    _CopyCommand = new RelayCommand(param =>
                    {
                        // The text is regenerated here rather than read from the property, so a
                        // copy made between timer ticks includes the latest edits. If any step
                        // throws, the later steps are skipped, nothing is shown and the dialog
                        // stays open.
                        try
                        {
                            UniversalStrategyParam = GenerateStrategyParam();
                            Clipboard.SetText(UniversalStrategyParam);
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ParameterIsCopiedToClipboard"), ResourcesHelper.GetResource("Res_Remind"));
                            CloseCommand.Execute(null);//复制成功后，关闭界面
                        }
                        catch (Exception ex)
                        {
                        }
                    });
                }
                return _CopyCommand;
            }
        }

        /// <summary>
        /// 定时器
        /// </summary>
        private DispatcherTimer _Timer = new DispatcherTimer();
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">策略类型</param>      
        public UniversalParamGeneratorViewModel(StrategyType type, FunctionType funcType = FunctionType.UniversalStrategy)
        {
            // The closing request stops the timer, so ticks do not keep regenerating text for a
            // closed dialog.
            RequestClosing += UniversalParamGenerator_RequestClosing;
            Type = type;
            FuncType = funcType;
            // The editor's concrete class differs by strategy type, which is why the private
            // GenerateStrategyParam casts it back per case.
            StrategyParamVM = StrategyUtils.CreateEmptyParamVM(Type);
            _Timer.Tick += _Timer_Tick;
            _Timer.Interval = TimeSpan.FromSeconds(0.5); //设置定时间隔为500毫秒;
            _Timer.IsEnabled = true;//启动定时器
            _Timer.Start(); //启动定时器
        }

        private void UniversalParamGenerator_RequestClosing(object sender, EventArgs e)
        {
            if (_Timer != null)
            {
                _Timer.Stop();
            }
        }

        /// <summary>
        /// Reorders an algorithm parameter string: the algorithm ID entry is pulled out and put
        /// first, then a comma, then the remaining pairs joined by DicToString with '=' inside a
        /// pair and ';' between pairs. An ID X with pairs a=1 and b=2 becomes X, a comma, then
        /// those two pairs. Blank input, a null parse result or a missing ID key all give an empty
        /// string.
        /// </summary>
        public string GenerateStrategyParam(string AlgoParamString)
        {
            if (AlgoParamString.IsNullOrEmptyOrWhiteSpace() == false)
            {
                Dictionary<string, string> d = UniversalUtils.ToDictionary(AlgoParamString);

                if (d != null && d.ContainsKey(UniversalUtils._AlgoIDKey))
                {
                    string algoID = d[UniversalUtils._AlgoIDKey];
                    // The ID is removed before joining so it does not appear twice.
                    d.Remove(UniversalUtils._AlgoIDKey);
                    return algoID + "," + WHelper.DicToString(d, ";", "=");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 定时处理
        /// </summary>
        private void _Timer_Tick(object sender, EventArgs e)
        {
            // DispatcherTimer ticks on the dispatcher thread, so the editor is read and the bound
            // property set without cross-thread marshalling.
            UniversalStrategyParam = GenerateStrategyParam();
        }

        /// <summary>
        /// 根据界面输入的数据，生成策略参数
        /// </summary>
        /// <returns></returns>
        private string GenerateStrategyParam()
        {
            switch (Type)
            {
                case StrategyType.Alog:
                    {
                        string AlgoParam = UniversalUtils.FromAlgoParam(StrategyParamVM as AlgoParamViewModel);
                        // Only algorithm orders get the ID-first form; other function types keep
                        // the converter's output as is.
                        if (FuncType == FunctionType.AlgoOrder)
                        {
                            AlgoParam = this.GenerateStrategyParam(AlgoParam);
                        }
                        return AlgoParam;
                    }
                case StrategyType.Buy_ScanOrder:
                // Buy and sell scan orders share one editor class and converter.
                case StrategyType.Sell_ScanOrder:
                    {
                        return UniversalUtils.FromSPParam(StrategyParamVM as SPParam);
                    }
                case StrategyType.SingleOrder:
                    {
                        return UniversalUtils.FromSingleOrderParam(StrategyParamVM as SingleOrderStrategyParamViewModel);
                    }
                default:
                    {
                        // Any other type produces an empty string, which the timer then displays.
                        return string.Empty;
                    }
            }
        }
    }
}
