namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 无效还款还息指令DBF文件的列序号: the columns PaymentInvalidInstructionWriter fills, in the
    /// order it fills them.
    /// </summary>
    public enum PaymentInvalidInstructionDef
    {
        Client_Id = 0,
        Occur_Balance,
        Code,
        Cause,
        Write_Time,
        Write_SendTime,
    }
}
