using Google.FlatBuffers;
using WCATSWPF.Common;
using zentevia;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Fills a view model from one zentevia reply row: each column goes to the property of its
    /// name (Helpers.SetValueWithConvert); columns with no such property are skipped.
    /// </summary>
    public static class CHelper
    {
        public static void FlatBufferModelBuilder(Row row, object model)
        {
            var type = model.GetType();
            for (int i = 0; i < row.AstColValLength; i++)
            {
                var col = row.AstColVal(i).Value;
                type.GetProperty(col.SzColName ?? "")?.SetValueWithConvert(model, col.SzColValue);
            }
        }
    }

    /// <summary>
    /// The failure a service answers in place of a Response (CATSAwaitAdapter.EntrustsAndCompacts.cs reads it when the
    /// reply carries no Response): its code and message, as a FlatBuffers table in the layout of
    /// the zentevia tables.
    /// </summary>
    public struct RetMsg : IFlatbufferObject
    {
        private Table __p;
        public ByteBuffer ByteBuffer { get { return __p.bb; } }
        public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
        public RetMsg __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

        public int Ret_Code { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : 0; } }
        public string Ret_Msg { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
    }
}
