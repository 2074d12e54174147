/*
 * Holds everything a single /getAllData response carries: store version, buyable coin packs,
 * modes, colors, the write-question item and misc settings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
public class ServerDataContainer
{
	/// <summary>
	/// The only constructor takes all six values, so code building one must supply every part; each
	/// property can still be changed afterwards.
	/// </summary>
	public ServerDataContainer(int version, List<BuyableCoinPack> buyableCoinPack, List<BuyableMode> buyableMode, List<BuyableColor> buyableColor, BuyableWriteQuestion buyableWriteQuestion, MiscSettings miscSettings)
	{
		StoreVersion = version;
		BuyableCoinPacks = buyableCoinPack;
		BuyableModes = buyableMode;
		BuyableColors = buyableColor;
		BuyableWriteQuestion = buyableWriteQuestion;
		MiscSettings = miscSettings;
	}

	public int StoreVersion { get; set; }
	public List<BuyableCoinPack> BuyableCoinPacks { get; set; }
	public List<BuyableMode> BuyableModes { get; set; }
	public List<BuyableColor> BuyableColors { get; set; }
	public BuyableWriteQuestion BuyableWriteQuestion { get; set; }
	public MiscSettings MiscSettings { get; set; }
}
