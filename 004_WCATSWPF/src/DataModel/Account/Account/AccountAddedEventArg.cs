/*
 * Event arguments carrying the ModelAccountAdd given to the constructor, exposed read-only as the
 * same reference.
 */
using System;

namespace WCATSWPF.DataModel.Account.Account
{
    public class AccountAddedEventArg : EventArgs
    {
        private ModelAccountAdd mmodel;


        public AccountAddedEventArg(ModelAccountAdd model)
        {
            this.mmodel = model;
        }

        public ModelAccountAdd Account
        {
            get
            {
                return this.mmodel;
            }
        }
    }
}
