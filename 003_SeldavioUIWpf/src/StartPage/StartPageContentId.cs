/*
 * Identifier for a start-page content item, pairing a provider ID with an item ID.
 */
namespace Seldavio.UI.Wpf.StartPage
{
    using Seldavio.Toolbox;

    public sealed class StartPageContentId : CompoundIdBase
    {
        public StartPageContentId(string providerId, string itemId)
            : base(providerId, itemId)
        {
        }
    }
}
