/*
 * Lists the stored backtest instances that are still running and lets the user resume or delete
 * the selected ones. OnLoad finds the DataGrid named "_items" and fills Instances from the store.
 * Resume passes each selected instance to ParentFrame.AppendNewTest and then closes the view.
 * Delete asks for confirmation, removes the rows from both the collection and the store, and
 * closes the view once no rows remain. Both commands read the selection directly from the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using WCATSWPF.Common;
using MessageBoxUtils;


namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Microsoft.Win32;


    public class BTLiveInstancesViewModel: CloseableViewModel
    {
        private DataGrid _InstanceDataGrid = null;
        private ICommand _ResumeInstanceCommand;
        private ICommand _DeleteInstanceCommand;
        public ObservableCollection<BTLiveInstance> Instances { get; private set; } = new ObservableCollection<BTLiveInstance>();
        public PythonBackTestFrameViewModel ParentFrame { get; set; }

        /// <summary>
        /// If the grid is not found or is not a DataGrid, _InstanceDataGrid stays null. Both
        /// commands then treat the selection as empty and show their reminder. Lookup exceptions
        /// are swallowed so the instances still load.
        /// </summary>
        protected override void OnLoad(object param)
        {
            FrameworkElement el = param as FrameworkElement;
            try
            {
                // 保存，减少每次都查找
                if (_InstanceDataGrid != null)
                {
                    this._InstanceDataGrid = null;
                }
                FrameworkElement ctrl = WPFHelper.FindElement<FrameworkElement>(el, "_items");
                if (ctrl is DataGrid)
                {
                    this._InstanceDataGrid = ctrl as DataGrid;
                }
            }
            catch (Exception)
            {
            }

            this.LoadInstances();
            base.OnLoad(param);
        }

        /// <summary>
        /// Created on first access. ParentFrame must be set before this runs, because it is used
        /// for every selected item. The view closes only after all items are appended.
        /// </summary>
        public ICommand ResumeInstanceCommand
        {
            get
            {
                if(_ResumeInstanceCommand == null) {
                    this._ResumeInstanceCommand = new RelayCommand(param =>
                    {
                        var uiItems = GetUISelectedItems();
                        if(uiItems != null && uiItems.Count > 0)
                        {
                            foreach (BTLiveInstance inst in uiItems) {
                                this.ParentFrame.AppendNewTest(string.Empty, inst);
                            }
                            this.CloseCommand.Execute(null);
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCorrespondingItemToResumeRunning")
                                    , ResourcesHelper.GetResource("Res_Remind"));
                        }
                    });
                }
                return _ResumeInstanceCommand;
            }
        }
        /// <summary>
        /// The prompt joins the two resources around the selection count. Rows are removed from the
        /// view first and then from the store by InstID. DeleteInst only logs its failures, so
        /// nothing here reports a failed delete.
        /// </summary>
        public ICommand DeleteInstanceCommand
        {
            get
            {
                if(_DeleteInstanceCommand == null) {
                    this._DeleteInstanceCommand = new RelayCommand(param =>
                    {
                        var insts = GetUISelectedItems();
                        if(insts != null && insts.Count > 0) {
                            if(WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected_QueDingYaoShanChuXuanZhongDe")}{insts.Count}{ResourcesHelper.GetResource("Res_Term")}"
                                    , ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                Instances.RemoveAll(x=>insts.Contains(x));
                                BTLiveInstanceInfoMng.GetInstance().DeleteInst(insts.Select(x=>x.InstID).ToList()); 

                                if(Instances.Count == 0) {
                                    this.CloseCommand.Execute(null);
                                }
                            }
                        }
                        else
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCorrespondingItemToDelete")
                                    , ResourcesHelper.GetResource("Res_Remind"));
                        }
                    });
                }
                return _DeleteInstanceCommand;
            }
        }

        /// <summary>
        /// Returns null when the grid was not found or has no selection collection. ToList takes a
        /// snapshot, so removing items from Instances during delete does not change the list being
        /// used.
        /// </summary>
        private List<BTLiveInstance> GetUISelectedItems()
        {
            if(this._InstanceDataGrid != null) {
                if(_InstanceDataGrid.SelectedItems != null) {
                    var uiItems = _InstanceDataGrid.SelectedItems.Cast<BTLiveInstance>();
                    return uiItems.ToList();
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Only rows with the running status are shown. Ready and finished rows stay in the file
        /// but are hidden from this view.
        /// </summary>
        private void LoadInstances()
        {
            this.Instances.Clear();
            BTLiveInstanceInfoMng.GetInstance().ReadInst()
                .Where(x=>x.Status == BTLiveInstanceInfoMng.Status_Running)
                .ToList()
                .ForEach(x=>this.Instances.Add(x));
        }
    }
}
