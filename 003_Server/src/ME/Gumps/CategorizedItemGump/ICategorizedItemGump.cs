/*
 * Exposes a gump's category and item lists, with flags recording whether each list's information
 * has been added.
 */
using System;
using System.Collections;

namespace Server.ME.Gumps.CategorizedItemGump
{
	public interface ICategorizedItemGump
	{
		ArrayList CategoryList{ get; }
		ArrayList ItemList{ get; }
		bool CategoryInformationAdded{ get; set; }
		bool ItemInformationAdded{ get; set; }
	}
}
