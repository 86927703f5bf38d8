using System;
using System.Runtime.InteropServices;

namespace CATSAPI_CSharp
{
	/// <summary>
	/// Result of CATSAPI_GetNext: a row was fetched.
	/// </summary>
	public enum FETCH_RET
	{
		_FETCH_RET_ROW_ = 0,
	}

	/// <summary>
	/// Return codes of the CATSAPI_ calls; zero is success.
	/// </summary>
	public enum CATSAPI_ERR
	{
		CATSAPI_ERR_SUCCESS = 0,
	}

	/// <summary>
	/// Quote record of the market-data push, laid out as STRealMarketData_Old with 64-bit prices:
	/// in an incremental update a negative field means "unchanged". Prices are scaled by the
	/// relative multiplier.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STRealMarketData
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String  symbol;
		public Int32   date;
		public Int32   time;
		public Char    stopMark;
		public Int32   cjbs;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		public String  futureCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
		public String  stkName;
		public Int32   multiplier;
		public Int64   lastPrice;
		public Int64   openPrice;
		public Int64   highPrice;
		public Int64   lowPrice;
		public Int64   prevClosePrice;
		public Int64   closePrice;
		public Int64   highLimited;
		public Int64   lowLimited;
		public Int64   settlement;
		public Int64   prevSettlement;
		public Int64   bidPrice1;
		public Int64   askPrice1;
		public Int64   bidPrice2;
		public Int64   askPrice2;
		public Int64   bidPrice3;
		public Int64   askPrice3;
		public Int64   bidPrice4;
		public Int64   askPrice4;
		public Int64   bidPrice5;
		public Int64   askPrice5;
		public Int64   bidPrice6;
		public Int64   askPrice6;
		public Int64   bidPrice7;
		public Int64   askPrice7;
		public Int64   bidPrice8;
		public Int64   askPrice8;
		public Int64   bidPrice9;
		public Int64   askPrice9;
		public Int64   bidPrice10;
		public Int64   askPrice10;
		public Int64   turnOver;
		public Int32   peRatio1;
		public Int32   peRatio2;
		public Int32   prevDelta;
		public Int32   curDelta;
		public Int64   openInterest;
		public Int64   prevOpenInterest;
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
		public Int64   curVol;
		public Int32   IOPV;
		public Int32   yieldToMaturity;
		/// <summary>
		/// 999999999 means no value.
		/// </summary>
		public Int32   accer;
		public Int64   weightedAvgBidPrice;
		public Int64   weightedAvgAskPrice;
		public Int32   status;

		/// <summary>
		/// A copy of a marshalled quote, detached from the native buffer it was read from.
		/// </summary>
		public STRealMarketData(STRealMarketData other)
		{
			this = other;
		}
	};

	/// <summary>
	/// One row of the acceleration ranking list.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STRealMarketDataAccer
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public Char[]  symbol;
		public Int32   date;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public Char[]  time;
		public Int32   accer;
		public UInt32  lastPrice;
		public UInt32  prevClosePrice;
		public Int64   turnOver;
		public Int64   volume;
	}

	/// <summary>
	/// Tick-by-tick trade of the match-detail push; the price is scaled by the relative multiplier.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STRealMarketData_MatchDetail_Internal
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  date;
		public Int32  time;
		public Int64  price;
		public Int64  volume;
		public Int32  prop;
		public Int32  increPosition;
		public Int32  multiplier;
	}

	/// <summary>
	/// Candle of the history and intraday queries: nDate is yyyyMMdd, nTime HHmmssfff, prices
	/// scaled by 10000.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STCandle
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  nDate;
		public Int32  nTime;
		public Int32  nOpen;
		public Int32  nHigh;
		public Int32  nLow;
		public Int32  nClose;
		public Int32  nLastClose;
		public Int32  nPreClose;
		public Int64  iVolume;
		public Int64  iTurover;
		public Int32  nInterest;
		public Int32  nSettle;
		public Int32  nPreSettle;
	}

	/// <summary>
	/// Bar of one symbol; prices scaled by the relative multiplier.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STBarNew
	{
		public Int32  date;
		public Int32  time;
		public Int64  openPrice;
		public Int64  closePrice;
		public Int64  highPrice;
		public Int64  lowPrice;
		public Int64  preClosePrice;
		public Int64  volume;
		public Int64  turnOver;
		public Int32  multiplier;
	}

	/// <summary>
	/// Bar of a list of symbols: STBarNew with the symbol first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STBarExNew
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public Char[] symbol;
		public Int32  date;
		public Int32  time;
		public Int64  openPrice;
		public Int64  closePrice;
		public Int64  highPrice;
		public Int64  lowPrice;
		public Int64  preClosePrice;
		public Int64  volume;
		public Int64  turnOver;
		public Int32  multiplier;
	}

	/// <summary>
	/// Header of the sector answers, followed by count records.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STBKInfoRsp
	{
		public Int32  errCode;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public String errMsg;
		public Int32  count;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STBKInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String bkid;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
		public String name;
		public Int32  levelNum;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STBKComp
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  inDate;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
	public struct STDayDerivedIndex
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public String symbol;
		public Int32  inDate;
		public Double HSL;
		public Double HSLLTGB;
		public Double marketValue;
		public Double marketValueCir;
		public Double pe;
		public Double pe_ttm;
		public Double pb;
		public Double pcf;
		public Double pcf_ttm;
		public Double ps;
		public Double ps_ttm;
		public Double DRZGB;
		public Double DRLTGB;
		public Double DRZYLTGB;
		public Double DRJZC;
	}
}
