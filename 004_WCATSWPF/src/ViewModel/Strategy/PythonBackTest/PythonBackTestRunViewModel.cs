/*
 * Lets a user pick working and output folders, a command and a mirror name, then runs that command
 * through a PaaSClient and shows the client's messages in a growing log. setPaaSClient must be
 * called before AIRunCommand fires, because ifp calls the client directly. A run reads CurrComm,
 * CurrMirr, WorkDir and OutDir when it starts, so edits made afterwards do not change it. Every
 * message the client raises is appended to LogInfo, which ClearLogInfo empties.
 */
using PaaSLib;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;


namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class PythonBackTestRunViewModel : CloseableViewModel
    {
        PaaSClient paaSClient;
        private static string defaultMirror = "public/ubuntu1804-base";

        public void setPaaSClient(PaaSClient _paaSClient) {
            this.paaSClient = _paaSClient;
            // Each message the client raises is routed into reviceMessage and so into the log.
            this.paaSClient.MessageSender += reviceMessage;
        }

        /// <summary>
        /// Appends a line break and then the text, so each message lands on its own line; this
        /// raises LogInfo's change event twice per message.
        /// </summary>
        public void reviceMessage(object sender, EventArgs e,string msg) {

            LogInfo += "\r\n";
            LogInfo += msg;


        }
        /// <summary>
        /// Receives the out value from aiRun, written on the worker thread.
        /// </summary>
        bool isAIRunEnd;

        /// <summary>
        /// Started through the dispatcher, so the opening log line is written on the UI thread; the
        /// await keeps the UI responsive while aiRun blocks a thread-pool thread.
        /// </summary>
        async void ifp() {
            LogInfo += "开始云端执行...";

            // An empty mirror, as ReSet leaves it, falls back to defaultMirror: "" becomes
            // "public/ubuntu1804-base".
            string mirr = this.CurrMirr == "" ? defaultMirror : this.CurrMirr;
            // An empty or unset command falls back to "ls".
            string comm = string.IsNullOrEmpty(CurrComm) ? "ls" : CurrComm;

            await Task.Run(() => {

                this.paaSClient.aiRun(comm,
                    null, this.WorkDir, this.OutDir, mirr,
                    out isAIRunEnd);


            });
            
        }

        public void AIRun() {

            // Queues ifp on the UI dispatcher and returns at once instead of waiting for the run
            // to finish.
            Application.Current.Dispatcher.BeginInvoke(new Action(ifp));
        }

        /// <summary>
        /// A parameter of "1" fills WorkDir, and any other value, including null, fills OutDir;
        /// cancelling the dialog changes neither.
        /// </summary>
        private void chooseDirectory(string p) {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult sf = folderBrowserDialog.ShowDialog();

            if (sf == System.Windows.Forms.DialogResult.OK)
            {
                if (p == "1")
                {
                    WorkDir  = folderBrowserDialog.SelectedPath;
                }
                else
                {
                    OutDir = folderBrowserDialog.SelectedPath;
                }
            }

        }


		private string currComm;
		public	 string CurrComm
		{
			get { return this.currComm; }
			set
			{
				// The setter raises PropertyChanged only when the value actually changes, and the
				// properties below follow the same rule.
				if (this.currComm != value)
				{
					this.currComm = value;
					this.OnPropertyChanged("CurrComm");
				}
			}
		}

        private string workDir;
        public string WorkDir
        {
            get { return this.workDir; }
            set
            {
                if (this.workDir != value)
                {
                    this.workDir = value;
                    this.OnPropertyChanged("WorkDir");
                }
            }
        }


        private string outDir;
        public string OutDir
        {
            get { return this.outDir; }
            set
            {
                if (this.outDir != value)
                {
                    this.outDir = value;
                    this.OnPropertyChanged("OutDir");
                }
            }
        }

        private string currMirr = defaultMirror;
        public string CurrMirr
        {
            get { return this.currMirr; }
            set
            {
                if (this.currMirr != value)
                {
                    this.currMirr = value;
                    this.OnPropertyChanged("CurrMirr");
                }
            }
        }

        private string logInfo;
        public string LogInfo
        {
            get { return this.logInfo; }
            set
            {
                if (this.logInfo != value)
                {
                    this.logInfo = value;
                    this.OnPropertyChanged("LogInfo");
                }
            }
        }
        private ICommand _ChooseDirCommand;
        public ICommand ChooseDirCommand
        {
            get
            {
                if (this._ChooseDirCommand == null)
                {
                    // The command is created on first read and the same instance is returned
                    // afterwards; the parameter is cast to string, so a non-string
                    // CommandParameter throws.
                    this._ChooseDirCommand = new RelayCommand(p =>
                    {
                        this.chooseDirectory(((string)p));

                    });
                }
                return this._ChooseDirCommand;
            }
        }

        private ICommand _AIRunCommand;
        public ICommand AIRunCommand
        {
            get
            {
                if (this._AIRunCommand == null)
                {
                    this._AIRunCommand = new RelayCommand(p =>
                    {
                        this.AIRun();

                    });
                }
                return this._AIRunCommand;
            }
        }


        private ICommand _ReSet;
        public ICommand ReSet
        {
            get
            {
                if (this._ReSet == null)
                {
                    // Clears the folders and the mirror but not CurrComm, so the next run uses the
                    // default mirror.
                    this._ReSet = new RelayCommand(p =>
                    {
                        this.WorkDir = "";

                        this.OutDir = "";
                        this.CurrMirr = "";


                    });
                }
                return this._ReSet;
            }
        }
        private ICommand _ClearLogInfo;
        public ICommand ClearLogInfo
        {
            get
            {
                if (this._ClearLogInfo == null)
                {
                    this._ClearLogInfo = new RelayCommand(p =>
                    {
                        // Sets the log to an empty string rather than null, so later appends start
                        // from "".
                        this.LogInfo = "";


                    });
                }
                return this._ClearLogInfo;
            }
        }


    }
}
