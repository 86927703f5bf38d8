/*
 * Backs the force-close dialog for futures-versus-spot arbitrage positions named in
 * ToCloseArbitrageIds. It builds futures, ETF and other parameter objects for UseforType 2, fills
 * them from saved force-close defaults, and can save them back as new defaults. The force-close
 * command validates the futures and spot inputs, copies the parameters into a new FPC instance
 * model and runs that model's OperationCommand; it then raises DoCloseEvent and closes the dialog.
 */
using MessageBoxUtils;
using WCATSWPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbForceCloseViewModel: CloseableViewModel
    {

        public FutureStockArbFutureParam FutureParam { get; private set; }
        public FutureStockArbParam PairParam { get; private set; }

        public FutureStockArbOpenOtherParam OtherParam { get; private set; }

        private List<string> _ToCloseArbitrageIds;
        public List<string> ToCloseArbitrageIds
        {
            get
            {
                return _ToCloseArbitrageIds;
            }
            set
            {
                if(_ToCloseArbitrageIds != value)
                {
                    _ToCloseArbitrageIds = value;
                    OnPropertyChanged("ToCloseArbitrageIds");
                }
            }
        }


        /// <summary>
        /// Raised after a force close has been submitted, before the dialog closes.
        /// </summary>
        public event EventHandler DoCloseEvent;
        ICommand _DoForceCloseCommand = null;
        public ICommand DoForceCloseCommand
        {
            get
            {
                if (_DoForceCloseCommand == null)
                {
                    _DoForceCloseCommand = new RelayCommand((o) =>
                    {
                        
                        if (IsForceCloseInputCompleted())
                        {
                            
                            // The command parameter picks whether the instance starts at once:
                            // only the string "true" does; null or any other string gives false,
                            // and a non-string parameter throws on the cast.
                            if (DoForceClose(((string)o == "true") ? true : false))
                            {
                                if (DoCloseEvent != null)
                                {
                                    DoCloseEvent(this, new EventArgs());
                                }
                                CloseCommand.Execute("");
                            }
                        }                     
                       
                    }, (o) =>
                    {
                        return true;
                    });
                }
                return _DoForceCloseCommand;
            }
        }

        bool DoForceClose(bool start)
        {
            // IsBasket is set false before the branch below, so the ETF branch does the copying;
            // PairParam is built as an ETF parameter view model, so its cast to
            // FutureStockArbETFParam succeeds.
            FutureStockArbPCInstanceViewModel MyModel = new FutureStockArbPCInstanceViewModel(FutureStockArbInstanceType.FPC);

            MyModel.ArbitrageIds = ToCloseArbitrageIds;
            MyModel.IsBasket = false;

            //期货参数               
            FutureStockArbParamHelper.CopyFutureParam(this.FutureParam, MyModel.FutureParam);
            
            if (MyModel.IsBasket)
            {
                //股票参数
                FutureStockArbParamHelper.CopyBasketParam(this.PairParam as FutureStockArbBasketParam, MyModel.PairParam as FutureStockArbBasketParam);
                //其他参数
                FutureStockArbParamHelper.CopyBasketOtherParam(this.OtherParam as FutureStockArbOpenBasketOtherParam, MyModel.OtherParam as FutureStockArbOpenBasketOtherParam);
            }
            else
            {
                //ETF参数
                FutureStockArbParamHelper.CopyETFParam(this.PairParam as FutureStockArbETFParam, MyModel.PairParam as FutureStockArbETFParam);
                //其他参数
                FutureStockArbParamHelper.CopyOtherParam(this.OtherParam, MyModel.OtherParam);
            }

            MyModel.IsBeginAtOnce = start;

            // Submission goes through the instance model's OperationCommand, and true is returned
            // whatever it does, so the caller closes the dialog after it runs.
            MyModel.OperationCommand.Execute(null);

            return true;
        }

        /// <summary>
        /// Returns 0 when valid, otherwise a code (4 price type, 5 PriceTypeBD, 6 hedge flag) that
        /// FutureStockArbOpenViewModel.GetFutureInvalideText turns into message text, so the
        /// numbers must match that method.
        /// </summary>
        private int IsFutureParamValide()
        {
            if (string.IsNullOrEmpty(this.FutureParam.PriceType))
            {
                return 4;
            }
            if (string.IsNullOrEmpty(this.FutureParam.PriceTypeBD))
            {
                return 5;
            }
            if (string.IsNullOrEmpty(FutureParam.HedgeFlag))
            {
                return 6;
            }           
            return 0;
        }

        /// <summary>
        /// Same code scheme as the futures check, read by GetPairInvalideText.
        /// </summary>
        private int IsPairParamValide()
        {
            if (string.IsNullOrEmpty(this.PairParam.PriceType))
            {
                return 4;
            }
            if (string.IsNullOrEmpty(this.PairParam.PriceTypeBD))
            {
                return 5;
            }
            return 0;
        }

        private int IsOtherParamValide()
        {
            return 0;
        }

        /// <summary>
        /// Checks run futures, spot, then other, and stop at the first failure, so the user sees
        /// one message per attempt.
        /// </summary>
        private bool IsForceCloseInputCompleted()
        {
            int errorFlag = IsFutureParamValide();
            if (errorFlag != 0)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Futures", (WordsType)514)}{FutureStockArbOpenViewModel.GetFutureInvalideText(errorFlag)}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            errorFlag = IsPairParamValide();
            if (errorFlag != 0)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Spot", (WordsType)514)}{FutureStockArbOpenViewModel.GetPairInvalideText(errorFlag)}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            errorFlag = IsOtherParamValide();
            if (errorFlag != 0)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_OtherParameters", (WordsType)514)}{FutureStockArbOpenViewModel.GetOtherInvalideText(errorFlag)}", ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
                        
            return true;
        }

        /// <summary>
        /// UseforType is set to 2 before defaults load: on the view models that change rebuilds the
        /// choice lists and resets TradeSide, so loading afterwards lets saved values win over
        /// those resets.
        /// </summary>
        public FutureStockArbForceCloseViewModel()
        {
            FutureParam = new FutureStockArbFutureParamViewModel();
            PairParam = new FutureStockArbETFParamViewModel();
            OtherParam = new FutureStockArbOpenOtherParam();

            FutureParam.UseforType = 2;
            PairParam.UseforType = 2;
            OtherParam.UseforType = 2;

            LoadFutureDefaultParam();
            LoadPairDefaultParam();
            LoadOtherDefaultParam();

            // If the saved defaults left no hedge flag, the first entry of HedgeFlags ("1") is
            // used; the cast holds because FutureParam was created as that view model type.
            if (string.IsNullOrEmpty(FutureParam.HedgeFlag))
                FutureParam.HedgeFlag = ((FutureStockArbFutureParamViewModel)FutureParam).HedgeFlags.ToList()[0];
        }


        ICommand _SaveDefaultParamCommand = null;
        public ICommand SaveDefaultParamCommand
        {
            get
            {
                if (_SaveDefaultParamCommand == null)
                {
                    _SaveDefaultParamCommand = new RelayCommand((param) =>
                    {
                        // Each save method skips a null parameter object, so saving continues for
                        // the others.
                        SaveFutureDefaultParam();
                        SavePairDefaultParam();
                        SaveOtherDefaultParam();
                    });

                }
                return _SaveDefaultParamCommand;
            }
        }

        /// <summary>
        /// Virtual so a subclass can take its defaults from another source; the base reads the
        /// force-close defaults through FutureStockArbParamHelper.
        /// </summary>
        public virtual void LoadFutureDefaultParam()
        {
            FutureStockArbParamHelper.LoadForceCloseFutureDefaultParam(FutureParam);
        }

        public virtual void LoadPairDefaultParam()
        {
            FutureStockArbParamHelper.LoadForceClosePairDefaultParam(PairParam);
        }

        public virtual void LoadOtherDefaultParam()
        {
            FutureStockArbParamHelper.LoadForceCloseOtherDefaultParam(OtherParam);
        }

        public virtual void SaveFutureDefaultParam()
        {
            if (FutureParam != null)
            {
                FutureStockArbParamHelper.SaveForceCloseFutureDefaultParam(FutureParam);
            }
        }

        public virtual void SavePairDefaultParam()
        {
            if (PairParam != null)
            {
                FutureStockArbParamHelper.SaveForceClosePairDefaultParam(PairParam);
            }
        }

        public virtual void SaveOtherDefaultParam()
        {
            if (OtherParam != null)
            {
                FutureStockArbParamHelper.SaveForceCloseOtherDefaultParam(OtherParam);
            }
        }

    }
}
