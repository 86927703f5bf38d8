/*
 * Base for strategy-add dialogs. The constructor copies the subclass's code-to-message map; it
 * calls InitCodeToMsgDic before any derived constructor body has run, so that method cannot rely
 * on state set there. AddCommand is enabled by PrevCheckInputValide. When run, it validates
 * through GetInputCode, where 0 means valid and any other code is shown as a message. It then
 * creates the instance, raises AddInstanceEvent, registers the instance with
 * StrategyViewModelFactory, optionally starts it, and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// [資料模型] 添加策略的ViewModel基類
    /// </summary>
    public abstract class StrategyAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// 添加策略指令
        /// </summary>
        private ICommand _addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(
                    (o) =>
                    {
                        try
                        {
                            StrategyInstanceViewModel child;
                            // Only the command parameter string "true" starts the strategy after
                            // adding it. Any other string, or null, only adds it.
                            if (AddStrategy((string)o == "true" ? true : false, out child))
                            {

                                // The dialog closes only when adding succeeded. A validation
                                // failure keeps it open for correction.
                                CloseCommand.Execute("");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception from validation, creation or registration is shown as
                            // a message, and the dialog stays open.
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, true);
                        }
                    },
                    (o) =>
                    {
                        return PrevCheckInputValide();
                    });
                }
                return _addcommand;
            }
        }

        #region 輸入碼與輸入碼訊息

        /// <summary>
        /// 輸入碼與輸入碼訊息映射關係表
        /// </summary>
        private Dictionary<int, string> InputCodeToMsgDic { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// 以抽象法的方式獲取輸入碼與輸入碼訊息映射關係表
        /// </summary>
        /// <returns></returns>
        protected abstract Dictionary<int, string> InitCodeToMsgDic();

        /// <summary>
        /// 以抽象法的方式獲取輸入碼
        /// </summary>
        /// <returns></returns>
        public abstract int GetInputCode();


        /// <summary>
        /// 初始化輸入碼與輸入碼訊息映射關係表
        /// </summary>
        public StrategyAddViewModel()
        {
            // A null map from the subclass is allowed and leaves the table empty, so every code
            // then maps to the generic message.
            Dictionary<int, string> dic = InitCodeToMsgDic();
            if (dic != null)
            {
                foreach (var item in dic)
                {
                    InputCodeToMsgDic[item.Key] = item.Value;
                }
            }
        }

        /// <summary>
        /// 輸入碼轉輸入碼訊息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string InputCodeToMsg(int code)
        {
            // A code missing from the table falls back to the generic "missing required
            // parameters" resource.
            if (InputCodeToMsgDic.ContainsKey(code))
            {
                return ResourcesHelper.GetResource(InputCodeToMsgDic[code]);
            }
            return ResourcesHelper.GetResource("Res_MissingRequiredParametersIncompleteInput");
        }

        /// <summary>
        /// 前往驗證輸入狀態(可覆寫，用於加入特殊驗證)
        /// </summary>
        /// <returns></returns>
        public virtual bool PrevCheckInputValide() =>  true;

        /// <summary>
        /// 驗證輸入狀態
        /// </summary>
        /// <returns></returns>
        public bool CheckInputValide()
        {
            try
            {
                // Code 0 means valid. Any other code is shown once as a reminder, and the method
                // returns false.
                int code = GetInputCode();
                if (code != 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(InputCodeToMsg(code), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                return code == 0;
            }
            catch (Exception ex)
            {
               // An exception thrown while computing the code is shown with its stack trace and
               // counts as invalid input.
               MessageBoxUtils.WPFMessageBox.ShowError(ex, showstacktrace : true);
                return false;
            }
        }

        #endregion

        #region 添加單一策略

        /// <summary>
        /// 添加實體策略後外部能使用的事件
        /// </summary>
        public event Action<StrategyInstanceViewModel> AddInstanceEvent;

        /// <summary>
        /// 添加策略
        /// </summary>
        /// <param name="start">開始執行</param>
        /// <returns></returns>
        protected virtual bool AddStrategy(bool start, out StrategyInstanceViewModel outInstance)
        {
            // outInstance stays null on every failure path. It is set only after the instance has
            // been added.
            outInstance = null;
            if (!CheckInputValide())
            {
                return false;
            }

            StrategyInstanceViewModel instance = CreateInstance();
            if (instance == null)
                return false;

            AddStrategy(start, instance);
            outInstance = instance;
            return true;
        }

        /// <summary>
        /// 創建策略實體(此方法需要子類實作)
        /// </summary>
        /// <returns></returns>
        public abstract StrategyInstanceViewModel CreateInstance();

        /// <summary>
        /// 添加策略實體
        /// </summary>
        /// <param name="start"></param>
        /// <param name="instance"></param>
        protected void AddStrategy(bool start, StrategyInstanceViewModel instance)
        {
            // Subscribers see the instance before it is registered with the factory. Starting
            // happens last, after registration.
            AddInstanceEvent?.Invoke(instance);

            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            if (start)
            {
                instance.OperationCommand.Execute(null);
            }
        }
        #endregion
    }
}
