/*
 * Holds static lookup tables for gathering resources and a periodic cleanup of expired gathering
 * data. DynamicDataRemoveThread starts a repeating timer that deletes rohstoffabbau rows whose
 * verfaellt value lies before the current timestamp. ResourceList answers whether an ID can be
 * mined, fished or harvested for herbs, and maps tree static IDs to a TreeInfo. Each of those
 * answers comes from a linear scan over a public static array. The arrays are built once with the
 * class and are shared by every caller.
 */
using System;
using Server;
using Server.Network;
using Server.Items;
using Server.Gumps;
using Server.Mobiles;
using Server.ContextMenus;
using Server.ME;
using Server.ME.Gumps;
using Server.ME.Database;


namespace Server.ME.Engines.Resources
{
	/// <summary>
	/// Despite the name, no thread is created here; the cleanup is scheduled through
	/// Timer.DelayCall and runs as a timer callback.
	/// </summary>
	public class DynamicDataRemoveThread
	{
		/// <summary>
		/// A public static Initialize method is found and called by the RunUO-style script startup.
		/// The timer it starts keeps repeating for the life of the process, because nothing here
		/// stops it.
		/// </summary>
		public static void Initialize()
		{
			// The TimeSpan.Zero delay runs the first cleanup at startup, then it repeats every
			// five minutes.
			Timer t = Timer.DelayCall( TimeSpan.Zero, TimeSpan.FromMinutes( 5.0 ), new TimerCallback( RemoveDynamicData ) );
			// OneMinute priority means the timer is checked only at coarse intervals, so each run
			// can start up to about a minute after its five-minute mark.
			t.Priority = TimerPriority.OneMinute;
		}

		/// <summary>
		/// Deletes every row whose verfaellt is strictly earlier than now. A row expiring exactly
		/// at the current timestamp survives until the next run, five minutes later.
		/// </summary>
		public static void RemoveDynamicData()
		{
			// The comparison happens in SQL against the quoted value from GetTimeStamp14. It
			// therefore depends on verfaellt being stored in the same format, so that the database
			// ordering matches time order.
			Database.Database.ExecuteNonQuery( "DELETE FROM rohstoffabbau WHERE verfaellt < '{0}'", Database.Database.GetTimeStamp14() );
		}
	}
	
	/// <summary>
	/// Every check in this class walks its array from the start and stops at the first match. Cost
	/// grows with table size, and repeated values change no result.
	/// </summary>
	public class ResourceList
	{
		/// <summary>
		/// Returns the first TreeInfo whose StaticID equals id, and TreeInfo.Null when none
		/// matches. For example, 13813 returns the entry carrying 174, while an ID in no entry
		/// returns TreeInfo.Null.
		/// </summary>
		public static TreeInfo GetTreeInfoForStaticID( int id )
		{
			// Entries are tested in declaration order, so an ID listed under two groups would
			// resolve to the earlier one. 3293 appears twice, but both entries carry 178, so the
			// result is the same.
			foreach ( TreeInfo info in m_TreeInfos )
			{
				if ( info.StaticID == id )
					return info;
			}
			// Reached only after the whole table has been scanned without a match.
			return TreeInfo.Null;
		}
		/// <summary>
		/// Tests membership in m_FishableIDs only. m_StaticFishableIDs is a separate table checked
		/// by IsStaticFishable, so the caller decides which of the two applies.
		/// </summary>
		public static bool IsFishable( int id )
		{
			for ( int i = 0; i < m_FishableIDs.Length; i++ )
			{
				if ( id == m_FishableIDs[ i ] )
					return true;
			}
			return false;
		}
		/// <summary>
		/// Tests membership in m_MineableIDs. For example, 45 returns true, while 48 returns false
		/// because it appears only in the herb table.
		/// </summary>
		public static bool IsMineable( int id )
		{
			for( int i = 0; i < m_MineableIDs.Length; i++ )
			{
				if ( id == m_MineableIDs[ i ] )
					return true;
			}
			return false;
		}
		/// <summary>
		/// Same linear membership test as IsMineable, run against m_HerbIDs, the largest of the
		/// tables.
		/// </summary>
		public static bool CanCollectHerbs( int id )
		{
			for( int i = 0; i < m_HerbIDs.Length; i++ )
			{
				if ( id == m_HerbIDs[ i ] )
					return true;
			}
			return false;
		}
		/// <summary>
		/// Tests membership in m_StaticFishableIDs. Every value there is 5465 or above, so no ID
		/// from m_FishableIDs passes this check.
		/// </summary>
		public static bool IsStaticFishable( int id )
		{
			for ( int i = 0; i < m_StaticFishableIDs.Length; i++ )
			{
				if ( id == m_StaticFishableIDs[ i ] )
					return true;
			}
			return false;
		}


