/*
 * Turns a schema risk item into the key under which its user data links are stored, then fetches
 * or creates the link collection kept under that key.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using System.Collections.ObjectModel;

namespace Seldavio
{
	public static class UserDataReaderExtensions
	{
		// Use by the links built in to the data, already written links.
		private static string GetLinkId(this ISchemaRiskItem riskItem)
		{
            Toolbox.WorkInProgress.FixLater.Do("This is to be compatible with existing link data");
			// Items from the "defaultTypes" provider omit the provider prefix, so ItemId "A" with
			// Number 3 gives "A/3", while provider "p" gives "p.A/3".
			if (riskItem.RiskItemType.ProviderId == "defaultTypes")
			{
				return $"{riskItem.RiskItemType.ItemId}/{riskItem.Number}";
			}
			else
			{
				return $"{riskItem.RiskItemType.ProviderId}.{riskItem.RiskItemType.ItemId}/{riskItem.Number}";
			}
		}

		public static ObservableCollection<UserDataLink> LinksForRiskItem(this IUserDataReader userDataReader, ISchemaRiskItem riskItem)
		{
			var id = GetLinkId(riskItem);
            return userDataReader.RiskItemLinks.GetOrAdd(id, () => new ObservableCollection<UserDataLink>());
        }
	}
}
