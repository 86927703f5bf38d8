// Stands in for ICSharpCode.AvalonEdit.TextEditor of AvalonEdit (not served here): a plain
// multi-line text box for code, with no highlighting, that loads its text from a file and saves
// it back, keeping the file's encoding.
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            FontFamily = new FontFamily("Consolas");
        }

        /// <summary>The encoding of the last file loaded; files are saved in it (UTF-8 before any load).</summary>
        private Encoding _encoding = new UTF8Encoding(false);

        public void Load(string fileName)
        {
            using (var reader = new StreamReader(fileName, new UTF8Encoding(false), detectEncodingFromByteOrderMarks: true))
            {
                Text = reader.ReadToEnd();
                _encoding = reader.CurrentEncoding;
            }
        }

        public void Save(string fileName)
        {
            File.WriteAllText(fileName, Text, _encoding);
        }
    }
}
