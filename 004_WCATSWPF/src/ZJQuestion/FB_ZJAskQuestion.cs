// The question service's request and answer tables that CATSAwaitAdapter sends and reads
// (QueryZJHotQuestions, AskZJQuestions), in the layout flatc gives the tables beside them:
// fields in the order the callers pass them.

namespace ZJQuestion
{

using global::System;
using global::Google.FlatBuffers;

public struct FB_ZJQueryHotQuestionsRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  /// <summary>
  /// The root offset is read as an int at the buffer's current Position and added to it, so the
  /// ByteBuffer must be positioned at the message start. For example, Position 8 holding 12 puts
  /// the table at 20.
  /// </summary>
  public static FB_ZJQueryHotQuestionsRequest GetRootAsFB_ZJQueryHotQuestionsRequest(ByteBuffer _bb) { return (new FB_ZJQueryHotQuestionsRequest()).__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_ZJQueryHotQuestionsRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  /// <summary>
  /// Vtable slots are 4 + 2 × field id: Account is id 0 at slot 4, and UserToken is id 1 at slot 6.
  /// A slot of 0 means the field is absent, and it reads as null.
  /// </summary>
  public string Account { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string UserToken { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }

  public static Offset<ZJQuestion.FB_ZJQueryHotQuestionsRequest> CreateFB_ZJQueryHotQuestionsRequest(FlatBufferBuilder builder,
      StringOffset accountOffset = default(StringOffset),
      StringOffset userTokenOffset = default(StringOffset)) {
    builder.StartTable(2);
    // Fields are added from the highest id down. A default StringOffset has Value 0, which equals
    // the default passed, so AddOffset writes nothing and the field later reads as null.
    builder.AddOffset(1, userTokenOffset.Value, 0);
    builder.AddOffset(0, accountOffset.Value, 0);
    return new Offset<ZJQuestion.FB_ZJQueryHotQuestionsRequest>(builder.EndTable());
  }
};

public struct FB_ZJAskQuestionRequest : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static FB_ZJAskQuestionRequest GetRootAsFB_ZJAskQuestionRequest(ByteBuffer _bb) { return (new FB_ZJAskQuestionRequest()).__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_ZJAskQuestionRequest __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string Account { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string UserToken { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string SessionId { get { int o = __p.__offset(8); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string Question { get { int o = __p.__offset(10); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }

  public static Offset<ZJQuestion.FB_ZJAskQuestionRequest> CreateFB_ZJAskQuestionRequest(FlatBufferBuilder builder,
      StringOffset accountOffset = default(StringOffset),
      StringOffset userTokenOffset = default(StringOffset),
      StringOffset sessionIdOffset = default(StringOffset),
      StringOffset questionOffset = default(StringOffset)) {
    // The 4 must equal the number of field ids. Adding a field needs this count raised and a
    // reader for slot 12.
    builder.StartTable(4);
    builder.AddOffset(3, questionOffset.Value, 0);
    builder.AddOffset(2, sessionIdOffset.Value, 0);
    builder.AddOffset(1, userTokenOffset.Value, 0);
    builder.AddOffset(0, accountOffset.Value, 0);
    return new Offset<ZJQuestion.FB_ZJAskQuestionRequest>(builder.EndTable());
  }
};

public struct FB_ZJAskQuestionResponse : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static FB_ZJAskQuestionResponse GetRootAsFB_ZJAskQuestionResponse(ByteBuffer _bb) { return (new FB_ZJAskQuestionResponse()).__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb); }
  public void __init(int _i, ByteBuffer _bb) { __p = new Table(_i, _bb); }
  public FB_ZJAskQuestionResponse __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public string ReplyMessage { get { int o = __p.__offset(4); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public string RetMsg { get { int o = __p.__offset(6); return o != 0 ? __p.__string(o + __p.bb_pos) : null; } }
  public int RetCode { get { int o = __p.__offset(8); return o != 0 ? __p.bb.GetInt(o + __p.bb_pos) : (int)0; } }

  public static Offset<ZJQuestion.FB_ZJAskQuestionResponse> CreateFB_ZJAskQuestionResponse(FlatBufferBuilder builder,
      StringOffset replyMessageOffset = default(StringOffset),
      StringOffset retMsgOffset = default(StringOffset),
      int retCode = 0) {
    builder.StartTable(3);
    // A retCode of 0 equals the default and is not written. On the wire, 0 and an absent RetCode
    // are therefore the same, and the reader returns 0 for both.
    builder.AddInt(2, retCode, 0);
    builder.AddOffset(1, retMsgOffset.Value, 0);
    builder.AddOffset(0, replyMessageOffset.Value, 0);
    return new Offset<ZJQuestion.FB_ZJAskQuestionResponse>(builder.EndTable());
  }
};


}
