/*
 * Places new items on each tile of a picked rectangle, each a random pick from a comma list of
 * type names or numeric static ids. RTile_OnCommand needs at least a height and the ids, then
 * starts a bounding-box pick. RTileBox_Callback reads an optional hue, a placement chance and a
 * flag bitmask, then creates one item per tile that passes the chance roll.
 */
using System;
using Server;
using Server.Network;
using Server.Items;
using System.Reflection;

namespace Server.ME.Commands
{
	public class RTile
	{
		public static int Min(int x, int y)
		{
			if (x > y) return y;
			return x;
		}

		public static int Max(int x, int y)
		{
			if (x < y) return y;
			return x;
		}

		/// <summary>
		/// Only parameterless constructors carrying this attribute are called.
		/// </summary>
		private static Type m_ConstructableType = typeof( ConstructableAttribute );

		public static bool IsConstructable( ConstructorInfo ctor )
		{
			return ctor.IsDefined( m_ConstructableType, false );
		}

		private class RTile_Arguments
		{
			public string[] Arguments;
			public RTile_Arguments( string[] args )
			{
				Arguments = args;
			}
		}

		[Description( "Tile-Befehl mit etwas mehr Optionen (primär Random-Tiles aus Gruppen)" )]
		[Usage( "RTile <hoehe> <id>[,<id>,<id>,...] <color>" )]

		public static void RTile_OnCommand( CommandEventArgs e )
		{

			if (e.Length >= 2)
			{
				BoundingBoxPicker.Begin(e.Mobile, new BoundingBoxCallback(RTileBox_Callback), new RTile_Arguments(e.Arguments));
				return;
			}

			e.Mobile.SendMessage( "Syntax: RTile <hoehe> <id>[,<id>,<id>,...] <color>" );
		}

		/// <summary>
		/// Takes the height or map, the ids, then optional hue (0 keeps the default), percent
		/// chance per tile (default 100) and flags (default 0).
		/// </summary>
		private static void RTileBox_Callback(Mobile Player, Map map, Point3D P1, Point3D P2, object Arguments)
		{
			RTile_Arguments a = (RTile_Arguments)Arguments;
			string[] args = a.Arguments;
			int z;
			int color;
			if (args.Length > 2)
			{
				color = Utility.ToInt32( args[2] );
			}
			else
			{
				color = 0;
			}
			int percent;
			if (args.Length > 3)
			{
				percent = Utility.ToInt32( args[3] );
			}
			else
			{
				percent = 100;
			}
			int flybit;
			if (args.Length > 4)
			{
				flybit = Utility.ToInt32( args[4] );
			}
			else
			{
				flybit = 0;
			}

			int count = 0;
			for (int x = RTile.Min(P1.X, P2.X); x <= RTile.Max(P1.X, P2.X); ++x)
			{
				for (int y = RTile.Min(P1.Y, P2.Y); y <= RTile.Max(P1.Y, P2.Y); ++y)
				{
					// Utility.Random(100) gives 0 to 99, so percent 100 fills every tile and 25
					// about a quarter.
					if (Utility.Random(100) < percent)
					{
						// map takes each tile's land height, so the items follow the terrain.
						if (args[0] == "map")
						{
							Tile m = Player.Map.Tiles.GetLandTile(x, y);
							z = m.Z;
						}
						else
						{
							z = Utility.ToInt32( args[0] );
						}

						string ids = args[1] as string;

						string[] sentries = ids.Split(',');

						if (sentries.Length == 0)
						{
							return;
						}

						string ent = sentries[Utility.Random(sentries.Length)];

						// A name that resolves to a type builds that type; anything else is read
						// as a number and becomes a Static with that id.
						Type t = ScriptCompiler.FindTypeByName(ent);

						if (t == null)
						{
							Static newitem;

							newitem = new Static(Utility.ToInt32( ent ));

							if (newitem != null)
							{
								newitem.MoveToWorld(new Point3D(x, y, z), Player.Map);

								if (color != 0)
								{
									newitem.Hue = color;
								}
								// Flag bit 1 sets NoFreeze, on statics only.
								if ((flybit & 1) == 1)
								{
									newitem.NoFreeze = true;
								}
								++count;
							}
						}
						else
						{
							// The first matching constructor that yields an Item is used. Bit 2
							// then makes the item immovable and bit 4 movable, in that order, so
							// flags 6 leave it movable.
							foreach (ConstructorInfo construct in t.GetConstructors())
							{
								if (IsConstructable(construct))
								{
									ParameterInfo[] parms = construct.GetParameters();

									if (parms.Length == 0)
									{
										object o = construct.Invoke(null);

										if (o != null && o is Item)
										{
											Item item = (Item)o;

											item.MoveToWorld(new Point3D(x, y, z), Player.Map);

											if (color != 0)
											{
												item.Hue = color;
											}

											if ((flybit & 2) == 2)
											{
												item.Movable = false;
											}

											if ((flybit & 4) == 4)
											{
												item.Movable = true;
											}
											++count;
											break;
										}
									}
								}
							}
						}
					}
				}
			}

			Player.SendMessage( "{0} Items erstellt.", count );
		}

	}
}
