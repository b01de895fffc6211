namespace Server.ME.Mobiles
{
	/// <summary>
	/// None, value 0, is what a field of this type holds until an order is set.
	/// </summary>
	public enum NPCOrderType
	{
		None,
		Stay,
		Follow,
		Transfert
	}
}
