/*
 * Receives the item's string id and an advanceForward flag when a carousel item is deactivated.
 */
namespace CyveNix.Carousel
{
    public interface CarouselItemDeactivationListener
    {
        void OnItemDeactivated(string itemId, bool advanceForward);
    }
}