		/// <summary>
		/// The trailing comments group the values by kind of terrain. Sorting or contiguity is not
		/// required, since IsMineable scans every entry until a match.
		/// </summary>
		public static int[] m_MineableIDs = new int[] {
			44, 45, 46, 47, // iron ore
			92, 94, 95, 96, 97, // iron ore
			126, 127, 128, 129, 130, 131, 132, 133, 134, 136, 136, 137, 138, 139, 140, 141, // granite
			206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, // granite cave wall
			246, 247, 248, 249, 250, 251, 252, 253, 257, 258, 259, 260, 261, 262, 263, 264, 265, 266, // granite cave floor
			272, 273, 274, 275, 276, 287, 288, // granite
			307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320, 321, 322, 323, 324, 325, 326, 327, // granite cave floor
			1392, 1393, 1394, 1395, 1396, 1397, 1398, 1399, 1401, 1402, 1403, 1408, 1410, 1411, 1412, 1413, 1414, 1415, 1420, 1421, 1422, 1423, // granite pillars
			2560, 2561, 2562, 2563, 2564, 2565, 2566, // Dirt
			2592, 2593, 2594, 2595, 2596, 2597, 2598, 2599, // Dirt

    		3949, 3950, 3951, 3952, 3954, 2955, 3956, 3957, 3958, 3959, 3960, 3961, 3962, 3963, 3964,
    		3965, 3966, 3967, 3968, 3969, 3970, 3971, 3972, 3973, 3974, 3975, 3976, 3977, 3978, 3979,
    		3980, 3981, 3982, 3983, 3984, 3985, 3986, 3987, 3988, 3989, 3990, 3991, 3992, 3993, 3994,
    		3995, 3996, 3997, 3998, 3999, 4000, 4001, 4002, 4003, 4004, 4005, 4011, 4012, 4013, 4014,
    		4015, 4016, 4017, 4018, 4019, 4020, 4021, 4022, 4023, 4024, 4025, 4026, 4047, 4048, 4049,
    		4050, 4051, 4052, 4053, 4054, 4055, 4056, 4057, 4058, 4071, 4072, 4073, 4074, 4075, 4076,
    		4077, 4078, 4079, 4080, 4081, 4082, 4083, 4084, 4085, 4086, 4087, 4088, 4089, 4090, 4091,
    		4092, 4093, 4094, 4095 };

		/// <summary>
		/// Thirteen IDs, the largest being 256; IsFishable is the only method here that reads them.
		/// </summary>
		public static int[] m_FishableIDs = new int[]{ 3, 4, 5, 6, 7, 8, 9, 10, 163, 164, 165, 166, 256 };

