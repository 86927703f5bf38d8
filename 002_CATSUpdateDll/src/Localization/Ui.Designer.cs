namespace CATSUpdateDll.Localization {

    /// <summary>
    ///   更新程序的字符串资源（Ui.resx，各语言的附属程序集 &lt;culture&gt;\CATSUpdateDll.resources.dll）
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Ui {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Ui() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CATSUpdateDll.Localization.Ui", typeof(Ui).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  .
        /// </summary>
        public static string _Space {
            get {
                return ResourceManager.GetString("_Space", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed.
        /// </summary>
        public static string Fail {
            get {
                return ResourceManager.GetString("Fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download file.
        /// </summary>
        public static string DownloadFiles {
            get {
                return ResourceManager.GetString("DownloadFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download cancelled.
        /// </summary>
        public static string DownloadCancelled {
            get {
                return ResourceManager.GetString("DownloadCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software update.
        /// </summary>
        public static string SoftwareUpdate {
            get {
                return ResourceManager.GetString("SoftwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking for updates....
        /// </summary>
        public static string QueryUpdating {
            get {
                return ResourceManager.GetString("QueryUpdating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following functions are updated:.
        /// </summary>
        public static string CheckTheFollowingFunctionUpdates {
            get {
                return ResourceManager.GetString("CheckTheFollowingFunctionUpdates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ，.
        /// </summary>
        public static string ChsComma {
            get {
                return ResourceManager.GetString("ChsComma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some details are optimized and updated.
        /// </summary>
        public static string SomeDetailsAreOptimizedAndUpdated {
            get {
                return ResourceManager.GetString("SomeDetailsAreOptimizedAndUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The download address is empty.
        /// </summary>
        public static string TheDownloadAddressIsEmpty {
            get {
                return ResourceManager.GetString("TheDownloadAddressIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no updates.
        /// </summary>
        public static string ThereAreNoUpdates {
            get {
                return ResourceManager.GetString("ThereAreNoUpdates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string ToUpdate {
            get {
                return ResourceManager.GetString("ToUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm.
        /// </summary>
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canceling....
        /// </summary>
        public static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to upgrade complete.
        /// </summary>
        public static string UpgradeComplete {
            get {
                return ResourceManager.GetString("UpgradeComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of upgraded files: {0} Upgrade completion time: {1} List of upgraded files: {2}.
        /// </summary>
        public static string TheNumberOfUpgradeFilesUpgradeCompletionTimeTheListOfUpgradeFiles_Format {
            get {
                return ResourceManager.GetString("TheNumberOfUpgradeFilesUpgradeCompletionTimeTheListOfUpgradeFiles_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sending the upgrade email....
        /// </summary>
        public static string SendUpgradeEmail {
            get {
                return ResourceManager.GetString("SendUpgradeEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to send the message: .
        /// </summary>
        public static string FailedToSendMessage {
            get {
                return ResourceManager.GetString("FailedToSendMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tips.
        /// </summary>
        public static string Tips {
            get {
                return ResourceManager.GetString("Tips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update failed.
        /// </summary>
        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The download address is invalid.
        /// </summary>
        public static string TheDownloadAddressIsInvalid {
            get {
                return ResourceManager.GetString("TheDownloadAddressIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no files to update.
        /// </summary>
        public static string ThereAreNoFilesToUpdate {
            get {
                return ResourceManager.GetString("ThereAreNoFilesToUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download exception.
        /// </summary>
        public static string DownloadException {
            get {
                return ResourceManager.GetString("DownloadException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready to install.
        /// </summary>
        public static string ReadyToInstall {
            get {
                return ResourceManager.GetString("ReadyToInstall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The application is running. The update needs to close the program, please confirm..
        /// </summary>
        public static string TheApplicationIsRunningTheUpdateProcessNeedsToCloseTheProgramPlease {
            get {
                return ResourceManager.GetString("TheApplicationIsRunningTheUpdateProcessNeedsToCloseTheProgramPlease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installing....
        /// </summary>
        public static string Installing {
            get {
                return ResourceManager.GetString("Installing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
    }
}
