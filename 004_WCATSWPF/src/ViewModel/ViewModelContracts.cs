/*
 * Small view-model contracts: chart size, a double-click command, frame add and remove
 * notifications with a removal check, icon sources, privileges, selection state, and strategy
 * instances that run operations through a callback.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel
{
    public interface IChart
    {
        Size ChartSize { get; set; }
    }

    public interface IDoubleClickItem
    {
        ICommand DoubleClickCommand { get; }
    }

    public interface IFrameViewModelObserver
    {
        void AddedToFrame();
        void RemovedFromeFrame();
        bool PrevRemoveConfirm();
    }

    internal interface IIconViewModel
    {
        string IconSource { get; }
        string AccentIconSource { get; }
    }

    public interface IPrivileges
    {
        string FunctionId { get; }
        bool IsVisible { get; }
        bool IsEnable { get; }
    }

    public interface ISelectableItem
    {
        bool IsSelected { get; set; }
        bool IsCurrentEditable { get; set; }
    }

    public interface IStrategyInstanceViewModel
    {
        string StrategyDescription { get; }
        StrategyStatus Status { get; set; }
        string StrategyName { get; }
        StrategyType StrategyType { get; }
        /// <summary>
        /// The outcome comes back through the callback as a bool and a message string, not as a
        /// return value.
        /// </summary>
        void DoOperation(StrategyOperationType operationType, Action<bool, string> callback);
    }
}
