/*
 * Algo strategy enums: actions on an instance, account position adjustment modes, and CSV import
 * targets.
 */
namespace WCATSWPF.ViewModel.Strategy.Algo;

public enum ActionType
{
    OK = 0,
    OKStart = 1,
    Start = 2,
    Stop = 3,
    Restart = 4,
    Cancel = 5,
    Close = 6,
    Edit = 7,
    Detail = 8,
    SubOrder = 9,
    Delete = 10
}

public enum AlgoAccountPositionAdjustType
{
    AssetPercent = 0,
    PositionPercent = 1,
    ToPositionPercent = 2
}

/// <summary>
/// Adds Position at 2 beyond the Qty and Amt pair that the other import-target enums have.
/// </summary>
public enum AlgoCSVImportTargetType
{
    Qty = 0,
    Amt = 1,
    Position = 2
}
