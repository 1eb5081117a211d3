using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio
{
	/// <summary>Användarens egna listor (risker, zoner, orsaker, skador, verifierade direktiv och standarder) för aktuellt språk.</summary>
	public interface ICommonUserDataReader
	{
		IReadOnlyList<string> RiskSources { get; }
		IReadOnlyList<string> Zones { get; }
		IReadOnlyList<string> Causes { get; }
		IReadOnlyList<string> Damages { get; }
		IReadOnlyList<string> VerifiedDirectives { get; }
		IReadOnlyList<string> VerifiedHarmonizedStandards { get; }
		IReadOnlyList<string> VerifiedNonharmonizedStandardsAndSpecifications { get; }
	}

	/// <summary>
	/// Adds the link lists to the common lists; the window reads AllLinks but never RiskItemLinks.
	/// </summary>
	public interface IUserDataReader : ICommonUserDataReader
	{
		IReadOnlyList<UserDataLink> AllLinks { get; }
		Dictionary<string, ObservableCollection<UserDataLink>> RiskItemLinks { get; }
	}

	/// <summary>
	/// The window calls every setter and then Commit. An exporter's writer is filled the same way
	/// but is followed by SaveAs instead of Commit.
	/// </summary>
	public interface IUserDataWriter
	{
		void SetRiskSources(IReadOnlyList<string> value);
		void SetZones(IReadOnlyList<string> value);
		void SetCauses(IReadOnlyList<string> value);
		void SetDamages(IReadOnlyList<string> value);
		void SetVerifiedDirectives(IReadOnlyList<string> value);
		void SetVerifiedHarmonizedStandards(IReadOnlyList<string> value);
		void SetVerifiedNonharmonizedStandardsAndSpecifications(IReadOnlyList<string> value);
		void SetLinks(IReadOnlyList<UserDataLink> value);
		void Commit();
	}

	public interface IUserDataExporter
	{
		IUserDataWriter Writer { get; }
		void SaveAs(string filename);
	}

	public interface IUserDataEditor
	{
		/// <summary>
		/// switchToLinks opens the editor on the links tab. The start-page menu passes a null
		/// owner.
		/// </summary>
		IDeferred<ITryResult<ZenonEmpty>> OpenEditUserData(bool switchToLinks, Window owner);
	}

	public interface ILegacyUserDataContainer
	{
		IUserDataReader GetLocalReader();
		IUserDataWriter GetLocalWriter();
		/// <summary>
		/// The window asks for confirmation before calling this, because the returned reader's
		/// lists replace the ones the user had.
		/// </summary>
		IUserDataReader ImportAndMakeActive(string filename);
		IUserDataExporter GetExporter();
	}

	public interface IListManager
	{
		IReadOnlyList<ListRow> GetList(ListId listId);
	}

	public interface IListProvider : Seldavio.Toolbox.IOC.IProvider
	{
		IReadOnlyList<ListRow> GetList(ListId listId);
	}
}
