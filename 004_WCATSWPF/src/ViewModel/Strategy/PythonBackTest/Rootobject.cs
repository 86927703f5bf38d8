/*
 * Plain data classes with no logic that together describe a run configuration: Rootobject holds
 * replayer settings, system options, the mocker type, one library name per local matching or
 * real-trading mode, pms account and cost settings, and a list of user parameters. Property names
 * keep the exact spelling and casing of the keys they carry, so renaming one changes the key it
 * maps to under name-based serialization.
 */
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Helper;
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class Rootobject
    {
        public replayer replayer { get; set; }

        public system system { get; set; }

        public mockers mockers { get; set; }


        public Localsimplemockermatchedbytick LocalSimpleMockerMatchedByTick { get; set; }

        public Localsimplemockermatchedbytrans LocalSimpleMockerMatchedByTrans { get; set; }

        public LocalSimpleMockerMatchedByMinbar LocalSimpleMockerMatchedByMinbar { get; set; }

        public Localrealtrading LocalRealTrading { get; set; }


        public pms pms { get; set; }

        /// <summary>
        /// Same name/value shape as LocalTickUserParamViewModel, but with no blank checks.
        /// </summary>
        public List<userParams> userparams { get; set; }
    }

    public class replayer
    {
        public int stime { get; set; }
        public int etime { get; set; }

        public int period { get; set; }

        public string benchmark { get; set; }

        public string thread_mode { get; set; }

        public string backtest_type { get; set; }

        public string datasource { get; set; }
    }

    public class system
    {
        public string dataLogon { get; set; }

        public string logLevel { get; set; }
    }

    public class mockers
    {
        public string type { get; set; }    
    }



    public class Localsimplemockermatchedbytick
    {
        public string libName { get; set; }
    }


    public class Localsimplemockermatchedbytrans
    {

        public string libName { get; set; }
    }

    public class LocalSimpleMockerMatchedByMinbar
    {

        public string libName { get; set; }
    }

    public class Localrealtrading
    {

        public string libName { get; set; }

        /// <summary>
        /// Only the real-trading section carries a strategy block, holding the needHistoryTick
        /// flag.
        /// </summary>
        public Strategy strategy { get; set; }
    }

    public class Strategy
    {
        public bool needHistoryTick { get; set; }
    }


    public class pms
    {
        public string acct_type { get; set; }

        public string acct { get; set; }
        /// <summary>
        /// The starting balance is a double, while the commission, tax and rf rates are floats.
        /// </summary>
        public double init_balance { get; set; }

        public float open_commission { get; set; }

        public float sell_commission { get; set; }

        public float min_commission { get; set; }

        public float open_tax { get; set; }

        public float sell_tax { get; set; }

        public float rf { get; set; }

        /// <summary>
        /// Each initial position gives a symbol, a count and a cost price.
        /// </summary>
        public List<init_Positions> init_positions { get; set; }
    }

    public class userParams
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class init_Positions
    {
        public string symbol { get; set; }

        public int num { get; set; }

        public float costPrice { get; set; }
    }
}
