using Heyzap;

/// <summary>
/// Interstitials and reward videos, kept across scenes. A completed reward video lets the game
/// go on (GameOver.CompleteRewardVideo).
/// </summary>
public class AdManager : Singleton<AdManager>
{
	protected override void Init ()
	{
		HZIncentivizedAd.SetDisplayListener (RewardVideoListener);
	}

	void RewardVideoListener (string state, string tag)
	{
		if (state == "incentivized_result_complete")
			GameOver.instance.CompleteRewardVideo ();
	}

	// No interstitial once no-ads is bought.
	public void ShowInterstitial ()
	{
		if (!IAPManager.instance.IsNoAdsPurchased ())
			HZInterstitialAd.Show ();
	}

	public bool IsRewardVideoAvailable ()
	{
		return HZIncentivizedAd.IsAvailable ();
	}

	public void ShowRewardVideo ()
	{
		HZIncentivizedAd.Show ();
	}
}
