/*
 * Enum with two members, None and Indent, choosing JSON indentation.
 */
namespace Seldavio.Toolbox.Serialization
{
	public enum JsonIndent
	{
		None,
		Indent,
	}
}
