namespace WCATSWPF.ViewModel.Strategy.GYBB;

/// <summary>
/// Input codes of GYBBAddViewModel.GetInputCode: 0 lets the instance be added, any other code is
/// shown with the message InitCodeToMsgDic gives for it.
/// </summary>
public enum StrategyInputCode
{
    success = 0,
    no_select_account,
    no_select_symbol,
    no_select_begin_time,
    no_select_end_time,
    no_input_speed
}
