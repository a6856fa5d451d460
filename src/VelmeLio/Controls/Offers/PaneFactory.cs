/*
 * Maps an offer to the panel that presents it by comparing ContentItem.ID with four fixed values,
 * returning a new control on each call.
 */
using System.Windows.Controls;
using VelmeLio.Entities;

namespace VelmeLio.Controls.Offers
{
    public static class PaneFactory
    {
        private static readonly uint iYandex = 24187;
        private static readonly uint iOpera = 25114;
        private static readonly uint i360TS = 26773;
        private static readonly uint iOperaGX = 27809;

        public static UserControl GetPane(ContentItem offer)
        {
            if (offer.ID == iYandex)
            {
                return new YandexPane();
            }
            if (offer.ID == iOpera)
            {
                return new OperaPane();
            }
            if (offer.ID == i360TS)
            {
                return new TotalSecPane();
            }
            if (offer.ID == iOperaGX)
            {
                return new OperaGXPane();
            }
            // Any unmatched ID yields null, so callers must check the result before placing it,
            // and offer itself must not be null.
            return null;
        }
    }
}
