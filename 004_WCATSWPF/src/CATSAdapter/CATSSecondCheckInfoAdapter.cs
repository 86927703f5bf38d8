/*
 * Reads and saves the secondary login security settings, three question and answer pairs plus a
 * mobile number, through the account manager, and switches the security login type. The query and
 * save calls are asynchronous: their result callbacks check nRetCode, log failures, and post the
 * optional caller callback to the application dispatcher with a success flag and a message. A
 * CATSBizException thrown while starting a request is caught, logged and reported through the same
 * callback.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public class CATSSecondCheckInfoAdapter
    {
        /// <summary>
        /// A null view model returns without calling the callback.
        /// </summary>
        public static void QuerySecondCheckInfo(SecondCheckInfoSettingViewModel viewModel, Action<bool, string> callback = null)
        {
            if (viewModel == null)
            {
                return;
            }
            try
            {
                CATSBizManager.GetInstance().GetCatsAcctManager().QuerySecondLoginCheckInfo(queryResult =>
                {
                    // Any nonzero nRetCode counts as failure; the message joins a localized
                    // resource text with the server's error text.
                    if (queryResult.nRetCode != 0)
                    {
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgAndWindow, "Security settings", "read failure", "Failed to read security login settings. Error message:" + Environment.NewLine + queryResult.sErrorMsg);
                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                callback(false, ResourcesHelper.GetResource("Res_FailedToReadSecurityLoginSettingsErrorMessage") + Environment.NewLine + queryResult.sErrorMsg);
                            }));
                        }
                    }
                    else
                    {
                        // The question dictionary is read in its enumeration order, and its first
                        // three entries fill Question1 to Question3 with their answers.
                        var questionLst = queryResult.retVal.m_Question.ToList();
                        if (questionLst != null && questionLst.Count > 0)
                        {
                            // The view model is written on the thread that runs the result
                            // callback; only the caller callback is posted to the dispatcher.
                            viewModel.Question1 = questionLst[0].Key;
                            viewModel.Answer1 = questionLst[0].Value;
                            viewModel.Question2 = questionLst[1].Key;
                            viewModel.Answer2 = questionLst[1].Value;
                            viewModel.Question3 = questionLst[2].Key;
                            viewModel.Answer3 = questionLst[2].Value;
                            viewModel.MobileNumber = queryResult.retVal.sMobile;
                        }

                        // Success is reported even when the result holds no questions, in which
                        // case the view model is left unchanged.
                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                callback(true, "");
                            }));
                        }
                    }
                });
            }
            catch (CATSBizException ex)
            {
                // An exception raised while issuing the query is logged to a message box and
                // reported through the callback with a retry hint.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgAndBox, "Security settings", "read failure", "Failed to read security login settings. Please try again later. Error message:" + Environment.NewLine + "{0}", ex.ErrorMsg);
                if (callback != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        callback(false, ResourcesHelper.GetResource("Res_FailedToReadSecurityLoginSettingsPleaseTryAgainLaterErrorMessage") + Environment.NewLine + ex.ErrorMsg);
                    }));
                }
            }
        }

        /// <summary>
        /// 更新保存安全验证问题
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="callback"></param>
        public static void UpdateSecondCheckInfo(SecondCheckInfoSettingViewModel viewModel, Action<bool/*执行结果*/, string/*执行信息*/> callback = null)
        {
            // A null view model returns without calling the callback.
            if (viewModel == null)
            {
                return;
            }
            try
            {
                // The three questions become dictionary keys. If two questions are the same, or any
                // question is null, the initializer throws before the request is sent; the save
                // then fails through the callback, below.
                SecondLoginCheckInfo checkInfo = new SecondLoginCheckInfo() {
                    sMobile = viewModel.MobileNumber,
                    m_Question = new Dictionary<string, string>() {
                        {viewModel.Question1, viewModel.Answer1 },
                        {viewModel.Question2, viewModel.Answer2 },
                        {viewModel.Question3, viewModel.Answer3 }
                    }
                };

                // The result callback treats a zero nRetCode as success and anything else as a
                // failed save.
                CATSBizManager.GetInstance().GetCatsAcctManager().SetSecondLoginCheckInfo(checkInfo, setResult =>
                {
                    if (setResult.nRetCode != 0)
                    {
                        // A failed save is logged twice: a debug line with the code and an error
                        // shown in a window.
                        WHelper.AppendEventLog(LogLevel.Debug, "SetSecSettingCB:{0}:{1}", setResult.nRetCode, setResult.sErrorMsg);
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgAndWindow, "Security settings", "Save failed", "Error saving security login settings:" + Environment.NewLine + setResult.sErrorMsg);
                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                callback(false, ResourcesHelper.GetResource("Res_ErrorSavingSecurityLoginSettings") + Environment.NewLine + setResult.sErrorMsg);
                            }));
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                callback(true, "");
                            }));
                        }
                    }
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "Set second login check info failed![{0}]", ex.ErrorMsg);
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.MsgAndWindow, "Security settings", "Save failed", "Failed to save security login settings. Please try again later:" + Environment.NewLine + "{0}", ex.ErrorMsg);
                if (callback != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        callback(false, ResourcesHelper.GetResource("Res_FailedToSaveSecurityLoginSettingsPleaseTryAgainLater") + Environment.NewLine + ex.ErrorMsg);
                    }));
                }
            }
            catch (ArgumentException ex)
            {
                if (callback != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        callback(false, ResourcesHelper.GetResource("Res_ErrorSavingSecurityLoginSettings") + Environment.NewLine + ex.Message);
                    }));
                }
            }
        }

        /// <summary>
        /// Returns the task from CATSAwaitAdapter without awaiting it, passing a fixed login type
        /// code; CancelSecondCheck does the same with another code.
        /// </summary>
        public static Task<CRetVal<int>> SetMobileSecondCheck()
        {
            return CATSAwaitAdapter.UpdateCatsSecurityLoginType("2");
        }

        public static Task<CRetVal<int>> CancelSecondCheck()
        {
            return CATSAwaitAdapter.UpdateCatsSecurityLoginType("0");
        }
    }
}
