/*
 * Immutable records describe a risk item collection editor: a title, a subtitle, name/value info
 * pairs, block controllers, a document handle and a search source. Block definitions form a tree
 * in which each node either stands for one risk item editor or points at a sub-block controller,
 * and TotalCount walks that tree to count editors.
 */
using System.ComponentModel;
using Seldavio.Document.Model;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.Risks.Editor;

public sealed record RiskItemCollectionEditorController(
	bool                                                    AllowLazyPopulation,
	TString                                                 Title,
	TString                                                 SubTitle,
	IReadOnlyList<IRiskItemCollectionEditorInfoPair>        CollectionInfo,
	IReadOnlyList<IRiskItemCollectionEditorBlockController> Blocks,
	SeldavioDocument.DocumentHandle                            DocumentHandle,
	ISearch                                                 SearchSource)
	: IRiskItemCollectionEditorController, INotifyPropertyChanged
{
	public event PropertyChangedEventHandler? PropertyChanged;
}

public sealed record RiskItemCollectionEditorInfoPair(TString Name, TString Value)
	: INotifyPropertyChanged
{
	public event PropertyChangedEventHandler? PropertyChanged;
}

public sealed record RiskItemCollectionEditorBlockDefinition(
	RiskItemCollectionEditorBlockDefinitionType Type,
	IRiskItemCollectionEditorBlockController?   SubBlockController,
	IRiskItemEditorController?                  RiskItemEditorController);

public static class RiskItemCollectionEditorBlockDefinitionExtensions
{
	public static int TotalCount(this RiskItemCollectionEditorBlockDefinition definition)
	{
		// A RiskItemEditor counts as 1, and any other type sums its sub-blocks recursively, so a
		// block holding two item editors and a nested block of three gives 5; non-editor
		// definitions must carry a SubBlockController.
		return definition.Type switch
		{
			RiskItemCollectionEditorBlockDefinitionType.RiskItemEditor => 1,
			_ => definition.SubBlockController!.SubBlocks.Sum(x => x.TotalCount()),
		};
	}
}
