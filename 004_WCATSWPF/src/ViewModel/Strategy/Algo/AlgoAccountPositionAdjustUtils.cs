/*
 * Runs a position adjustment from a CSV file. The user picks the file, and its non-blank rows are
 * read. The file is rejected if any two rows share the same pair of first two columns. Each row
 * becomes an AlgoTargetInfo in the view model chosen by type. That view model is then shown in a
 * modal window until it asks to close.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoAccountPositionAdjustUtils
    {
        /// <summary>
        /// Builds a key from the trimmed first two columns joined by "_", so " A ,123" and "A,123"
        /// count as the same. Rows with fewer than two cells are ignored, and a null list counts as
        /// having no duplicates.
        /// </summary>
        static bool HasRepeat(List<string[]> lines)
        {
            if (lines == null)
            {
                return false;
            }
            var dict = new HashSet<string>();
            foreach (var line in lines)
            {
                if (line.Length >= 2)
                {
                    var ss = line[0].Trim() + "_" + line[1].Trim();
                    if (dict.Contains(ss))
                    {
                        return true;
                    }
                    else
                    {
                        dict.Add(ss);
                    }
                }
            }
            return false;
        }

        public static void DoPositionAdjust(AlgoAccountPositionAdjustType type, string sourceChannel, StrategyType? onlyStrategyType = null)
        {
            var csvFilePath = string.Empty;
            var fileDialogOpen = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*",
                FilterIndex = 1,
                Multiselect = false
            };

            if (fileDialogOpen.ShowDialog() == DialogResult.OK)
            {
                csvFilePath = fileDialogOpen.FileName;
            }
            // A cancelled dialog leaves the path empty, so nothing else happens.
            if (string.IsNullOrEmpty(csvFilePath))
            {
                return;
            }

            List<string[]> lines;
            try
            {
                // ToList reads every line before the reader is disposed at the end of the try
                // block. Any read error is shown to the user and stops the adjustment.
                using var reader = new CSVReader(csvFilePath, ',', '"', false);
                // Drops rows with no cells and rows whose single cell is blank.
                lines = reader.Lines().Where(x => ((x.Length != 0) && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim())))).ToList();
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            if (HasRepeat(lines))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AccountNoIsDupliactedInThisFile"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }

            var title = string.Empty;
            AlgoAccountPositionAdjustViewModel? positionAdjustViewModel = null;
            if (type == AlgoAccountPositionAdjustType.AssetPercent)
            {
                positionAdjustViewModel = new AlgoAccountPositionAdjustByAssetPercentViewModel(sourceChannel, onlyStrategyType);
                title = ResourcesHelper.GetResource("Res_AdjustPositionAccordingToAssetProportion");
            }
            else if (type == AlgoAccountPositionAdjustType.PositionPercent)
            {
                positionAdjustViewModel = new AlgoAccountPositionAdjustByPositionPercentViewModel(sourceChannel, onlyStrategyType);
                title = ResourcesHelper.GetResource("Res_AdjustPositionAccordingToTheProportionOfPosition");
            }
            else if (type == AlgoAccountPositionAdjustType.ToPositionPercent)
            {
                positionAdjustViewModel = new AlgoAccountPositionAdjustToPositionPercentViewModel(sourceChannel, onlyStrategyType);
                title = ResourcesHelper.GetResource("Res_AdjustPositionToTargetRatio");
            }
            else
            {
                // An unrecognised type ends silently, after the file has already been read and
                // checked.
                return;
            }

            // The file name without its extension is stored on the view model.
            positionAdjustViewModel.FileName = System.IO.Path.GetFileNameWithoutExtension(csvFilePath);

            foreach (var item in lines)
            {
                if (item.Length >= 2)
                {
                    var data = new AlgoTargetInfo();
                    // The second column goes in as the first argument and the first column as the
                    // second. These are the same two columns HasRepeat compares.
                    data.SetAccount(item[1].Trim(), item[0].Trim());
                    // Assets is set only when a third column exists and IsDouble accepts it;
                    // otherwise it keeps its default.
                    if (item.Length >= 3 && item[2].Trim().IsDouble())
                    {
                        data.Assets = item[2].Trim().ToDouble();
                    }
                    positionAdjustViewModel.PositionAdjustInfo.TargetInfos.Add(data);
                }
            }
            DefaultWindowEx window = new()
            {
                Title = title,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 960,
                Height = 820,
                Content = positionAdjustViewModel,
                ResizeMode = ResizeMode.CanResizeWithGrip
            };
            // The view model's RequestClose closes the window. ShowDialog then returns and this
            // method finishes.
            positionAdjustViewModel.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.Closed += (o, e) =>
            {
            };
            window.ShowDialog();
        }
    }
}
