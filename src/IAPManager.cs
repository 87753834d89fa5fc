/// <summary>
/// The no-ads purchase ("no_ads") through the store, which keeps what was bought. A purchase hides
/// the menu's no-ads button.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
	public void BuyProduct (string product)
	{
		if (Store.Buy (product))
			Purchased (product);
	}

	public void RestorePurchase ()
	{
		foreach (string product in Store.Restore ())
			Purchased (product);
	}

	public bool IsNoAdsPurchased ()
	{
		return Store.Owns ("no_ads");
	}

	void Purchased (string product)
	{
		if (product == "no_ads" && MenuController.instance != null)
			MenuController.instance.buttonNoAds.gameObject.SetActive (false);
	}
}
