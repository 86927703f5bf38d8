/*
 * Plain serializable record of one authorization entry (account, product, manager, account type,
 * flag) with a parameterless constructor.
 */
using System;

namespace WCATSWPF.ViewModel
{
    [Serializable]
    class AuthorizeItemSerialize
    {
        public string Catsacct { get; set; }
        public string ProductId { get; set; }
        public string ManagerId { get; set; }
        public string Accttype { get; set; }
        public string Account { get; set; }
        public bool Status { get; set; }
        public AuthorizeItemSerialize()
        {
        }
    }
}
