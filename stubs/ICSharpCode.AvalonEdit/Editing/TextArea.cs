// Stands in for ICSharpCode.AvalonEdit.Editing.TextArea of AvalonEdit (not served here), the
// control that takes the keys of an editor. The stand-in TextEditor takes them itself, so no
// TextArea is ever made; the type is there for the checks that ask for it.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : Control
    {
    }
}
