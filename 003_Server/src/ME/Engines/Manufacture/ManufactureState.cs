/*
 * Seven named crafting stages, numbered 0 to 6 in declared order.
 */
namespace Server.ME.Engines.Manufacture
{
	public enum ManufactureState
	{
		None,
		BuildingItemList,
		ItemList,
		OOCInfoGump,
		Prepare,
		Working,
		NoManufacture
	}
}
