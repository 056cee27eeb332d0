// Stand-in for the Prime31 Google Play billing plugin's product details.
public class GoogleSkuInfo
{
    public string productId;
    public string title;
    public string description;
    public string price;
}
