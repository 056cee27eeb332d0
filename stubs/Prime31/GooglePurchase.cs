// Stand-in for the Prime31 Google Play billing plugin's purchase record.
public class GooglePurchase
{
    public enum GooglePurchaseState { Purchased, Canceled, Refunded }

    public string productId;
    public GooglePurchaseState purchaseState;
}