		/// <summary>
		/// The values are not in ascending order, for instance 5465 comes last and 10048 follows
		/// 10063. IsStaticFishable scans linearly, so this order has no effect.
		/// </summary>
		public static int[] m_StaticFishableIDs = new int[]{
			6038, 6039, 6040, 6041, 6042, 6043, 6044, 6045, 6046, 6047, 6048, 6049, 6050, 6051, 6052, 6053, 6054, 6055, 6056, 6057, 6058, 6059, 6060, 6061, 6062, 6063, 6064, 6065, 6066, 
			10062, 10063, 10048, 10065, 10066, 10067, 10068, 
			10729, 10730, 10731, 10732, 10733, 10735, 10736, 10737, 10738, 10739, 10740, 10741, 10742, 10743, 10744, 
			11363, 11364, 11365, 11366, 11367, 11368, 11369, 
			11853, 11854, 11855, 11856, 11857, 11858, 11859, 11860, 11861, 11862, 11863, 
			11935, 
			13422, 13423, 13424, 13425, 13426, 13427, 13428, 13429, 13430, 13431, 13432, 13433, 13434, 13435, 13436, 13437, 13438, 13439, 13440, 13441, 13442, 13443, 13444, 13445,
			13460, 13461, 13462, 13463, 13464, 13465, 13466, 13467, 13468, 13469, 13470, 13471, 13472, 13473, 13474, 13475, 13476, 13477, 13478, 13479, 13480, 13481, 13482, 13483,
			13496, 13497, 13498, 13499, 13501, 13502, 13503, 13504, 13506, 13507, 13508, 13509, 13511, 13512, 13513, 13514,
			13678, 13679, 13680, 13681, 13682, 13683, 13684, 13685, 13686, 13687, 13688, 13689, 13690, 13691, 13692, 13693, 13694, 13695, 13696,
			14886, 14887, 14888, 14889, 14890, 14891, 14892, 14893, 14894, 14895, 14896, 14897,
			5465 
		};
		
