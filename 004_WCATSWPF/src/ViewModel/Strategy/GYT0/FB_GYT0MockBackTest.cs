// FlatBuffers tables of the T0 back test (GYT0MockBackTestViewModel): the request it sends through
// CATSUtilityAdapter.QueryFlatBuffer ("GYT0_BackTest", "GYT0_BackTest_DayDetail",
// "GYT0_BackTest_MinDetail") and the answers it reads, in the form the FlatBuffers compiler gives.

namespace com.zalveto.cats.GYT0MockBackTest
{

using global::System;
using global::Google.FlatBuffers;

/// <summary>
/// Request row for one stock: slot 0 holds the symbol string and slot 1 the quantity; the type only
/// builds rows and has no readers.
/// </summary>
public struct FB_GYT0MockBackTestStockInfo : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestStockInfo __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public static Offset<FB_GYT0MockBackTestStockInfo> CreateFB_GYT0MockBackTestStockInfo(FlatBufferBuilder builder,
      StringOffset symbolOffset = default(StringOffset),
      long qty = 0) {
    // Opens a table with room for two field slots; the symbol string must already be in the
    // builder, because FlatBuffers does not allow building an object while a table is open.
    builder.StartTable(2);
    // The 8-byte field is added before the 4-byte offset to keep padding small; the slot number,
    // not the call order, fixes where each field is read from. A value equal to its default, here
    // 0, is left out of the buffer unless the builder forces defaults, and readers then get 0
    // anyway.
    builder.AddLong(1, qty, 0);
    builder.AddOffset(0, symbolOffset.Value, 0);
    return new Offset<FB_GYT0MockBackTestStockInfo>(builder.EndTable());
  }
}

/// <summary>
/// The whole back-test request: begin and end dates in slots 0 and 1, and the stock vector in slot
/// 2.
/// </summary>
public struct FB_GYT0MockBackTestRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public static Offset<FB_GYT0MockBackTestRequest> CreateFB_GYT0MockBackTestRequest(FlatBufferBuilder builder,
      long begin_date = 0,
      long end_date = 0,
      VectorOffset stock_infoOffset = default(VectorOffset)) {
    // The stock vector from CreateStockInfoVector has to be finished before this call.
    builder.StartTable(3);
    builder.AddLong(1, end_date, 0);
    builder.AddLong(0, begin_date, 0);
    builder.AddOffset(2, stock_infoOffset.Value, 0);
    return new Offset<FB_GYT0MockBackTestRequest>(builder.EndTable());
  }

  /// <summary>
  /// The builder writes back to front, so elements are added from last to first to leave element 0
  /// at the front; each element is a 4-byte offset aligned to 4. Every stock table must be created
  /// before StartVector.
  /// </summary>
  public static VectorOffset CreateStockInfoVector(FlatBufferBuilder builder, Offset<FB_GYT0MockBackTestStockInfo>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
}

/// <summary>
/// Read-only view of one result row; vtable entry 4 + 2 * slot locates each field, so 4, 6 and 8
/// are slots 0, 1 and 2, and a missing field reads as null or 0.
/// </summary>
public struct FB_GYT0MockBackTestResult : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestResult __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Symbol { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public long Qty { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public double Pnl { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
}

public struct FB_GYT0MockBackTestResponse : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  /// <summary>
  /// The first 4 bytes at the buffer's Position hold the offset of the root table, counted from
  /// that Position.
  /// </summary>
  public static FB_GYT0MockBackTestResponse GetRootAsFB_GYT0MockBackTestResponse(ByteBuffer _bb) { return (new FB_GYT0MockBackTestResponse()).__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestResponse __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string ErrorCode { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string ErrorMsg { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public long ActualDays { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  /// <summary>
  /// j must stay between 0 and ResultsLength - 1; the vector holds 4-byte offsets, so element j is
  /// at j * 4 and __indirect follows it to the row table. An absent vector gives null.
  /// </summary>
  public FB_GYT0MockBackTestResult? Results(int j) { int o = __p.__offset(10); return o != 0 ? (FB_GYT0MockBackTestResult?)(new FB_GYT0MockBackTestResult()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int ResultsLength { get { int o = __p.__offset(10); return o != 0 ? __p.__vector_len(o) : 0; } }
}

/// <summary>
/// One detail row, read the same way, with eight fields in slots 0 to 7.
/// </summary>
public struct FB_GYT0MockBackTestResultDetail : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestResultDetail __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public long Date { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public long Time { get { int o = __p.__offset(6); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public string Symbol { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public long UserQty { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public long Qty { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public double Pnl { get { int o = __p.__offset(14); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
  public double PrevClosePrice { get { int o = __p.__offset(16); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
  public long Count { get { int o = __p.__offset(18); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
}

/// <summary>
/// Same layout as FB_GYT0MockBackTestResponse, except that its results vector holds detail rows.
/// </summary>
public struct FB_GYT0MockBackTestResponseDetail : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static FB_GYT0MockBackTestResponseDetail GetRootAsFB_GYT0MockBackTestResponseDetail(ByteBuffer _bb) { return (new FB_GYT0MockBackTestResponseDetail()).__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_GYT0MockBackTestResponseDetail __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string ErrorCode { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string ErrorMsg { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public long ActualDays { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public FB_GYT0MockBackTestResultDetail? Results(int j) { int o = __p.__offset(10); return o != 0 ? (FB_GYT0MockBackTestResultDetail?)(new FB_GYT0MockBackTestResultDetail()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  public int ResultsLength { get { int o = __p.__offset(10); return o != 0 ? __p.__vector_len(o) : 0; } }
}

}
