/*
 * Packs a document handle, risk item type and header id into an ApplicationLink tagged with ID by
 * binary-serializing a Model record. Resolve deserializes the same record, so both directions must
 * agree on Model's shape.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.UI.Wpf.ReadModel;

public static class RiskItemHeaderLinkHelper
{
	/// <summary>
	/// The provider id that routes these links to WpfRiskItemHeaderLinkHandler.
	/// </summary>
	public const string ID = "riskItemHeader";

	public static ApplicationLink GetLink(SeldavioDocument.DocumentHandle documentHandle, RiskItemTypeId type, SchemaHeaderId headerId)
	{
		Model data = new(documentHandle, type, headerId);
		return new ApplicationLink(
			ID,
			BinarySerializer.ToBytes(data),
			TString.Empty);
	}

	public static Model Resolve(ApplicationLink link)
	{
		return BinarySerializer.FromBytes<Model>(link.Data);
	}

	public sealed record Model(
		SeldavioDocument.DocumentHandle Handle, RiskItemTypeId Type, SchemaHeaderId HeaderId);
}