		/// <summary>
		/// Read only by CanCollectHerbs. Adding or removing an ID here changes that method's answer
		/// at once, because the array is scanned on every call.
		/// </summary>
		public static int[] m_HerbIDs = new int[]{
			41, 42, 43, 48, 49, 50, 51, 52, 53, 54, 55, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70, 71, 72, 114, 115, 116, 117, 
			277, 278, 279, 280, 281, 302, 303, 304, 305, 306, 328, 329, 330, 331, 332, 333, 336, 337, 338, 339, 340, 341, 352, 353, 354, 
			355, 356, 357, 358, 359, 360, 361, 362, 363, 368, 369, 370, 371, 372, 373, 374, 375, 376, 377, 378, 379, 380, 381, 382, 383,
			384, 385, 386, 387, 388, 389, 390, 391, 392, 393, 394, 395, 396, 397, 398, 399, 400, 401, 402, 403, 404, 405, 406, 407, 408,
			409, 410, 411, 412, 413, 414, 415, 416, 417, 418, 419, 420, 421, 422, 423, 424, 425, 426, 427, 428, 429, 430, 431, 432, 433,
			434, 435, 436, 437, 438, 439, 440, 441, 442, 443, 448, 449, 450, 451, 452, 453, 453, 454, 455, 456, 457, 458, 459, 464, 465,
			466, 467, 468, 469, 470, 471, 472, 473, 474, 475, 480, 481, 482, 483, 484, 485, 486, 487, 488, 489, 490, 491, 528, 529, 530, 
			531, 532, 533, 534, 535, 536, 537, 538, 539, 544, 545, 546, 547, 548, 549, 550, 551, 552, 553, 554, 555, 560, 561, 562, 563,
			564, 565, 566, 567, 568, 569, 570, 571, 576, 577, 578, 579, 580, 581, 582, 583, 584, 585, 586, 587, 624, 625, 626, 627, 628,
			629, 630, 631, 632, 633, 634, 635, 640, 641, 642, 643, 644, 645, 646, 647, 648, 649, 650, 651, 656, 657, 658, 659, 660, 661,
			662, 663, 664, 665, 666, 667, 668, 669, 670, 671, 672, 673, 674, 675, 676, 677, 678, 679, 680, 681, 682, 683, 684, 685, 686,
			687, 688, 689, 690, 691, 692, 693, 694, 695, 696, 697, 698, 699, 704, 705, 706, 707, 708, 709, 710, 711, 712, 713, 714, 715,
			720, 721, 722, 723, 724, 725, 726, 727, 728, 729, 730, 731, 736, 737, 738, 739, 740, 741, 742, 743, 744, 745, 746, 747, 752,
			753, 754, 755, 756, 757, 758, 759, 760, 761, 762, 763, 768, 769, 770, 771, 772, 773, 774, 775, 776, 777, 778, 779, 784, 785,
			786, 787, 788, 789, 790, 791, 792, 793, 794, 795, 800, 801, 802, 803, 804, 805, 806, 807, 808, 809, 810, 811, 816, 817, 818,
			819, 820, 821, 822, 823, 824, 825, 826, 827, 832, 833, 834, 835, 836, 837, 838, 839, 840, 841, 842, 843, 1168, 1169, 1170,
			1171, 1172, 1173, 1174, 1175, 1176, 1177, 1178, 1179, 1296, 1297, 1298, 1299, 1300, 1301, 1302, 1303, 1304, 1305, 1306, 1307,
			1504, 1505, 1506, 1507, 1508, 1509, 1510, 1511, 1512, 1513, 1514, 1515, 1536, 1537, 1538, 1539, 1540, 1541, 1542, 1543, 1544,
			1545, 1546, 1547, 1568, 1569, 1570, 1571, 1572, 1573, 1574, 1575, 1576, 1577, 1578, 1579, 1600, 1601, 1602, 1603, 1604, 1605,
			1606, 1607, 1608, 1609, 1610, 1611, 1616, 1617, 1618, 1619, 1620, 1621, 1622, 1623, 1624, 1625, 1626, 1627, 1664, 1665, 1666,
			1667, 1668, 1669, 1670, 1671, 1672, 1673, 1674, 1675, 1680, 1681, 1682, 1683, 1684, 1685, 1686, 1687, 1688, 1689, 1690, 1691,
			1728, 1729, 1730, 1731, 1732, 1733, 1734, 1735, 1736, 1737, 1738, 1739, 1744, 1745, 1746, 1747, 1748, 1749, 1750, 1751, 1756,
			1757, 1758, 1759, 1760, 1761, 1762, 1763, 1764, 1765, 1766, 1767, 1768, 1769, 1770, 1771, 1772, 1773, 1774, 1775, 1920, 1921,
			1922, 1923, 1924, 1925, 1926, 1927, 1928, 1929, 1930, 1931, 1936, 1937, 1938, 1939, 1940, 1941, 1942, 1943, 1944, 1945, 1946,
			1947, 1952, 1953, 1954, 1955, 1956, 1957, 1958, 1959, 1960, 1961, 1962, 1963, 1968, 1969, 1970, 1971, 1972, 1973, 1974, 1975,
			1976, 1977, 1978, 1979, 1980, 1981, 1982, 1983, 1984, 1985, 1986, 1987, 1988, 1989, 1990, 1991, 1992, 1993, 1994, 1995, 2000, 
			2001, 2002, 2003, 2004, 2005, 2006, 2007, 2008, 2009, 2010, 2011, 2016, 2017, 2018, 2019, 2020, 2021, 2022, 2023, 2024, 2025,
			2026, 2027, 2576, 2577, 2578, 2579, 2580, 2581, 2582, 2583, 2608, 2609, 2610, 2611, 2612, 2613, 2614, 2615, 3936, 3937, 3938,
			3939, 3940, 3941, 3942, 3943, 4097, 4099, 4100, 4101, 4103, 4105, 4106, 4107, 4108, 4109, 4110, 4111, 4112, 4113, 4114, 4115, 
			4116, 4117, 4118, 4118, 4119, 4120, 4121, 4122, 4123, 4124, 4125, 4126, 4127, 4128, 4129, 4130, 4158, 4159, 4160, 4161, 4162, 
			4163, 4164, 4165, 4166, 4167, 4168, 4169, 4170, 1471, 4172, 4173, 4174, 4175, 4176, 4177, 4178, 4179, 4180, 4181, 4182, 4183, 
			4184, 4185, 4186, 4187, 4188, 4189, 4190, 4191, 4192, 4193, 4194, 4195, 4196, 4197, 4198, 4199, 4200, 4201, 4202, 4203, 4204, 
			4205, 4206, 4207, 4208, 4209, 4210, 4211, 4212, 4213, 4214, 4215, 8176, 8177, 8178, 8179, 8180, 8181, 8182, 8184, 8185, 8186, 
			8187, 8188, 8189, 8190, 8191 };
			
			
		/// <summary>
		/// Each TreeInfo pairs a static ID, the value matched by GetTreeInfoForStaticID, with a
		/// second value shared by every entry of a group. For example, all five "1st tree" IDs
		/// carry 174 and all four "2nd tree" IDs carry 175. Groups without a leading comment follow
		/// the same pattern, such as the block of IDs carrying 193.
		/// </summary>
		public static TreeInfo[] m_TreeInfos = new TreeInfo[] { 
			// 1st tree
			new TreeInfo( 13809, 174 ),
			new TreeInfo( 13813, 174 ),
			new TreeInfo( 13817, 174 ),
			new TreeInfo( 13821, 174 ),
			new TreeInfo( 13825, 174 ),
			
			// 2nd tree
			new TreeInfo( 13849, 175 ),
			new TreeInfo( 13850, 175 ),
			new TreeInfo( 13851, 175 ),
			new TreeInfo( 13852, 175 ),

			// 3rd tree
			new TreeInfo( 13862, 176 ),
			new TreeInfo( 13866, 176 ),
			new TreeInfo( 13870, 176 ),
			new TreeInfo( 13874, 176 ),
			new TreeInfo( 13878, 176 ),

			// 3rd tree alternatives
			new TreeInfo( 16650, 176 ),
			new TreeInfo( 16654, 176 ),
			new TreeInfo( 16658, 176 ),
			new TreeInfo( 16662, 176 ),
			new TreeInfo( 16666, 176 ),
			
			// 4th tree
			new TreeInfo( 13952, 177 ),
			new TreeInfo( 13953, 177 ),
			new TreeInfo( 13954, 177 ),
			new TreeInfo( 13955, 177 ),
			new TreeInfo( 13956, 177 ),

			// 5th tree
			new TreeInfo( 3293, 178 ),
			new TreeInfo( 16643, 178 ),
			new TreeInfo( 16700, 178 ),
			new TreeInfo( 3290, 178 ),
			new TreeInfo( 3293, 178 ),
			
			// 6th tree
			new TreeInfo( 16594, 179 ),
			new TreeInfo( 16599, 179 ),
			new TreeInfo( 16604, 179 ),
			new TreeInfo( 16609, 179 ),
			new TreeInfo( 3296, 179 ),
			new TreeInfo( 3299, 179 ),

			new TreeInfo( 12265, 180 ),
			new TreeInfo( 13957, 180 ),
			new TreeInfo( 13958, 180 ),
			new TreeInfo( 13959, 180 ),
			new TreeInfo( 13960, 180 ),
			new TreeInfo( 13961, 180 ),
			new TreeInfo( 3320, 180 ),
			
			// 7th tree
			new TreeInfo( 16384, 181 ),
			new TreeInfo( 16390, 181 ),
			new TreeInfo( 16396, 181 ),
			new TreeInfo( 16402, 181 ),
			new TreeInfo( 16408, 181 ),
			
			// 8th tree
			new TreeInfo( 16489, 182 ),
			new TreeInfo( 16495, 182 ),
			new TreeInfo( 16501, 182 ),
			new TreeInfo( 16507, 182 ),
			new TreeInfo( 16513, 182 ),
			
			// 9th tree
			new TreeInfo( 16414, 183 ),
			new TreeInfo( 16420, 183 ),
			new TreeInfo( 16426, 183 ),
			new TreeInfo( 16432, 183 ),
			new TreeInfo( 16438, 183 ),
			
			// 10th tree
			new TreeInfo( 13935, 184 ),
			new TreeInfo( 14839, 184 ),
			new TreeInfo( 14840, 184 ),
			new TreeInfo( 14841, 184 ),
			new TreeInfo( 14842, 184 ),
			new TreeInfo( 16637, 184 ),
			new TreeInfo( 16640, 184 ),
			new TreeInfo( 16673, 184 ),
			new TreeInfo( 16676, 184 ),
			
			// 11th tree
			new TreeInfo( 13879, 186 ),
			new TreeInfo( 13880, 186 ),
			new TreeInfo( 13881, 186 ),
			new TreeInfo( 13882, 186 ),
			new TreeInfo( 13883, 186 ),
			
			// 12th tree
			new TreeInfo( 13894, 187 ),
			new TreeInfo( 13895, 187 ),
			new TreeInfo( 13896, 187 ),
			new TreeInfo( 13897, 187 ),
			new TreeInfo( 13898, 187 ),

			// 13th tree
			new TreeInfo( 3277, 188 ),
			new TreeInfo( 3280, 188 ),

			new TreeInfo( 16519, 192 ),
			new TreeInfo( 16525, 192 ),
			new TreeInfo( 16531, 192 ),
			new TreeInfo( 16537, 192 ),
			new TreeInfo( 16543, 192 ),
			
			new TreeInfo( 9114, 193 ),
			new TreeInfo( 9115, 193 ),
			new TreeInfo( 9116, 193 ),
			new TreeInfo( 9117, 193 ),
			new TreeInfo( 9118, 193 ),
			new TreeInfo( 9119, 193 ),
			new TreeInfo( 9120, 193 ),
			new TreeInfo( 9121, 193 ),
			new TreeInfo( 9122, 193 ),
			new TreeInfo( 9123, 193 ),
			new TreeInfo( 9124, 193 ),
			new TreeInfo( 9125, 193 ),
			new TreeInfo( 9126, 193 ),
			new TreeInfo( 13120, 193 ),
			new TreeInfo( 13121, 193 ),
			new TreeInfo( 13122, 193 ),
			new TreeInfo( 13123, 193 ),
			new TreeInfo( 13124, 193 ),
			new TreeInfo( 13125, 193 ),
			new TreeInfo( 13126, 193 ),
			new TreeInfo( 13947, 193 ),
			new TreeInfo( 13948, 193 ),
			new TreeInfo( 13949, 193 ),
			new TreeInfo( 13950, 193 ),
			new TreeInfo( 13951, 193 ),
			
			// trees
			new TreeInfo( 13113, 194 ),
			new TreeInfo( 13114, 194 ),
			new TreeInfo( 13115, 194 ),
			new TreeInfo( 13116, 194 ),
			new TreeInfo( 13117, 194 ),
			new TreeInfo( 13118, 194 ),
			new TreeInfo( 13119, 194 ),
			new TreeInfo( 13835, 194 ),
			new TreeInfo( 13836, 194 ),
			new TreeInfo( 13837, 194 ),
			new TreeInfo( 13838, 194 ),
			new TreeInfo( 13855, 194 ),
			new TreeInfo( 13856, 194 ),
			new TreeInfo( 13857, 194 ),
			new TreeInfo( 13858, 194 ),
			
			new TreeInfo( 16574, 196 ),
			new TreeInfo( 16578, 196 ),
			new TreeInfo( 16582, 196 ),
			new TreeInfo( 16586, 196 ),
			new TreeInfo( 16590, 196 ),
			
			new TreeInfo( 16465, 197 ),
			new TreeInfo( 16471, 197 ),
			new TreeInfo( 16477, 197 ),
			new TreeInfo( 16483, 197 ),
			
			new TreeInfo( 16457, 198 ),
			new TreeInfo( 16679, 198 ),
			new TreeInfo( 16684, 198 ),
			new TreeInfo( 16688, 198 ),
			new TreeInfo( 16692, 198 ),
			new TreeInfo( 16696, 198 ),
			
			new TreeInfo( 13939, 1429 ),
			
			new TreeInfo( 13922, 1431 ),
			new TreeInfo( 13926, 1431 ),
			new TreeInfo( 13930, 1431 ),
			new TreeInfo( 13934, 1431 ),
			
			new TreeInfo( 16634, 1432 ),
			
			new TreeInfo( 16549, 1433 ),
			new TreeInfo( 16554, 1433 ),
			new TreeInfo( 16559, 1433 ),
			new TreeInfo( 16564, 1433 ),
			new TreeInfo( 16569, 1433 ),
			
			new TreeInfo( 16614, 1452 ),
			new TreeInfo( 16618, 1452 ),
			new TreeInfo( 16622, 1452 ),
			new TreeInfo( 16626, 1452 ),
			new TreeInfo( 16630, 1452 )
		
		};

	}
}
