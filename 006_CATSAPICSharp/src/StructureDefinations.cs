/*
 * Declares fixed-layout records for exchanging market data with native code: a quote snapshot with
 * ten price and volume levels per side, an order-queue record and a tick record. It also declares
 * a callback signature that receives a raw pointer. Each struct is packed to one byte with ANSI
 * text, so field order and sizes must match the native layout exactly. Changing any field shifts
 * every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
	/// <summary>
	/// Pack=1 removes padding, so date sits at offset 32 right after the 32-byte symbol, then time
	/// at 36, the one-byte stopMark at 40 and cjbs at 41.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1,CharSet=CharSet.Ansi)]
	public struct STRealMarketData_Old
	{
		/// <summary>
		/// ByValTStr embeds a fixed 32-byte buffer that includes the terminating null, so at most
		/// 31 characters are kept.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String  symbol;
		public Int32   date;
		public Int32   time;
		/// <summary>
		/// Under CharSet.Ansi this Char takes one byte in the native layout, not two.
		/// </summary>
		public Char    stopMark;
		public Int32   cjbs;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public String  futureCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public String  stkName;
		public UInt32  lastPrice;
		public UInt32  openPrice;
		public UInt32  highPrice;
		public UInt32  lowPrice;
		public UInt32  prevClosePrice;
		public UInt32  closePrice;
		public UInt32  highLimited;
		public UInt32  lowLimited;
		public UInt32  settlement;
		public UInt32  prevSettlement;
		public UInt32  bidPrice1;
		public UInt32  askPrice1;
		public UInt32  bidPrice2;
		public UInt32  askPrice2;
		public UInt32  bidPrice3;
		public UInt32  askPrice3;
		public UInt32  bidPrice4;
		public UInt32  askPrice4;
		public UInt32  bidPrice5;
		public UInt32  askPrice5;
		public UInt32  bidPrice6;
		public UInt32  askPrice6;
		public UInt32  bidPrice7;
		public UInt32  askPrice7;
		public UInt32  bidPrice8;
		public UInt32  askPrice8;
		public UInt32  bidPrice9;
		public UInt32  askPrice9;
		public UInt32  bidPrice10;
		public UInt32  askPrice10;
		public Int64   turnOver;
		public Int32   peRatio1;
		public Int32   peRatio2;
		public Int32   prevDelta;
		public Int32   curDelta;
		public Int32   openInterest;
		public Int32   prevOpenInterest;
		public Int64   volume;
		public Int32   bidVol1;
		public Int32   askVol1;
		public Int32   bidVol2;
		public Int32   askVol2;
		public Int32   bidVol3;
		public Int32   askVol3;
		public Int32   bidVol4;
		public Int32   askVol4;
		public Int32   bidVol5;
		public Int32   askVol5;
		public Int32   bidVol6;
		public Int32   askVol6;
		public Int32   bidVol7;
		public Int32   askVol7;
		public Int32   bidVol8;
		public Int32   askVol8;
		public Int32   bidVol9;
		public Int32   askVol9;
		public Int32   bidVol10;
		public Int32   askVol10;
		public Int32   curVol;
		public Int32   IOPV;
		public Int32   yieldToMaturity;
	};
	
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STRealMarketData_OrderQueue_Internal
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  date;
		public Int32  time;
		public Char   side;
		public UInt32 price;
		public UInt32 orderCnt;
		public UInt32 abItems;
		/// <summary>
		/// The 200 Int32 values (800 bytes) are stored inline rather than behind a pointer, so the
		/// record size is fixed by SizeConst.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
		public Int32[] abVolume;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STRealMarketData_Tick
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  date;
		public Int32  time;
		public Int64  index;
		public Int64  price;
		public Int64  volume;
		public Int64  turnover;
		public Int32  multiplier;
	}

	/// <summary>
	/// A delegate handed to native code must stay referenced from managed code while native code
	/// may call it, or the garbage collector can reclaim it.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void TS_Notify_t(IntPtr vp);
}
