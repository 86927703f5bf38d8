/*
 * Base class for the dialogs that add a strategy instance. Subclasses supply a validation code, a
 * map from codes to resource keys and the instance to create. AddCommand runs validation; on
 * success it creates the instance, raises AddInstanceEvent, registers the instance with the
 * strategy factories, optionally starts it, and closes the dialog. A non-zero code shows the
 * matching message and stops the add.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy
{
    public abstract class StrategyAddViewModelEx : CloseableViewModel, IStrategyAddViewModel
    {
        // Dictionary<InputCode, Description>
        private Dictionary<int, string> InputCodeToMsgDic { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// Copies the subclass's code-to-message map into the private dictionary. A null map leaves
        /// it empty, and later entries with the same key overwrite earlier ones.
        /// </summary>
        public StrategyAddViewModelEx()
        {
            var codeToMsgDic = InitCodeToMsgDic();
            if (codeToMsgDic != null)
            {
                foreach (KeyValuePair<int, string> pair in codeToMsgDic)
                {
                    InputCodeToMsgDic[pair.Key] = pair.Value;
                }
            }
        }

        public abstract int GetInputCode();

        protected abstract Dictionary<int, string> InitCodeToMsgDic();

        /// <summary>
        /// Codes without an entry fall back to the generic missing-parameters message, so any
        /// non-zero code still produces some text.
        /// </summary>
        public string InputCodeToMsg(int code)
        {
            if (InputCodeToMsgDic.ContainsKey(code))
                return ResourcesHelper.GetResource(InputCodeToMsgDic[code]);
            return ResourcesHelper.GetResource(Res.Res_MissingRequiredParametersIncompleteInput);
        }

        public virtual bool PrevCheckInputValide()
        {
            return true;
        }

        /// <summary>
        /// Zero means valid. Any other code shows its message and returns false, and an exception
        /// from GetInputCode is shown and also yields false.
        /// </summary>
        public bool CheckInputValide()
        {
            try
            {
                int code = GetInputCode();
                if (code != 0)
                    WPFMessageBox.Show(InputCodeToMsg(code), ResourcesHelper.GetResource(Res.Res_Remind));
                return code == 0;
            }
            catch (Exception ex)
            {
                WPFMessageBox.ShowError(ex);
                return false;
            }
        }

        private ICommand _addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(o =>
                    {
                        try
                        {
                            // Only the string "true" starts the instance after adding; any other
                            // string or null adds without starting. The dialog closes only when
                            // the add succeeds.
                            if (AddStrategy(((String)o) == "true" ? true : false, out var outinstance))
                                CloseCommand.Execute("");
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message);
                        }
                    }, o => { return PrevCheckInputValide(); });
                }

                return _addcommand;
            }
        }

        public abstract StrategyInstanceViewModel CreateInstance();

        public event Action<StrategyInstanceViewModel> AddInstanceEvent;
        protected virtual bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            outInstance = null;

            #region inputvalidation
            if (!CheckInputValide())
                return false;
            #endregion

            #region create instance

            StrategyInstanceViewModel instance = CreateInstance();

            if (instance == null)
                return false;
            #endregion

            AddStrategy(start, instance);

            outInstance = instance;
            return true;
        }

        /// <summary>
        /// Subscribers are notified before registration. Local strategies are registered with both
        /// factories, all others only with StrategyViewModelFactory, and start is triggered last
        /// through OperationCommand.
        /// </summary>
        protected void AddStrategy(bool start, StrategyInstanceViewModel instance)
        {
            AddInstanceEvent?.Invoke(instance);

            if(instance.StrategyType == StrategyType.LocalStrategy)
                StrategyViewModelFactoryEx.GetInstance().AddStrategy(instance);
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);

            if (start)
                instance.OperationCommand.Execute(null);
        }
    }
}
