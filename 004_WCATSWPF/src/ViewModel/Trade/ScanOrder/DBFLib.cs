/*
 * Declares the cdecl entry points of dbf_lib.dll for opening, reading, writing and flushing DBF
 * records, plus managed helpers around them. Callers open a handle with DBF_Open and clear and
 * fill the record buffer with DBF_SetField or DBF_SetField_TrimLength. They then commit the buffer
 * with DBF_WriteRecord or DBF_AppendRecord, and finally call DBF_Close. The static constructor
 * prepares code page 936, so that DBF_SetField_TrimLength can measure strings in bytes against the
 * column sizes read by GetDbfColumns.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace WCATSWPF.ViewModel.Trade.ScanOrder
{
    /*
     DBF_OPEN_MODE_SHARE_OPEN         = [2];
     DBF_OPEN_MODE_READ_ONLY          = [4];
     DBF_OPEN_MODE_READ_WRITE         = [8];

     DBF_OPEN_MODE_EXCL_OPEN          = [1];
     DBF_OPEN_MODE_AUTO_READ_LOCK     = [16];
     DBF_OPEN_MODE_AUTO_WRITE_LOCK    = [32];
     DBF_OPEN_MODE_AUTO_LOCK          = [48];
     DBF_OPEN_MODE_XBASE_LOCK         = [64];
     DBF_OPEN_MODE_CLIPPER_LOCK       = [128];*/
    public partial class DBFLib
    {
        /// <summary>
        /// These modes are single bits meant to be OR-ed; for example, OPEN_MODE_READ_WRITE |
        /// OPEN_MODE_SHARE_OPEN = 10, and OPEN_MODE_AUTO_LOCK is 48.
        /// </summary>
        public const int OPEN_MODE_SHARE_OPEN = 2;

        public const int OPEN_MODE_READ_ONLY = 4;

        public const int OPEN_MODE_READ_WRITE = 8;

        public const int OPEN_MODE_EXCL_OPEN = 1;

        public const int OPEN_MODE_AUTO_READ_LOCK = 16;

        public const int OPEN_MODE_AUTO_WRITE_LOCK = 32;

        public const int OPEN_MODE_AUTO_LOCK = 16 | 32;

        public const int OPEN_MODE_XBASE_LOCK = 64;

        public const int OPEN_MODE_CLIPPER_LOCK = 128;

        /// <summary>
        /// Open or Create a DBF File
        /// 系统默认为windows code page:936-Chinese Simplified(GB2312)
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="filename"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_Open(ref IntPtr hHandle, string filename, int mode);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_Close(IntPtr hHandle);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_GetRecordNumber(IntPtr hHandle);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_ReadRecord(IntPtr hHandle, int rec);

        /// <summary>
        /// get_field( IntPtr hHandle , uint index , StringBuilder sb , uint bufLen )
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="index"></param>
        /// <param name="sb"></param>
        /// <param name="bufLen"></param>
        /// <returns></returns>
        [DllImport("dbf_lib.dll", EntryPoint = "DBF_GetField", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int get_field_Internal(IntPtr hHandle, uint index, StringBuilder sb, uint bufLen);

        [DllImport("dbf_lib.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_SetField(IntPtr hHandle, uint index, string data);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_ClearRecordBuffer(IntPtr hHandle);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_AppendRecord(IntPtr hHandle);

        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_WriteRecord(IntPtr hHandle, int rec);

        /// <summary>
        /// 刷新(写文件)
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("dbf_lib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DBF_Flush(IntPtr hHandle);

        /// <summary>
        /// Supplies a fixed 512-character StringBuilder and passes 512 as its length, then returns
        /// the native status code while giving the text through the out parameter.
        /// </summary>
        public static int DBF_GetField(IntPtr hHandle, uint index, out string fieldText)
        {
            StringBuilder sbFieldText = new StringBuilder("", 512);
            int iRet = get_field_Internal(hHandle, index, sbFieldText, 512);

            fieldText = sbFieldText.ToString();
            return iRet;
        }
        //--------------------------------------------------------------------------------
        // 静态成员
        //--------------------------------------------------------------------------------
        private static readonly Encoding encoding;
        /// <summary>
        /// If code page 936 cannot be obtained, the exception is swallowed and encoding stays null;
        /// DBF_SetField_TrimLength then skips truncation entirely.
        /// </summary>
        static DBFLib()
        {
            try
            {
                encoding = Encoding.GetEncoding(936);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the file with the managed reader only to copy its column list, and disposes the
        /// table before returning. Any exception, such as a missing file, gives null rather than
        /// propagating.
        /// </summary>
        public static WCATSWPF.NDbfReader.IColumn[] GetDbfColumns(string fileName)
        {
            try
            {
                using (var table = WCATSWPF.NDbfReader.Table.Open(fileName))
                {
                    return table.Columns.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a field after shortening string values to the column's byte size. Null data
        /// becomes an empty string. Non-string columns, a null column array, an out-of-range index
        /// or a null encoding leave the text unchanged. Any exception during truncation is
        /// swallowed, and the text reached so far is written.
        /// </summary>
        public static void DBF_SetField_TrimLength(IntPtr hHandle, uint index, string data, WCATSWPF.NDbfReader.IColumn[] columns)
        {
            string fixedText;
            if (data == null)
            {
                fixedText = string.Empty;
            }
            else
            {
                fixedText = data;
                try
                {
                    // 按dbf文件列长度截断，中文截断特别注意
                    if (columns != null &&
                        index >= 0 &&
                        columns.Length > index &&
                        encoding != null)
                    {
                        WCATSWPF.NDbfReader.IColumn col = columns[(int)index];
                        if (col.Type == typeof(string))
                        {
                            // Drops one trailing character per pass until the byte count fits. For
                            // example, "ABCDE" in a size-3 column goes "ABCD", then "ABC", and
                            // stops at 3 bytes. Two double-byte characters (4 bytes) in size 3
                            // shrink to one whole character rather than a split one. The i <
                            // data.Length bound always keeps at least one character.
                            for (int i = 1; encoding.GetByteCount(fixedText) > col.Size && i < data.Length;
                                fixedText = data.Substring(0, data.Length - i), i++)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // 赋值
            DBFLib.DBF_SetField(hHandle, index, fixedText);
        }
    }
}
