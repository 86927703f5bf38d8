/*
 * Holds one record's Id and Code as bindable strings that start empty; each setter hands its
 * backing field by reference to UpdateProperty from WCATSWPF.Common.BindableBase, together with
 * the property's own name as a literal string.
 */
namespace WCATSWPF.ViewModel.OTC
{
    public class Currency : WCATSWPF.Common.BindableBase
    {
        private string _Id = string.Empty;
        /// <summary>
        /// 主键
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                this.UpdateProperty(ref _Id, value, "Id");
            }
        }

        private string _Code = string.Empty;
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                this.UpdateProperty(ref _Code, value, "Code");
            }
        }
    }
}
