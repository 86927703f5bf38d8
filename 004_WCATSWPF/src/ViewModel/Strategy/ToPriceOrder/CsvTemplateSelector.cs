/*
 * Chooses the WPF data template for a list of import rows from the runtime type of the first row's
 * ParamViewModel, returning the matching template property that markup assigns. Only element zero
 * is inspected, so every row in one list is taken to share that parameter kind. Anything that is
 * not a non-empty List<ToPriceOrderAddViewModel>, or whose parameter type matches none of the
 * checks, gets null, so no template is selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    public class CsvTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Each property is returned exactly as assigned; if markup leaves one unset, its matching
        /// parameter type also yields null.
        /// </summary>
        public DataTemplate DownOverParamViewModel { get; set; }
        public DataTemplate UpOverParamViewModel { get; set; }
        public DataTemplate FallTrendParamViewModel { get; set; }
        public DataTemplate FallDownParamViewModel { get; set; }
        public DataTemplate BounceBackParamViewModel { get; set; }
        public DataTemplate RasingTrendParamViewModel { get; set; }
        public DataTemplate EstimatedTotalAmountExceededParamViewModel { get; set; }
        public DataTemplate ToTargetProfitRiseParamViewModel { get; set; }

        public DataTemplate ToTargetProfitHighStopParamViewModel { get; set; }

        public DataTemplate ToTargetLossDropParamViewModel { get; set; }

        public DataTemplate ToTargetLossHighPointParamViewModel { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The pattern both type-checks and binds the list. The Count check must come first
            // because the checks below read index 0 and would throw on an empty list.
            if (item is not List<ToPriceOrderAddViewModel> csvViewModelList
                || csvViewModelList.Count == 0)
            {
                return null;
            }

            // The checks run in this fixed order, and the first match wins. If one parameter type
            // derived from another, the earlier check would take both.
            if (csvViewModelList[0].ParamViewModel is UpOverParamViewModel)
            {
                return this.UpOverParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is DownOverParamViewModel)
            {
                return this.DownOverParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is RasingTrendParamViewModel)
            {
                return this.RasingTrendParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is FallTrendParamViewModel)
            {
                return this.FallTrendParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is FallDownParamViewModel)
            {
                return this.FallDownParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is BounceBackParamViewModel)
            {
                return this.BounceBackParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is EstimatedTotalAmountExceededParamViewModel)
            {
                return this.EstimatedTotalAmountExceededParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is ToTargetProfitRiseParamViewModel)
            {
                return this.ToTargetProfitRiseParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is ToTargetProfitHighStopParamViewModel)
            {
                return this.ToTargetProfitHighStopParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is ToTargetLossDropParamViewModel)
            {
                return this.ToTargetLossDropParamViewModel;
            }
            else if (csvViewModelList[0].ParamViewModel is ToTargetLossHighPointParamViewModel)
            {
                return this.ToTargetLossHighPointParamViewModel;
            }
            else
            {
                // A ParamViewModel that is null, or of any type not listed above, ends here, since
                // an is-check against null is always false.
                return null;
            }
        }
    }
}
