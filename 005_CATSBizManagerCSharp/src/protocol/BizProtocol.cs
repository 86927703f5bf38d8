/*
 * Defines FlatBuffers views and builders for a trade record and for paged order and trade fetch
 * requests and responses. Each struct reads by wrapping a ByteBuffer in a Table found through the
 * root offset, and each property looks up its vtable slot, returning null or zero when the field
 * is absent. Writing runs in a fixed order: create strings and vectors first, then StartTable, the
 * Add calls and End, then Finish. A request carries an account, a node, a PositionId and a
 * PageSize, and the matching response returns NextPositionId plus a vector of records for the
 * caller to loop over.
 */
using System;
using Google.FlatBuffers;
namespace protocol
{
/// <summary>
/// A zero-copy view of one trade record inside a ByteBuffer, usable either as a root table or as an
/// element of a trade vector.
/// </summary>
public struct FB_Trade : IFlatbufferObject
{
  /// <summary>
  /// Holds the buffer and the table's start position, and every accessor reads through it, so the
  /// struct's values change if the underlying buffer is reused.
  /// </summary>
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static FB_Trade GetRootAsFB_Trade(ByteBuffer _bb) { return GetRootAsFB_Trade(_bb, new FB_Trade()); }
  /// <summary>
  /// The first four bytes at Position hold the distance from Position to the root table. For
  /// example, Position 0 with a stored value of 12 puts the table at byte 12. For a size-prefixed
  /// buffer, Position must already be past the length prefix.
  /// </summary>
  public static FB_Trade GetRootAsFB_Trade(ByteBuffer _bb, FB_Trade obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_Trade __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable slot 4 is field index 0, and each later field adds 2 (Symbol, index 2, is slot 8).
  /// __offset returns 0 when the field was never written, which gives null here.
  /// </summary>
  public string AcctType { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  /// <summary>
  /// Returns the raw UTF-8 bytes without allocating a string, or null when the field is absent.
  /// </summary>
  public ArraySegment<byte>? GetAcctTypeBytes() { return __p.__vector_as_arraysegment(4); }
  public string Acct { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetAcctBytes() { return __p.__vector_as_arraysegment(6); }
  public string Symbol { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetSymbolBytes() { return __p.__vector_as_arraysegment(8); }
  /// <summary>
  /// Reads as 0 both when the stored value is 0 and when the field is absent, because the builder
  /// skips values equal to the default.
  /// </summary>
  public long Quantity { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetLong(o + __p.bb_pos) : (long)0; } }
  public double Price { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
  public double Balance { get { int o = __p.__offset(14); return o != 0 ? __p.bb.GetDouble(o + __p.bb_pos) : (double)0.0; } }
  public string TradeSide { get { int o = __p.__offset(16); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetTradeSideBytes() { return __p.__vector_as_arraysegment(16); }
  public string TradeType { get { int o = __p.__offset(18); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetTradeTypeBytes() { return __p.__vector_as_arraysegment(18); }
  public string OrderNo { get { int o = __p.__offset(20); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetOrderNoBytes() { return __p.__vector_as_arraysegment(20); }
  public string TradeNo { get { int o = __p.__offset(22); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetTradeNoBytes() { return __p.__vector_as_arraysegment(22); }
  public string Time { get { int o = __p.__offset(24); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetTimeBytes() { return __p.__vector_as_arraysegment(24); }

  /// <summary>
  /// All string offsets must be created before this call, because the builder cannot write a string
  /// while a table is open. Any offset left at default has Value 0, matches AddOffset's default and
  /// is not written, so it reads back as null.
  /// </summary>
  public static Offset<FB_Trade> CreateFB_Trade(FlatBufferBuilder builder,
      StringOffset acctTypeOffset = default(StringOffset),
      StringOffset acctOffset = default(StringOffset),
      StringOffset symbolOffset = default(StringOffset),
      long quantity = 0,
      double price = 0.0,
      double balance = 0.0,
      StringOffset tradeSideOffset = default(StringOffset),
      StringOffset tradeTypeOffset = default(StringOffset),
      StringOffset orderNoOffset = default(StringOffset),
      StringOffset tradeNoOffset = default(StringOffset),
      StringOffset timeOffset = default(StringOffset)) {
    // Eleven matches the field count; a different number would make EndTable write a wrong
    // vtable.
    builder.StartTable(11);
    // The 8-byte fields go in first and the 4-byte offsets after them, which keeps alignment
    // padding small. The order of Add calls does not change field indexes.
    FB_Trade.AddBalance(builder, balance);
    FB_Trade.AddPrice(builder, price);
    FB_Trade.AddQuantity(builder, quantity);
    FB_Trade.AddTime(builder, timeOffset);
    FB_Trade.AddTradeNo(builder, tradeNoOffset);
    FB_Trade.AddOrderNo(builder, orderNoOffset);
    FB_Trade.AddTradeType(builder, tradeTypeOffset);
    FB_Trade.AddTradeSide(builder, tradeSideOffset);
    FB_Trade.AddSymbol(builder, symbolOffset);
    FB_Trade.AddAcct(builder, acctOffset);
    FB_Trade.AddAcctType(builder, acctTypeOffset);
    return FB_Trade.EndFB_Trade(builder);
  }

  /// <summary>
  /// Manual path: call this, then any of the Add methods, then EndFB_Trade, with every string
  /// created beforehand.
  /// </summary>
  public static void StartFB_Trade(FlatBufferBuilder builder) { builder.StartTable(11); }
  /// <summary>
  /// Index 0 maps to vtable slot 4, which the AcctType property reads.
  /// </summary>
  public static void AddAcctType(FlatBufferBuilder builder, StringOffset acctTypeOffset) { builder.AddOffset(0, acctTypeOffset.Value, 0); }
  public static void AddAcct(FlatBufferBuilder builder, StringOffset acctOffset) { builder.AddOffset(1, acctOffset.Value, 0); }
  public static void AddSymbol(FlatBufferBuilder builder, StringOffset symbolOffset) { builder.AddOffset(2, symbolOffset.Value, 0); }
  /// <summary>
  /// A quantity of 0 equals the default and is omitted unless the builder forces defaults.
  /// </summary>
  public static void AddQuantity(FlatBufferBuilder builder, long quantity) { builder.AddLong(3, quantity, 0); }
  public static void AddPrice(FlatBufferBuilder builder, double price) { builder.AddDouble(4, price, 0.0); }
  public static void AddBalance(FlatBufferBuilder builder, double balance) { builder.AddDouble(5, balance, 0.0); }
  public static void AddTradeSide(FlatBufferBuilder builder, StringOffset tradeSideOffset) { builder.AddOffset(6, tradeSideOffset.Value, 0); }
  public static void AddTradeType(FlatBufferBuilder builder, StringOffset tradeTypeOffset) { builder.AddOffset(7, tradeTypeOffset.Value, 0); }
  public static void AddOrderNo(FlatBufferBuilder builder, StringOffset orderNoOffset) { builder.AddOffset(8, orderNoOffset.Value, 0); }
  public static void AddTradeNo(FlatBufferBuilder builder, StringOffset tradeNoOffset) { builder.AddOffset(9, tradeNoOffset.Value, 0); }
  public static void AddTime(FlatBufferBuilder builder, StringOffset timeOffset) { builder.AddOffset(10, timeOffset.Value, 0); }
  /// <summary>
  /// EndTable writes the vtable for the fields added since StartTable and returns the table's
  /// offset, which can be passed to Finish or placed in a trade vector.
  /// </summary>
  public static Offset<FB_Trade> EndFB_Trade(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<FB_Trade>(o);
  }
  /// <summary>
  /// Writes the root offset that GetRootAsFB_Trade later reads from the buffer's start.
  /// </summary>
  public static void FinishFB_TradeBuffer(FlatBufferBuilder builder, Offset<FB_Trade> offset) { builder.Finish(offset.Value); }
  /// <summary>
  /// Adds a 4-byte length before the root offset, which a reader must skip before calling
  /// GetRootAsFB_Trade.
  /// </summary>
  public static void FinishSizePrefixedFB_TradeBuffer(FlatBufferBuilder builder, Offset<FB_Trade> offset) { builder.FinishSizePrefixed(offset.Value); }
};

/// <summary>
/// Asks for one page of orders: AcctType, Acct and Node pick the source, PositionId says where to
/// start and PageSize says how many to return.
/// </summary>
public struct TdsFetchOrderRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TdsFetchOrderRequest GetRootAsTdsFetchOrderRequest(ByteBuffer _bb) { return GetRootAsTdsFetchOrderRequest(_bb, new TdsFetchOrderRequest()); }
  public static TdsFetchOrderRequest GetRootAsTdsFetchOrderRequest(ByteBuffer _bb, TdsFetchOrderRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public TdsFetchOrderRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string AcctType { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetAcctTypeBytes() { return __p.__vector_as_arraysegment(4); }
  public string Acct { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetAcctBytes() { return __p.__vector_as_arraysegment(6); }
  public string Node { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetNodeBytes() { return __p.__vector_as_arraysegment(8); }
  /// <summary>
  /// An absent PositionId reads as 0, the same as an explicit 0, so a request built without it
  /// starts from position 0.
  /// </summary>
  public int PositionId { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }
  public int PageSize { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static Offset<TdsFetchOrderRequest> CreateTdsFetchOrderRequest(FlatBufferBuilder builder,
      StringOffset acctTypeOffset = default(StringOffset),
      StringOffset acctOffset = default(StringOffset),
      StringOffset nodeOffset = default(StringOffset),
      int positionId = 0,
      int pageSize = 0) {
    // Five fields, matching indexes 0 to 4 used by the Add methods below.
    builder.StartTable(5);
    // The two ints go first, then the three string offsets, which are also 4 bytes, so no padding
    // is needed between them.
    TdsFetchOrderRequest.AddPageSize(builder, pageSize);
    TdsFetchOrderRequest.AddPositionId(builder, positionId);
    TdsFetchOrderRequest.AddNode(builder, nodeOffset);
    TdsFetchOrderRequest.AddAcct(builder, acctOffset);
    TdsFetchOrderRequest.AddAcctType(builder, acctTypeOffset);
    return TdsFetchOrderRequest.EndTdsFetchOrderRequest(builder);
  }

  public static void StartTdsFetchOrderRequest(FlatBufferBuilder builder) { builder.StartTable(5); }
  public static void AddAcctType(FlatBufferBuilder builder, StringOffset acctTypeOffset) { builder.AddOffset(0, acctTypeOffset.Value, 0); }
  public static void AddAcct(FlatBufferBuilder builder, StringOffset acctOffset) { builder.AddOffset(1, acctOffset.Value, 0); }
  public static void AddNode(FlatBufferBuilder builder, StringOffset nodeOffset) { builder.AddOffset(2, nodeOffset.Value, 0); }
  public static void AddPositionId(FlatBufferBuilder builder, int positionId) { builder.AddInt(3, positionId, 0); }
  public static void AddPageSize(FlatBufferBuilder builder, int pageSize) { builder.AddInt(4, pageSize, 0); }
  public static Offset<TdsFetchOrderRequest> EndTdsFetchOrderRequest(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<TdsFetchOrderRequest>(o);
  }
  public static void FinishTdsFetchOrderRequestBuffer(FlatBufferBuilder builder, Offset<TdsFetchOrderRequest> offset) { builder.Finish(offset.Value); }
  public static void FinishSizePrefixedTdsFetchOrderRequestBuffer(FlatBufferBuilder builder, Offset<TdsFetchOrderRequest> offset) { builder.FinishSizePrefixed(offset.Value); }
};

/// <summary>
/// One page of orders, plus the position to send as PositionId in the next request.
/// </summary>
public struct TdsFetchOrderResponse : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TdsFetchOrderResponse GetRootAsTdsFetchOrderResponse(ByteBuffer _bb) { return GetRootAsTdsFetchOrderResponse(_bb, new TdsFetchOrderResponse()); }
  public static TdsFetchOrderResponse GetRootAsTdsFetchOrderResponse(ByteBuffer _bb, TdsFetchOrderResponse obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public TdsFetchOrderResponse __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Only stored and read here; an absent field reads as 0.
  /// </summary>
  public int NextPositionId { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }
  /// <summary>
  /// The vector holds 4-byte relative offsets, so element j sits at the vector's data start plus
  /// j*4 (j = 2 is 8 bytes in), and __indirect follows it to the order table. Callers must keep j
  /// between 0 and OrderLength - 1. Returns null when the vector is absent.
  /// </summary>
  public FB_Order? Order(int j) { int o = __p.__offset(6); return o != 0 ? (FB_Order?)(new FB_Order()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  /// <summary>
  /// Gives 0 when the vector is absent, so a loop bounded by OrderLength simply does nothing.
  /// </summary>
  public int OrderLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<TdsFetchOrderResponse> CreateTdsFetchOrderResponse(FlatBufferBuilder builder,
      int nextPositionId = 0,
      VectorOffset orderOffset = default(VectorOffset)) {
    // Both fields are 4 bytes wide, so the order of the two Add calls adds no padding.
    builder.StartTable(2);
    TdsFetchOrderResponse.AddOrder(builder, orderOffset);
    TdsFetchOrderResponse.AddNextPositionId(builder, nextPositionId);
    return TdsFetchOrderResponse.EndTdsFetchOrderResponse(builder);
  }

  public static void StartTdsFetchOrderResponse(FlatBufferBuilder builder) { builder.StartTable(2); }
  public static void AddNextPositionId(FlatBufferBuilder builder, int nextPositionId) { builder.AddInt(0, nextPositionId, 0); }
  public static void AddOrder(FlatBufferBuilder builder, VectorOffset orderOffset) { builder.AddOffset(1, orderOffset.Value, 0); }
  /// <summary>
  /// The builder writes back to front, so the offsets are added from last to first to leave data[0]
  /// as element 0. For example, with three offsets it adds data[2], then data[1], then data[0].
  /// Each order table must be finished before this call.
  /// </summary>
  public static VectorOffset CreateOrderVector(FlatBufferBuilder builder, Offset<FB_Order>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// Manual path: after this, add exactly numElems offsets in reverse order and then call EndVector
  /// on the builder.
  /// </summary>
  public static void StartOrderVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<TdsFetchOrderResponse> EndTdsFetchOrderResponse(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<TdsFetchOrderResponse>(o);
  }
  public static void FinishTdsFetchOrderResponseBuffer(FlatBufferBuilder builder, Offset<TdsFetchOrderResponse> offset) { builder.Finish(offset.Value); }
  public static void FinishSizePrefixedTdsFetchOrderResponseBuffer(FlatBufferBuilder builder, Offset<TdsFetchOrderResponse> offset) { builder.FinishSizePrefixed(offset.Value); }
};

/// <summary>
/// Same paging layout as the order request, but asks for trades.
/// </summary>
public struct TdsFetchTradeRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TdsFetchTradeRequest GetRootAsTdsFetchTradeRequest(ByteBuffer _bb) { return GetRootAsTdsFetchTradeRequest(_bb, new TdsFetchTradeRequest()); }
  public static TdsFetchTradeRequest GetRootAsTdsFetchTradeRequest(ByteBuffer _bb, TdsFetchTradeRequest obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public TdsFetchTradeRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string AcctType { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetAcctTypeBytes() { return __p.__vector_as_arraysegment(4); }
  public string Acct { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetAcctBytes() { return __p.__vector_as_arraysegment(6); }
  public string Node { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public ArraySegment<byte>? GetNodeBytes() { return __p.__vector_as_arraysegment(8); }
  /// <summary>
  /// Reads as 0 when absent, so omitting it and passing 0 give the same request.
  /// </summary>
  public int PositionId { get { int o = __p.__offset(10); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }
  public int PageSize { get { int o = __p.__offset(12); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static Offset<TdsFetchTradeRequest> CreateTdsFetchTradeRequest(FlatBufferBuilder builder,
      StringOffset acctTypeOffset = default(StringOffset),
      StringOffset acctOffset = default(StringOffset),
      StringOffset nodeOffset = default(StringOffset),
      int positionId = 0,
      int pageSize = 0) {
    // Five fields; the ints are added before the three string offsets.
    builder.StartTable(5);
    TdsFetchTradeRequest.AddPageSize(builder, pageSize);
    TdsFetchTradeRequest.AddPositionId(builder, positionId);
    TdsFetchTradeRequest.AddNode(builder, nodeOffset);
    TdsFetchTradeRequest.AddAcct(builder, acctOffset);
    TdsFetchTradeRequest.AddAcctType(builder, acctTypeOffset);
    return TdsFetchTradeRequest.EndTdsFetchTradeRequest(builder);
  }

  public static void StartTdsFetchTradeRequest(FlatBufferBuilder builder) { builder.StartTable(5); }
  public static void AddAcctType(FlatBufferBuilder builder, StringOffset acctTypeOffset) { builder.AddOffset(0, acctTypeOffset.Value, 0); }
  public static void AddAcct(FlatBufferBuilder builder, StringOffset acctOffset) { builder.AddOffset(1, acctOffset.Value, 0); }
  public static void AddNode(FlatBufferBuilder builder, StringOffset nodeOffset) { builder.AddOffset(2, nodeOffset.Value, 0); }
  public static void AddPositionId(FlatBufferBuilder builder, int positionId) { builder.AddInt(3, positionId, 0); }
  public static void AddPageSize(FlatBufferBuilder builder, int pageSize) { builder.AddInt(4, pageSize, 0); }
  public static Offset<TdsFetchTradeRequest> EndTdsFetchTradeRequest(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<TdsFetchTradeRequest>(o);
  }
  public static void FinishTdsFetchTradeRequestBuffer(FlatBufferBuilder builder, Offset<TdsFetchTradeRequest> offset) { builder.Finish(offset.Value); }
  public static void FinishSizePrefixedTdsFetchTradeRequestBuffer(FlatBufferBuilder builder, Offset<TdsFetchTradeRequest> offset) { builder.FinishSizePrefixed(offset.Value); }
};

/// <summary>
/// One page of FB_Trade records, plus the position to request next.
/// </summary>
public struct TdsFetchTradeResponse : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static TdsFetchTradeResponse GetRootAsTdsFetchTradeResponse(ByteBuffer _bb) { return GetRootAsTdsFetchTradeResponse(_bb, new TdsFetchTradeResponse()); }
  public static TdsFetchTradeResponse GetRootAsTdsFetchTradeResponse(ByteBuffer _bb, TdsFetchTradeResponse obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public TdsFetchTradeResponse __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public int NextPositionId { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }
  /// <summary>
  /// Element j is at the vector start plus j*4 and is dereferenced into an FB_Trade view over the
  /// same buffer; keep j below TradeLength.
  /// </summary>
  public FB_Trade? Trade(int j) { int o = __p.__offset(6); return o != 0 ? (FB_Trade?)(new FB_Trade()).__assign(__p.__indirect(__p.__vector(o) + j * 4), __p.bb) : null; }
  /// <summary>
  /// Gives 0 when no trade vector was written, as well as for an empty vector.
  /// </summary>
  public int TradeLength { get { int o = __p.__offset(6); return o != 0 ? __p.__vector_len(o) : 0; } }

  public static Offset<TdsFetchTradeResponse> CreateTdsFetchTradeResponse(FlatBufferBuilder builder,
      int nextPositionId = 0,
      VectorOffset tradeOffset = default(VectorOffset)) {
    // Two fields: the trade vector offset at index 1 and NextPositionId at index 0.
    builder.StartTable(2);
    TdsFetchTradeResponse.AddTrade(builder, tradeOffset);
    TdsFetchTradeResponse.AddNextPositionId(builder, nextPositionId);
    return TdsFetchTradeResponse.EndTdsFetchTradeResponse(builder);
  }

  public static void StartTdsFetchTradeResponse(FlatBufferBuilder builder) { builder.StartTable(2); }
  public static void AddNextPositionId(FlatBufferBuilder builder, int nextPositionId) { builder.AddInt(0, nextPositionId, 0); }
  public static void AddTrade(FlatBufferBuilder builder, VectorOffset tradeOffset) { builder.AddOffset(1, tradeOffset.Value, 0); }
  /// <summary>
  /// Adds the trade offsets from last to first so that data[0] reads back as Trade(0); each
  /// FB_Trade must be ended before this call.
  /// </summary>
  public static VectorOffset CreateTradeVector(FlatBufferBuilder builder, Offset<FB_Trade>[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i].Value); return builder.EndVector(); }
  /// <summary>
  /// Add numElems trade offsets in reverse order after this, then call EndVector.
  /// </summary>
  public static void StartTradeVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static Offset<TdsFetchTradeResponse> EndTdsFetchTradeResponse(FlatBufferBuilder builder) {
    int o = builder.EndTable();
    return new Offset<TdsFetchTradeResponse>(o);
  }
  /// <summary>
  /// Writes the root offset that GetRootAsTdsFetchTradeResponse reads back.
  /// </summary>
  public static void FinishTdsFetchTradeResponseBuffer(FlatBufferBuilder builder, Offset<TdsFetchTradeResponse> offset) { builder.Finish(offset.Value); }
  /// <summary>
  /// A reader of this buffer must skip the 4-byte length before reading the root.
  /// </summary>
  public static void FinishSizePrefixedTdsFetchTradeResponseBuffer(FlatBufferBuilder builder, Offset<TdsFetchTradeResponse> offset) { builder.FinishSizePrefixed(offset.Value); }
};

}
