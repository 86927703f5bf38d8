/*
 * Keeps run logs in memory for each instance id, drops entries below a minimum level, and numbers
 * each kept entry with a single running index shared by all instances. One instance is created
 * eagerly and reached through GetInstance; adding and reading lock on it. The threshold is 0 until
 * SetMinLogLevelValue changes it.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.Helper
{
    public class RunLogHolder
    {
        private Dictionary<String, List<RunLogWrapper>> data = new Dictionary<String, List<RunLogWrapper>>();
        private RunLogHolder()
        {
        }

        static RunLogHolder instance = new RunLogHolder();

        public static RunLogHolder GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Incremented only for kept logs, so logs for A, B, A get the indexes 0, 1, 2.
        /// </summary>
        int index = 0;

        private int iDefaultMinLogLevelValue; //!!!NOTE: this value is configurable

        public void SetMinLogLevelValue(int ilevelvalue)
        {
            iDefaultMinLogLevelValue = ilevelvalue;
        }

        public void AddRunLog(string instanceId, RunLog log)
        {
            lock (this)
            {
                // The list is created even when the log is then filtered out, so an instance id
                // can have an empty list.
                if (!data.ContainsKey(instanceId))
                {
                    data[instanceId] = new List<RunLogWrapper>();
                }

                if (log.level >= iDefaultMinLogLevelValue)
                {
                    data[instanceId].Add(new RunLogWrapper() { Index = index++, RunLogData = log });
                }
            }
        }

        public List<RunLogWrapper> GetInstanceRunLogs(String instanceId)
        {
            lock (this)
            {
                // Returns a new list holding the current entries; later adds do not appear in it.
                List<RunLogWrapper> ret = new List<RunLogWrapper>();
                if (data.ContainsKey(instanceId))
                {
                    ret.AddRange(data[instanceId]);
                }
                return ret;
            }
        }
    }
}
