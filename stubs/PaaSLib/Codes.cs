// Stands in for PaaSLib.SymbolTypeEnum and PaaSLib.StrategyInputReturnCode of PaaSLib (not
// served). The symbol-type numbers are the ones the terminal's own strategy screens set for the
// same kinds of symbol; the input codes are the keys of the algorithm screen's message table.
namespace PaaSLib
{
    public enum SymbolTypeEnum
    {
        DefaultType = 0,
        StockType = 1,
        FutureType = 2,
        GGTType = 3,
        OptionType = 4,
        OverseaFutureType = 5,
    }

    public enum StrategyInputReturnCode
    {
        Success = 0,
        SymbolTypeIsNotSameAsAccountType = 1,
        AlgoParmAmountValue = 2,
    }
}
