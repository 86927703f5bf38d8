using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using CATSBizManager_CSharp;

namespace WCATSWPF.CATSAdapter
{
    public partial class CATSAssetAdapter
    {
#if !EN

        private void UpdateCreditAssets(string currency, ObservableCollection<AccountCreditAssetViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();
            if (!string.IsNullOrEmpty(currency))
            {
                existAccountKeys.Add(_AccountSummaryString + "__" + currency);
            }

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<FundBaseViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (string.IsNullOrEmpty(currency) || x.Currency == currency)).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (FundBaseViewModel fund in funds)
                        {
                            AccountCreditAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && x.Currency == fund.Currency && x.ExtAcct == fund.ExtAcct);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountCreditAssetViewModel();
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;

                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.ExtAcct = fund.ExtAcct;
                                assetViewModel.Fund = fund as AccountCreditFundViewModel;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));

                if (assets.Count > 0)
                {
                    if (assets.Count == 1 && assets[0].Account == _AccountSummaryString)
                    {
                        assets.Clear();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(currency))
                        {
                            UpdateSummaryCreditAsset(currency, assets);
                        }
                    }
                }
            }
        }

        private void UpdateFutureAssets(string currency, ObservableCollection<AccountFutureAssetViewModel> assets, bool isOversea = false)
        {
            IList<string> existAccountKeys = new List<string>();
            if (!string.IsNullOrEmpty(currency))
            {
                existAccountKeys.Add(_AccountSummaryString + "__" + currency);
            }

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && WHelper.IsOverseaFutureAcct(x.AcctType) == isOversea && CATSBizBase.IsFutureAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<FundBaseViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (string.IsNullOrEmpty(currency) || x.Currency == currency)).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (FundBaseViewModel fund in funds)
                        {
                            AccountFutureAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Currency == fund.Currency && x.Account == acct.Account && x.AccountType == acct.AcctType);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountFutureAssetViewModel(isOversea);
                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;

                                assetViewModel.Fund = fund as AccountFutureFundViewModel;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));

                if (assets.Count > 0)
                {
                    if (assets.Count == 1 && assets[0].Account == _AccountSummaryString)
                    {
                        assets.Clear();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(currency))
                        {
                            UpdateSummaryFutureAsset(currency, assets, isOversea);
                        }
                    }
                }
            }
        }

        private void UpdateOptoinAssets(string currency, ObservableCollection<AccountOptionAssetViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();
            if (!string.IsNullOrEmpty(currency))
            {
                existAccountKeys.Add(_AccountSummaryString + "__" + currency);
            }

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsOptionAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<FundBaseViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (string.IsNullOrEmpty(currency) || x.Currency == currency)).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (FundBaseViewModel fund in funds)
                        {
                            AccountOptionAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && x.Currency == fund.Currency);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountOptionAssetViewModel();
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;
                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.Fund = fund as AccountOptionFundViewModel;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));

                if (assets.Count > 0)
                {
                    if (assets.Count == 1 && assets[0].Account == _AccountSummaryString)
                    {
                        assets.Clear();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(currency))
                        {
                            UpdateSummaryOptoinAsset(currency, assets);
                        }
                    }
                }
            }
        }

        private void UpdateOverseaFutureAssets(ObservableCollection<AccountOverseaFutureAssetViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && WHelper.IsOverseaFutureAcct(x.AcctType) && CATSBizBase.IsFutureAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<AccountOverseaFutureFundViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(fund1 => fund1.Account == acct.Account && fund1.AccountType == acct.AcctType).Select(fund2 => (AccountOverseaFutureFundViewModel)fund2).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (AccountOverseaFutureFundViewModel fund in funds)
                        {
                            AccountOverseaFutureAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && x.Currency == fund.Currency);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountOverseaFutureAssetViewModel();
                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;
                                assetViewModel.Fund = fund;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
            }
        }

        private void UpdateEQDAssets(ObservableCollection<AccountEQDAssetViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsEQDAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<AccountEQDFundViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(fund1 => fund1.Account == acct.Account && fund1.AccountType == acct.AcctType).Select(fund2 => (AccountEQDFundViewModel)fund2).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (AccountEQDFundViewModel fund in funds)
                        {
                            AccountEQDAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && x.Currency == fund.Currency);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountEQDAssetViewModel();
                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;
                                assetViewModel.Fund = fund;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
                //不显示交保账号的交易帐户
                assets.RemoveAll(x => WHelper.IsEQDSwapAllAccount(x.Account) && x.AccountType != CATSBizBase.ACCT_TYPE_FIXEQD);
            }
        }

        private void UpdateYLGESSAssets(ObservableCollection<AccountYLGESSAssetViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsYLGESSAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                List<AccountYLGESSFundViewModel> funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    funds = _FundCollection.Where(fund1 => fund1.Account == acct.Account && fund1.AccountType == acct.AcctType).Select(fund2 => (AccountYLGESSFundViewModel)fund2).ToList();
                }

                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (AccountYLGESSFundViewModel fund in funds)
                        {
                            AccountYLGESSAssetViewModel assetViewModel = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && x.Currency == fund.Currency);
                            if (assetViewModel == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);

                                assetViewModel = new AccountYLGESSAssetViewModel();
                                assetViewModel.Currency = fund.Currency;
                                assetViewModel.Account = acct.Account;
                                assetViewModel.AccountType = acct.AcctType;
                                assetViewModel.Fund = fund;
                                assets.Add(assetViewModel);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
            });

            // clear removed accounts
            lock (_AssetCollectionSynchronizationLock)
            {
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
            }
        }

#endif
    }
}
