/*
 * An empty view model based on BaseViewModel, with only a parameterless constructor.
 */
using CATSBizManager_CSharp;
using DynamicData;
using DynamicData.Binding;

namespace WCATSWPF.ViewModel.Mine
{
    public class YieldCollection : BaseViewModel
    {
        public YieldCollection()
        {
        }
    }
}
