// Stand-in for the platform's ad service (not rebuilt): ads are never available, so every ad request fails.
using System;

/// <summary>
/// A scene singleton, as the game reaches it (Advertisement.Instance, Singleton&lt;Advertisement&gt;.Instance).
/// No ad network is reached: no interstitial can be shown, and ShowAd reports failure at once without
/// ever running the completion (which is what grants rewards).
/// </summary>
public class Advertisement : Singleton<Advertisement>
{
	/// <summary>Placement flag of an interstitial ad.</summary>
	public const int INTERSTITIAL = 1;

	public enum FailReason
	{
		NotInitialized,
		NotAvailable
	}

	public bool Initialized { get; private set; }

	public bool CanShowInterstitial => false;

	public void Initialize()
	{
		Initialized = true;
	}

	public void ShowAd(Action onCompleted, Action<FailReason> onFailed, int placement)
	{
		onFailed?.Invoke(Initialized ? FailReason.NotAvailable : FailReason.NotInitialized);
	}
}
