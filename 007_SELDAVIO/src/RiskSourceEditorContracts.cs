/*
 * Declares the factory that makes a risk source editor from its controller.
 */
using Seldavio.Risks.Editor;

namespace Seldavio
{
	public interface IRiskSourceEditorFactory
	{
		IRiskSourceEditor Create(IRiskSourceEditorController controller);
	}
}
