/*
 * Throttles selection and editability refreshes for a list of review instructions. While an
 * editing iteration is active, instruction refresh notifications and selection changes only set
 * flags. A dispatcher timer ticking every 2 seconds turns any raised flag into a single
 * UpdateEditableAndSelectInfo call posted to the items view. After an instruction update, it adds
 * one follow-up call once a tick passes with no new flags. ReviewInstructionStatus holds three
 * status codes as strings.
 */
using System;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel
{
    public class ReviewInstructionsSelectionManager : ItemsSelectionManager
    {
        private DateTime LastTickHandleTime { get; set; } = DateTime.MinValue;
        private EventHandler _InstructionUpdateHandler;
        private System.Windows.Threading.DispatcherTimer _Timer;
        public ReviewInstructionsSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
        {
            // Both base update flags are switched off; refreshes in this class come from the
            // timer.
            IsUpdateSelectInfoInCollectionChange = false;
            IsUpdateSelectInfoInSelectionChanged = false;
            // Stored once, so registration and removal hand the adapter the same delegate
            // instance.
            _InstructionUpdateHandler = InstructionUpdateHandler;
            PropertyChanged += ReviewInstructionsSelectionManager_PropertyChanged;

            _Timer = new System.Windows.Threading.DispatcherTimer();
            _Timer.Interval = TimeSpan.FromMilliseconds(2000);
            // The tick handler captures only a weak reference, so the running timer does not keep
            // the manager reachable through it. Once the manager has been collected, the next tick
            // stops the timer.
            var weakSelf = new WeakReference<ReviewInstructionsSelectionManager>(this);
            _Timer.Tick += (sender, e) =>
            {
                if (weakSelf.TryGetTarget(out var self))
                    self._Timer_Tick(sender, e);
                else
                    (sender as System.Windows.Threading.DispatcherTimer)?.Stop();
            };
            _Timer.Start();

        }

        private void _Timer_Tick(object? sender, EventArgs e)
        {
            if (IsInstructionUpdated || IsSelectionUpdated)
            {
                // The instruction flag is read before both flags are cleared, so the follow-up
                // timestamp is set only for instruction updates.
                bool isInstructionUpdated = IsInstructionUpdated;
                IsInstructionUpdated = false;
                IsSelectionUpdated = false;

                if (isInstructionUpdated)
                {
                    // Recorded so that a later quiet tick runs one more update, roughly 2 to 4
                    // seconds after this one.
                    LastTickHandleTime = DateTime.Now;
                }

                CommonHelpers.TryBeginInvoke(ItemsView, () =>
                {
                    UpdateEditableAndSelectInfo(false);
                });
                return;
            }
            else if (LastTickHandleTime != DateTime.MinValue)
            {
                // Example: an update is handled at time t. The tick near t + 2 finds no flags and,
                // once at least 2 seconds have passed, runs the follow-up. It then clears the
                // timestamp so the follow-up runs only once.
                if ((DateTime.Now - LastTickHandleTime).TotalSeconds >= 2.0)
                {
                    LastTickHandleTime = DateTime.MinValue;
                    CommonHelpers.TryBeginInvoke(ItemsView, () =>
                    {
                        UpdateEditableAndSelectInfo(false);
                    });
                }
            }


        }

        private void ReviewInstructionsSelectionManager_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Listening follows the editing state: entering it subscribes to instruction refreshes
            // and selection changes, and leaving it removes both.
            if (e.PropertyName == nameof(IsEditingIteration))
            {
                if (IsEditingIteration)
                {
                    CATSReviewInstructionAdapter.RegisterWeakRefreshEvent(_InstructionUpdateHandler);
                    SelectionChanged += ReviewInstructionsSelectionManager_SelectionChanged;
                }
                else
                {
                    CATSReviewInstructionAdapter.UnRegisterWeakRefreshEvent(_InstructionUpdateHandler);
                    SelectionChanged -= ReviewInstructionsSelectionManager_SelectionChanged;
                }
            }
        }

        bool IsSelectionUpdated { get; set; }
        private void ReviewInstructionsSelectionManager_SelectionChanged()
        {
            IsSelectionUpdated = true;
        }

        bool IsInstructionUpdated { get; set; } = false;

        private void InstructionUpdateHandler(object? sender, EventArgs arg)
        {
            IsInstructionUpdated = true;
        }

        /// <summary>
        /// Makes no per-item editability change.
        /// </summary>
        protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditType)
        {

        }
    }

    public class ReviewInstructionStatus
    {
        public static readonly string New = "0";
        public static readonly string Confirmed = "1";
        public static readonly string Rejected = "2";
    }
}
