/*
 * Encodes a document handle and risk item id as an ApplicationLink tagged with ID by
 * binary-serializing Model, and decodes it back in Resolve.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.UI.Wpf.ReadModel;

public static class RiskItemLinkHelper
{
	public const string ID = "riskItem";

	/// <summary>
	/// Same scheme as the header link, with only the handle and the risk item id.
	/// </summary>
	public static ApplicationLink GetLink(SeldavioDocument.DocumentHandle documentHandle, SchemaRiskItemId id)
	{
		Model data = new(documentHandle, id);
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
		SeldavioDocument.DocumentHandle Handle, SchemaRiskItemId RiskItemId);
}
