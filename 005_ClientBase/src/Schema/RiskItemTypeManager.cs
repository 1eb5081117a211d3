/*
 * Routes risk item type lookups to one of several providers, chosen by the provider part of the
 * id. It can also list every type from every provider as a single flat list.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.Schema
{
    [RefactorNote("Implementationer borde inte ligga i ett namespace som heter .Model")]
    [AutoRegister]
    public sealed class RiskItemTypeManager : IRiskItemTypeManager
    {
        /// <summary>
        /// The dictionary is wrapped in Lazy, so it is built only when a lookup or listing first
        /// reads Value.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, IRiskItemTypeProvider>> providers;

        public RiskItemTypeManager( IReadOnlyList<IRiskItemTypeProvider> providers )
        {
            this.providers = providers.ToLazyDictionary();
        }

        OperationResult<IRiskItemType> IRiskItemTypeManager.GetRiskItemType( RiskItemTypeId id )
        {
            // Only the ProviderId picks the provider, and that provider then gets the whole id,
            // item part included.
            if( this.providers.Value.TryGetValue( id.ProviderId, out var provider ) )
                return provider.GetRiskItemType( id );

            // An unknown provider gives a failed result whose message shows the id as
            // provider.item, for example "Unknown risk item type p.x".
            return $"Unknown risk item type {id.ProviderId}.{id.ItemId}".DontTranslate().AsFail<IRiskItemType>();
        }


        IReadOnlyList<IRiskItemType> IRiskItemTypeManager.GetRiskItemTypes()
        {
            // Each provider's types come in that provider's own order, with the providers in the
            // dictionary's order.
            return this.providers.Value.Values.SelectMany( x => x.GetRiskItemTypes() ).EnsureList();
        }
    }
}
