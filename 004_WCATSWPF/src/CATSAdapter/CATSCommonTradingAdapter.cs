namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Trading constants the order-entry screens import (using static): the kind of symbol an
    /// entry is for, numbered as the strategy parameters number it (1 stock, 2 future, 3 Hong
    /// Kong stock connect; 0 none chosen).
    /// </summary>
    public static class CATSCommonTradingAdapter
    {
        public enum ENUM_SYMBOLTYPE
        {
            NOSELECT = 0,
            STOCK = 1,
            FUTURE = 2,
            GGT = 3,
        }
    }
}
