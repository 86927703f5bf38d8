/*
 * Holds three static commands, each created on first access and shared by every binding. Each
 * opens a modal window owned by the main window for one parameter task. The first two take a
 * StrategyType and show either its parameter description or a parameter generator. The third takes
 * an instruction, converts its Param text into the matching parameter view model and displays it,
 * or shows a reminder when no view model results. In every case the window closes when the hosted
 * view model raises RequestClose.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
	public class UniversalDescHelper
	{
		private static ICommand _UniversalParamDescCommand;

		public static ICommand UniversalParamDescCommand
		{
			get
			{
				if (_UniversalParamDescCommand == null)
				{
					_UniversalParamDescCommand = new RelayCommand((o) =>
					{
						// Parameters other than a StrategyType are ignored. The title joins the
						// strategy's name resource with the description suffix.
						if (o is StrategyType)
						{
							var viewmodel = new ContentViewModel(new UniversalParamDescription((StrategyType)o));
							viewmodel.IsEnabled = true;
							Window window = new DefaultWindow
							{
								Title = ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName((StrategyType)o)) + ResourcesHelper.GetResource("Res_ParameterDescription"),
								ShowInTaskbar = false,
								Padding = new Thickness(0, 0, 0, 16),
								ResizeMode = ResizeMode.NoResize,
								WindowStartupLocation = WindowStartupLocation.CenterOwner,
								Owner = Application.Current.MainWindow,
								Width = 860,
								Height = 600,
								Content = viewmodel,
								ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate2"] as DataTemplate,
							};
							viewmodel.RequestClose += (sender, e) =>
							{
								window.Close();
							};
							window.ShowDialog();
						}
					});
				}
				return _UniversalParamDescCommand;
			}
		}

		private static ICommand _UniversalParamGenerateCommand;

		public static ICommand UniversalParamGenerateCommand
		{
			get
			{
				if (_UniversalParamGenerateCommand == null)
				{
					_UniversalParamGenerateCommand = new RelayCommand((o) =>
					{
						if (o is StrategyType)
						{
							int width = 655;
							int height = 600;
							// Comparing the enum's name gives Alog a larger 950×700 window; other
							// types use 655×600. This window can be resized and sets no
							// ContentTemplate.
							if (o.ToString().Equals(nameof(StrategyType.Alog)))
							{
								width = 950;
								height = 700;
							}
							var viewmodel = new UniversalParamGeneratorViewModel((StrategyType)o, FunctionType.UniversalStrategy);
							Window window = new DefaultWindowEx
							{
								Title = ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName((StrategyType)o)) + ResourcesHelper.GetResource("Res_ParameterReplication"),
								ShowInTaskbar = false,
								ResizeMode = ResizeMode.CanResizeWithGrip,
								WindowStartupLocation = WindowStartupLocation.CenterOwner,
								Owner = Application.Current.MainWindow,
								Width = width,
								Height = height,
								Content = viewmodel,
                            };
							viewmodel.RequestClose += (sender, e) =>
							{
								window.Close();
							};
							window.ShowDialog();
						}
					});
				}
				return _UniversalParamGenerateCommand;
			}
		}

		private static ICommand _UniversalParamViewCommand;

		public static ICommand UniversalParamViewCommand
		{
			get
			{
				if (_UniversalParamViewCommand == null)
				{
					_UniversalParamViewCommand = new RelayCommand((param) =>
					{
						var instruction = param as UniversalInstruction;
						// Anything other than a UniversalInstruction is ignored.
						if (instruction == null)
						{
							return;
						}

						object? paramObj = null;
						// The type comes from StrategyType together with TradeSide. The type
						// pattern skips a null result, and so does a type without a case below,
						// which leaves paramObj null.
						if (UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide) is StrategyType type)
						{
							switch (type)
							{
								case StrategyType.Alog:
									paramObj = UniversalUtils.ToAlgoParam(instruction.Param);
									break;
								case StrategyType.Buy_ScanOrder:
								case StrategyType.Sell_ScanOrder:
									// A buy side selects SPMR and any other side selects SPMC. The
									// parsed values are copied into a new SPParamViewModel for
									// display.
									var sptype = instruction.TradeSide.IsBuyTradeSide()?SPParamType.SPMR: SPParamType.SPMC;
									var paramEx = UniversalUtils.ToSPParam(instruction.Param, sptype);
									var paramvm = new SPParamViewModel(sptype, new FocusManagerLogicBox());
									paramEx.CopyTo(paramvm);
									paramObj = paramvm;
									break;
								case StrategyType.SingleOrder:
									var orderParam = UniversalUtils.ToSingleOrderParam(instruction.Param);
									var orderParamvm = new SingleOrderStrategyParamViewModelEx();
									orderParam.CopyTo(orderParamvm);

									paramObj = orderParamvm;
									break;
							}
						}
						// When no parameter object was produced, a reminder is shown instead of
						// the window.
						if (paramObj != null)
						{
							var viewmodel = new ContentViewModel(paramObj);
							Window window = new DefaultWindow
							{
								Title = ResourcesHelper.GetResource("Res_Check") + ResourcesHelper.GetResource("Res_Parameters"),
								ShowInTaskbar = false,
								ResizeMode = ResizeMode.NoResize,
								WindowStartupLocation = WindowStartupLocation.CenterOwner,
								Owner = Application.Current.MainWindow,
								Width = 480,
								Height = 500,
								Content = viewmodel,
								ContentTemplate = Application.Current.Resources["_ContentViewModelDataTemplate2"] as DataTemplate,
							};
							viewmodel.RequestClose += (sender, e) =>
							{
								window.Close();
							};
							window.ShowDialog();
						}
						else
						{
							WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CorrectParameterIsNotSetUpYet"),
								ResourcesHelper.GetResource("Res_Remind"), true);
						}
					});
				}
				return _UniversalParamViewCommand;
			}
		}
	}
}
