/*
 * Picks the language pack for a schema id by asking the first injected provider whose ProviderId
 * matches the schema's provider id, ignoring case. If no provider matches, it fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio
{
	[AutoRegister]
	public sealed class DirectiveUILanguagePackManager : IDirectiveUILanguagePackManager
	{
		/// <summary>
		/// List order decides which provider wins when two share a provider id.
		/// </summary>
		private readonly IReadOnlyList<IDirectiveUILanguagePackProvider> providers;

		public DirectiveUILanguagePackManager(IReadOnlyList<IDirectiveUILanguagePackProvider> providers)
		{
			this.providers = providers;
		}

		DirectiveUILanguagePack IDirectiveUILanguagePackManager.GetLanguagePack(IRiskItemsSchemaId schemaId)
		{
			foreach (IDirectiveUILanguagePackProvider provider in this.providers)
			{
				StringComparer providerComparer = StringComparer.OrdinalIgnoreCase;
				if (providerComparer.Equals(provider.ProviderId, schemaId.ProviderId))
				{
					return provider.GetLanguagePack(schemaId);
				}
			}

			// This is reached when no provider matches, which includes an empty list. It throws a
			// plain Exception carrying the schema id's string form.
			throw new Exception("no language pack for " + schemaId);
		}
	}
}
