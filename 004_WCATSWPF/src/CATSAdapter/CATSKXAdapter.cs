using System;
using System.Collections.Generic;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;


namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Turns bars into chart points for a KXParameter.
    /// </summary>
    public class CATSKXAdapter
    {
        public delegate void UpdateHandler(List<CATSBizMemBar> bars);

        #region Property

        private KXParameter Parameter { get; set; }

        #endregion

        #region Command

        private RelayCommand _UpdateCommand;

        public ICommand UpdateCommand
        {
            get
            {
                if (this._UpdateCommand == null)
                {
                    this._UpdateCommand = new RelayCommand(delegate (object param)
                    {
                        // Asks for a window running from 120 days ago until today, with dates
                        // written as yyyyMMdd.
                        var start = DateTime.Now.AddDays(-120);
                        this.QueryKX(this.Parameter.Stock.CodeWidthMarket, this.Parameter.Period, this.Parameter.TechName, start.ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMMdd"));
                    }, delegate (object param)
                    {
                        return true;
                    });
                }
                return _UpdateCommand;
            }
        }
        #endregion
        #region Constructor
        public CATSKXAdapter(KXParameter param)
        {
            this.Parameter = param;
        }
        #endregion
        #region Private
        /// <summary>
        /// Turns an HHMMSS time into minutes after midnight, dropping the seconds. For example,
        /// 93512 becomes 9*60+35 = 575.
        /// </summary>
        private int timeConverter(int barTime)
        {
            int hour = barTime / 10000;
            int minute = barTime % 10000 / 100;
            return hour * 60 + minute;
        }
        private void Update(List<CATSBizMemBar> bars)
        {
            if (bars == null || bars.Count == 0)
            {
                return;
            }

            IList<KXPoint> points = new List<KXPoint>();
            foreach (CATSBizMemBar bar in bars)
            {
                KXPoint point = new KXPoint();
                point.nDate = bar.m_nDate;
                point.nTime = timeConverter(bar.m_nTime); ;
                point.cjje = bar.m_dblAllTurnOver;
                point.cjsl = bar.m_nAllVolume;
                point.kpjg = bar.m_dblOpenPrice;
                point.spjg = bar.m_dblClosePrice;
                point.sspjg = bar.m_dblPreClosePrice;
                point.zdjg = bar.m_dblLowPrice;
                point.zgjg = bar.m_dblHighPrice;
                points.Add(point);
            }
            this.Parameter.UpdateData(points);
        }
        /// <summary>
        /// Has an empty body, so the update command fetches no data.
        /// </summary>
        private void QueryKX(string symbol, KXPeriod period, string techName, string begin, string end)
        {
        }
        #endregion
    }
}
