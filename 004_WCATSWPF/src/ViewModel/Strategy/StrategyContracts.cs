/*
 * Strategy view-model contracts: a pausable strategy, a portfolio component, an add-screen
 * instance factory, a market-data holder and an extra-statistics holder, plus the kind of
 * portfolio import.
 */
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy
{
    public interface IPausableStrategyViewModel
    {
        bool IsPaused { get; set; }
        ICommand PauseResumeCommand { get; }
        /// <summary>
        /// Takes the command parameter, the same shape as an ICommand CanExecute check.
        /// </summary>
        bool CanPauseResume(object param);
    }

    public interface IPortfolioComponet
    {
        string PortfolioId { get; set; }
        string Symbol { get; set; }
        string Remark { get; set; }
        /// <summary>
        /// Extra parameters travel as a single string: BuildExtraParams produces it and
        /// ParseExtraParams reads it back.
        /// </summary>
        string BuildExtraParams();
        void ParseExtraParams(string extraParams);
        bool IsRepetitionComponent(IPortfolioComponet component);
    }

    public interface IStrategyAddViewModel
    {
        StrategyInstanceViewModel CreateInstance();
    }

    public interface IStrategyInstanceMD
    {
        CommonMDViewModel CommonMD { get; set; }
        BidAskBookViewModel BidAsk { get; set; }
    }

    public interface IStrategyInstanceWithExtra
    {
        bool IsShowingStat { get; set; }
        AlgoInstanceExtraViewModel InstanceExtraViewModel { get; }
    }

    public enum PortfolioImportType
    {
        ImportFromFileNormal = 0,
        ImportFromAccountPosition = 1,
        ImportFromAccountZeroPosition = 2,
        ImportFromSpecificAmtFile = 3,
        /// <summary>
        /// NA sits at 4 between real import kinds, so values do not follow meaning;
        /// ImportByAvailableQuantity comes after it at 5.
        /// </summary>
        NA = 4,
        ImportByAvailableQuantity = 5
    }
}
