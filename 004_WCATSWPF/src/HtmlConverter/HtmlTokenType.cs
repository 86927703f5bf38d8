/*
 * Token kinds an HTML tokenizer emits: tag delimiters, names, atoms, text, comments and end of
 * input.
 */
namespace WCATSWPF.HtmlConverter;

internal enum HtmlTokenType
{
    OpeningTagStart,
    ClosingTagStart,
    TagEnd,
    EmptyTagEnd,
    EqualSign,
    Name,
    Atom,
    Text,
    Comment,
    EOF
}
