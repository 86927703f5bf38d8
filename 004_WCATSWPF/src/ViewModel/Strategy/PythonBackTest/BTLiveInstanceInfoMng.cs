/*
 * Stores backtest live-instance records in a local SQLite file and hands them out as bindable
 * objects. BTLiveInstance holds one row as seven string properties. BTLiveInstanceInfoMng is a
 * lazily created singleton: GetInstance builds it and runs Init to create the file and table, and
 * each later read or write opens its own connection while holding the same lock. Status is stored
 * as the text codes "0", "1" and "2" for ready, running and finished. Script code is stored as
 * UTF-8 bytes in a blob column and decoded again on read. Failures are logged and become false, an
 * empty or partial list, or no change, instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    using Microsoft.Data.Sqlite;
    using System.Data;

    using WCATSWPF.Common;
    using WCATSWPF.Const;
    using WCATSWPF.Helper;

    /// <summary>
    /// One stored row. Each setter compares with != (string value equality), so assigning an equal
    /// value raises no PropertyChanged. Because the fields start as string.Empty, a new instance
    /// returns no nulls until a caller assigns one.
    /// </summary>
    public class BTLiveInstance : BindableBase
    {
        public string InstID
        {
            get
            {
                return _InstID;
            }
            set
            {
                if(_InstID != value )
                {
                    _InstID = value;
                    OnPropertyChanged("InstID");
                }
            }
        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if(_Status != value )
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                if(_Code != value )
                {
                    _Code = value;
                    OnPropertyChanged("Code");
                }
            }
        }

        public string MD5
        {
            get
            {
                return _MD5;
            }
            set
            {
                if(_MD5 != value )
                {
                    _MD5 = value;
                    OnPropertyChanged("MD5");
                }
            }
        }

        public string SourceFilePath
        {
            get
            {
                return _SourceFilePath;
            }
            set
            {
                if(_SourceFilePath != value) {
                    _SourceFilePath = value;
                    OnPropertyChanged("SourceFilePath");
                }
            }
        }

        public string CreateTime
        {
            get
            {
                return _CreateTime;
            }
            set
            {
                if(_CreateTime != value) {
                    _CreateTime = value;
                    OnPropertyChanged("CreateTime");
                }
            }
        }

        public string LastRunTime
        {
            get
            {
                return _LastRunTime;
            }
            set
            {
                if(_LastRunTime != value) {
                    _LastRunTime = value;
                    OnPropertyChanged("LastRunTime");
                }
            }
        }

        private string _InstID = string.Empty;
        private string _Status = string.Empty;
        private string _Code = string.Empty;
        private string _MD5 = string.Empty;
        private string _SourceFilePath = string.Empty;
        private string _CreateTime = string.Empty;
        private string _LastRunTime = string.Empty;
    }

    public class BTLiveInstanceInfoMng
    {
        /// <summary>
        /// A relative path, so where the file ends up depends on the process's working directory.
        /// </summary>
        private static readonly string _SqliteFilePath = "BTLiveInst.dat";
        /// <summary>
        /// Passed to CreateTable and to every OpenFile call, while Init passes string.Empty to
        /// CreateFile.
        /// </summary>
        private static readonly string _Pwd = "<sqlite-password>";

        /// <summary>
        /// Column names. ReadInst reads "select *" results by position 0 to 6, so it relies on the
        /// column order given to CreateTable in Init.
        /// </summary>
        private static readonly string TableName = "LiveInsts";
        private static readonly string Field_InstID = "instid";
        private static readonly string Field_Status = "status";
        private static readonly string Field_Code = "code";
        private static readonly string Field_MD5 = "md5";
        private static readonly string Field_FilePath = "file";

        private static readonly string Field_CreateTime = "createtime";
        private static readonly string Field_LastRunTime = "lastruntime";

        /// <summary>
        /// Status codes stored as text. DeleteReadyAndFinishedInst places them directly into its
        /// SQL, and the instances view shows only rows equal to Status_Running.
        /// </summary>
        public static readonly string Status_Ready = "0";
        public static readonly string Status_Running = "1";
        public static readonly string Status_Finished = "2";

        private static BTLiveInstanceInfoMng _instance;
        /// <summary>
        /// One lock guards singleton creation and every data method, so all database work done
        /// through this class runs one call at a time.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// The first call constructs the manager and runs Init inside the lock. Init only logs its
        /// errors, so the instance is returned even if setup failed, and later calls never retry
        /// Init.
        /// </summary>
        public static BTLiveInstanceInfoMng GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new BTLiveInstanceInfoMng(_SqliteFilePath);
                    _instance.Init();
                }
            }
            return _instance;
        }

        public string SqliteFilePath { get; private set; }

        private BTLiveInstanceInfoMng(string filePath)
        {
            this.SqliteFilePath = filePath;
        }

        /// <summary>
        /// Declares the code column as blob, which matches AppendInst binding bytes and ReadInst
        /// reading it through GetBytes.
        /// </summary>
        public void Init()
        {
            try
            {
                SqliteHelper.CreateFile(this.SqliteFilePath, string.Empty);
                SqliteHelper.CreateTable(this.SqliteFilePath, TableName, _Pwd, new string[]{Field_InstID, Field_Status, Field_Code
                    , Field_MD5, Field_FilePath, Field_CreateTime, Field_LastRunTime}
                    , new string[] {"text","text","blob","text","text","text","text" }, Field_InstID);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "init BTLiveInst exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses "replace into", which in SQLite deletes any row that conflicts on a unique
        /// constraint before inserting. When instid is unique, saving an existing id overwrites
        /// that record. Returns true when at least one row was affected and false after a logged
        /// exception.
        /// </summary>
        public bool AppendInst(string instId, string status, string code, string md5, string filePath, string createTime, string lastRunTime)
        {
            lock (_mutext)
            {
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var cmd = con.CreateCommand())
                        {
                            string cmdtext = $"replace into {TableName}({Field_InstID}, {Field_Status}, {Field_Code}, {Field_MD5}"
                                + $", {Field_FilePath}, {Field_CreateTime}, {Field_LastRunTime}) values (@instid, @status"
                                + $", @data, @md5, @file, @createtime, @lastruntime)";
                            // The code text is bound as binary UTF-8 bytes rather than as text, so
                            // ReadInst must decode it with the same encoding.
                            SqliteParameter param = new SqliteParameter("@data", DbType.Binary);
                            param.Value = Encoding.UTF8.GetBytes(code);
                            cmd.Parameters.Add(param);
                            // Null text arguments are stored as empty strings, never as NULL.
                            cmd.Parameters.AddWithValue("@instid", instId ?? string.Empty);
                            cmd.Parameters.AddWithValue("@status", status ?? string.Empty);
                            cmd.Parameters.AddWithValue("@md5", md5 ?? string.Empty);
                            cmd.Parameters.AddWithValue("@file", filePath ?? string.Empty);
                            cmd.Parameters.AddWithValue("@createtime", createTime ?? string.Empty);
                            cmd.Parameters.AddWithValue("@lastruntime", lastRunTime ?? string.Empty);

                            cmd.CommandText = cmdtext;
                            return cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch(Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "append BTLiveInst exception: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Runs every delete inside one transaction that is committed once after the loop, so the
        /// rows are removed together. An exception skips the commit and is only logged. An empty
        /// list commits a transaction that changes nothing.
        /// </summary>
        public void DeleteInst(IList<string> instIds)
        {
            lock (_mutext)
            {
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var trans = con.BeginTransaction()) {
                            using (var cmd = con.CreateCommand())
                            {
                                foreach (string instId in instIds)
                                {
                                    string cmdtext = $"delete from {TableName} where {Field_InstID}=@instid";
                                    cmd.CommandText = cmdtext;
                                    // The command is reused for each id. Without clearing, every
                                    // pass would add another @instid parameter on top of the
                                    // earlier ones.
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddWithValue("@instid", instId ?? string.Empty);
                                    cmd.ExecuteNonQuery();
                                }

                                trans.Commit();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "delete BTLiveInst exception: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Keeps only running rows. With the current codes the statement is: delete from LiveInsts
        /// where status='2' or status='0'.
        /// </summary>
        public void DeleteReadyAndFinishedInst()
        {
            lock (_mutext)
            {
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var trans = con.BeginTransaction()) {
                            using (var cmd = con.CreateCommand())
                            {
                                string cmdtext = $"delete from {TableName} where {Field_Status}='{Status_Finished}' or {Field_Status}='{Status_Ready}'";
                                cmd.CommandText = cmdtext;
                                cmd.ExecuteNonQuery();
                                
                                trans.Commit();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "delete finished BTLiveInst exception: " + ex.Message);
                }
            }
        }


        /// <summary>
        /// Returns false both when no row has this id and after a logged exception, so callers
        /// cannot tell those two cases apart.
        /// </summary>
        public bool UpdateStatus(string instId, string status)
        {
            lock (_mutext)
            {
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var cmd = con.CreateCommand())
                        {
                            string cmdtext = $"update {TableName} set {Field_Status}=@status where {Field_InstID}=@instid";
                            cmd.CommandText = cmdtext;
                            cmd.Parameters.AddWithValue("@status", status ?? string.Empty);
                            cmd.Parameters.AddWithValue("@instid", instId ?? string.Empty);
                            return cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "UpdateStatus BTLiveInst exception: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Same pattern as UpdateStatus, applied to the last-run-time column.
        /// </summary>
        public bool UpdateLastRunTime(string instId, string lastruntime)
        {
            lock (_mutext)
            {
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var cmd = con.CreateCommand())
                        {
                            string cmdtext = $"update {TableName} set {Field_LastRunTime}=@lastruntime where {Field_InstID}=@instid";
                            cmd.CommandText = cmdtext;
                            cmd.Parameters.AddWithValue("@lastruntime", lastruntime ?? string.Empty);
                            cmd.Parameters.AddWithValue("@instid", instId ?? string.Empty);
                            return cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "UpdateLastRunTime BTLiveInst exception: " + ex.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// Copies a blob column in 2048-byte chunks, starting each read at the running offset until
        /// GetBytes returns 0. For a 5000-byte value the reads return 2048, 2048, 904 and then 0,
        /// giving 5000 bytes. An empty blob gives an empty array.
        /// </summary>
        private static byte[] GetBytes(SqliteDataReader reader, int i)
        {
            int bufferSize = 2048;
            var output = new byte[bufferSize];
            long bytesRead;
            long bufferIndex = 0;

            using (var stream = new System.IO.MemoryStream())
            {
                while ((bytesRead = reader.GetBytes(i, bufferIndex, output, 0, output.Length)) > 0)
                {
                    stream.Write(output, 0, (int)bytesRead);
                    bufferIndex += bytesRead;
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A null or empty id selects every row. Any other id selects only rows matching it,
        /// through a bound parameter.
        /// </summary>
        public List<BTLiveInstance> ReadInst(string instID = "")
        {
            lock (_mutext)
            {
                List<BTLiveInstance> list = new List<BTLiveInstance>();
                try
                {
                    using (var con = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (var cmd = con.CreateCommand())
                        {
                            string cmdtext = string.Empty;
                            if (string.IsNullOrEmpty(instID))
                            {
                                cmdtext = "select * from " + TableName;
                            }
                            else
                            {
                                cmdtext = $"select * from {TableName} where {Field_InstID}=@instid";
                                cmd.Parameters.AddWithValue("@instid", instID);
                            }

                            cmd.CommandText = cmdtext;
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    BTLiveInstance info = new BTLiveInstance();
                                    // Reads columns by position, not by name. GetString throws on
                                    // a NULL column, which ends the whole read at that row.
                                    info.InstID = reader.GetString(0);
                                    info.Status = reader.GetString(1);
                                    info.Code = Encoding.UTF8.GetString(GetBytes(reader, 2));
                                    info.MD5 = reader.GetString(3);
                                    info.SourceFilePath = reader.GetString(4);
                                    info.CreateTime = reader.GetString(5);
                                    info.LastRunTime = reader.GetString(6);

                                    list.Add(info);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "read BTLiveInst exception: " + ex.Message);
                }
                // After an exception this still returns the list, holding only the rows read
                // before the failure, possibly none.
                return list;
            }
        }

    }
}
