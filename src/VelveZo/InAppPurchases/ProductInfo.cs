/*
 * Plain data for one in-app product: its ID and a display title.
 */
namespace VelveZo.InAppPurchases
{
    public class ProductInfo
    {
        public string productID;
        public string title;
    }
}
