/*
 * Kinds of HTML content block: bullet, paragraph or header, valued zero to two.
 */
namespace Eldetec.Utilities.Enums;

public enum HtmlDataType
{
    Bullet,
    Paragraph,
    header
}
