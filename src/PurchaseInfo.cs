/// <summary>
/// Store title and price of an in-app product.
/// </summary>
public struct PurchaseInfo
{
	public string title;

	public string price;
}
