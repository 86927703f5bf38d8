/*
 * Runs a question-and-answer chat panel for one account. The constructor starts an async query for
 * preset hot questions: their texts fill HotQuestions, and their answers are kept in
 * _HotQuestionsDic. Picking a hot question appends a question bubble and its stored answer to
 * UserControls with no server call. Sending free text appends the user's bubble, then AskQuestions
 * asks the server and appends the reply. Every bubble is added at opacity 0 and faded to 1 over
 * 0.2 seconds, and UserControls is the running transcript in the order bubbles were added.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class AgreeMarginChatViewModel : CloseableViewModel
    {
        private ObservableCollection<Control> _UserControls = new ObservableCollection<Control>();
        public ObservableCollection<Control> UserControls
        {
            get { return _UserControls; }
            set
            {
                if (_UserControls != value)
                {
                    _UserControls = value;
                    OnPropertyChanged("UserControls");
                }
            }
        }

        private ObservableCollection<string> _HotQuestions = new ObservableCollection<string>();
        public ObservableCollection<string> HotQuestions
        {
            get => _HotQuestions;
            set
            {
                if (_HotQuestions != value)
                {
                    _HotQuestions = value;
                    OnPropertyChanged("HotQuestions");
                }
            }
        }

        /// <summary>
        /// Maps each hot question text to its answer. On success it is replaced by the query
        /// result, so its keys are the same entries listed in HotQuestions.
        /// </summary>
        private Dictionary<string, string> _HotQuestionsDic = new Dictionary<string, string>();

        public AgreeMarginChatViewModel(string acct)
        {
            _Acct = acct;

            // QueryHotQuestions is async void, so the constructor returns before the list is
            // filled and never sees an exception from the query.
            QueryHotQuestions(acct);
        }

        private string _Acct { get; set; }

        private async void QueryHotQuestions(string acct)
        {
            var response = await CATSAwaitAdapter.QueryZJHotQuestions(acct);
            // Both collections are cleared before the result is checked, so a failed query leaves
            // them empty rather than holding older entries.
            HotQuestions.Clear();
            _HotQuestionsDic.Clear();
            if (response != null && response.nRetCode == 0)
            {
                // A successful but empty result leaves both collections empty and shows no
                // message.
                if (response?.retVal != null && response != null && response.retVal.Count > 0)
                {

                    _HotQuestionsDic = response.retVal;
                    foreach (var item in response.retVal)
                    {
                        // HotQuestions takes the dictionary's enumeration order.
                        HotQuestions.Add(item.Key);
                    }
                }
            }
            else
            {
                // A null response or a nonzero return code is logged and shown in a message box;
                // the null-conditional reads keep a null response from throwing here.
                WHelper.AppendEventLog(LogLevel.ERROR, $"ZJAsk_HotQuestions message query error :{response?.nRetCode} {response?.sErrorMsg}");
                WPFMessageBox.Show($"热点问题查询失败:[{response?.nRetCode}]{response?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        private string _SendMessage;
        public string SendMessage
        {
            get { return _SendMessage; }
            set
            {
                if (_SendMessage != value)
                {
                    _SendMessage = value;
                    OnPropertyChanged("SendMessage");
                }
            }
        }

        private ICommand _SelectHotQuestionCommand;
        public ICommand SelectHotQuestionCommand
        {
            get
            {
                if (_SelectHotQuestionCommand == null)
                {
                    _SelectHotQuestionCommand = new RelayCommand(param =>
                    {
                        string question = param as string;
                        // Parameters that are not a loaded question key add nothing to the
                        // transcript.
                        if (_HotQuestionsDic.ContainsKey(question))
                        {
                            MeControl meControl = new MeControl(question) { Width = 500, Opacity = 0 };
                            RobotControl robotControl = new RobotControl(_HotQuestionsDic[question]) { Width = 500, Opacity = 0 };
                            UserControls.Add(meControl);
                            UserControls.Add(robotControl);
                            // One animation instance drives both bubbles, so the question and its
                            // answer fade in together.
                            DoubleAnimation animation = new DoubleAnimation(1, TimeSpan.FromSeconds(0.2));
                            meControl.BeginAnimation(UIElement.OpacityProperty, animation);
                            robotControl.BeginAnimation(UIElement.OpacityProperty, animation);
                        }
                    });
                }
                return _SelectHotQuestionCommand;
            }
        }

        private ICommand _SendMsgCommand;
        public ICommand SendMsgCommand
        {
            get
            {
                if (_SendMsgCommand == null)
                {
                    _SendMsgCommand = new RelayCommand(param =>
                    {
                        // Input that is empty or only whitespace is ignored; other input is shown
                        // trimmed.
                        if (!string.IsNullOrWhiteSpace(SendMessage))
                        {
                            MeControl meControl = new MeControl(SendMessage.Trim()) { Width = 500, Opacity = 0 };
                            UserControls.Add(meControl);
                            DoubleAnimation animation = new DoubleAnimation(1, TimeSpan.FromSeconds(0.2));
                            meControl.BeginAnimation(UIElement.OpacityProperty, animation);

                            // AskQuestions reads SendMessage itself and clears it before its first
                            // await, so it must run while the text is still set; it runs after the
                            // user bubble is added, so the reply lands below the question.
                            AskQuestions();
                        }
                    });
                }
                return _SendMsgCommand;
            }
        }

        private async void AskQuestions()
        {
            // The trimmed question is captured before the input is cleared, so the box empties at
            // once instead of after the reply arrives.
            string q = SendMessage.Trim();
            SendMessage = "";

            var response = await CATSAwaitAdapter.AskZJQuestions(_Acct, q);
            string message = "";
            if (response != null && response.nRetCode == 0)
            {
                // On success with a blank reply, message stays empty and an empty robot bubble is
                // still added.
                if (!string.IsNullOrWhiteSpace(response?.retVal))
                {
                    message = response?.retVal;
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.ERROR, $"ZJAsk_Questions message query error :{response?.nRetCode} {response?.sErrorMsg}");
                // On failure the error text becomes the robot bubble, so the user sees it in the
                // transcript rather than in a message box.
                message = $"询问问题查询失败:[{response?.nRetCode}]{response?.sErrorMsg}";
            }

            // The reply is appended when its own await completes, so if several questions are in
            // flight their replies appear in the order they complete.
            RobotControl robotControl = new RobotControl(message) { Width = 500, Opacity = 0 };
            UserControls.Add(robotControl);
            DoubleAnimation animation = new DoubleAnimation(1, TimeSpan.FromSeconds(0.2));
            robotControl.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
