// Stand-in for the platform's billing service (not rebuilt): the store is not available and nothing is ever paid.
using System;

/// <summary>No store is reached. Initializing connects to nothing, and no product is ever owned.</summary>
public static class InAppPurchases
{
	public static bool Initialized { get; private set; }

	public static void Initialize()
	{
		Initialized = true;
	}

	/// <summary>Asks the store to sell a product; no store is there, so the purchase always reports false (not paid).</summary>
	public static void Purchase(string productId, Action<bool> onDone)
	{
		if (onDone != null)
		{
			onDone(false);
		}
	}
}
