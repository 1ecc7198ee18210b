/// <summary>
/// The coin prizes of the spinner, from small to large (Coins.GetSpinCoinAmount gives the amount).
/// </summary>
public enum SpinnerCoinAmount
{
	Low,
	Medium,
	High,
}
