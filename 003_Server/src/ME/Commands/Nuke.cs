/*
 * Lets a staff member pick a rectangle and then delete, edit or shift the items lying on it.
 * Nuke_OnCommand stores the raw command arguments and starts a bounding-box pick. NukeBox_Callback
 * gets them back with the two corners, sorts them into if-conditions, set-assignments and a move
 * offset, and gathers the items on each tile. It keeps only the items that pass every condition. A
 * kept item is deleted when there is neither a set nor a move; when there are both, the sets win,
 * and the caller gets one summary with the count of kept items.
 */
using System;
using Server;
using Server.Network;
using Server.Items;
using System.Reflection;
using System.Collections;
using Server.Scripts.Commands;

namespace Server.ME.Commands
{
	public class Nuke
	{
		/// <summary>
		/// Integer types whose values are shown as hex when a property condition compares them, so
		/// such conditions must give hex text: hue 33 is compared as 0x21.
		/// </summary>
		private static Type[] m_NumericTypes = new Type[] {
															  typeof( Byte ),
															  typeof( SByte ),
															  typeof( Int16 ),
															  typeof( UInt16 ),
															  typeof( Int32 ),
															  typeof( UInt32 ),
															  typeof( Int64 ),
															  typeof( UInt64 )
														  };
		/// <summary>
		/// Wraps the argument array so it can pass through the picker's untyped object parameter
		/// until NukeBox_Callback casts it back.
		/// </summary>
		private class Nuke_Arguments
		{
			public string[] Arguments;
			public Nuke_Arguments( string[] args )
			{
				Arguments = args;
			}
		}

		private static Type typeofChar = typeof( char );
		private static Type typeofString = typeof( string );

		/// <summary>
		/// Min and Max order the picked corners, so the loops work whichever corner was chosen
		/// first.
		/// </summary>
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

		private static bool IsNumeric( Type t )
		{
			return (Array.IndexOf( m_NumericTypes, t ) >= 0);
		}

		private static bool IsChar( Type t )
		{
			return (t == typeofChar);
		}

		private static bool IsString( Type t )
		{
			return (t == typeofString);
		}

		[Usage( "Nuke blabla" )]
		[Description( "Modifiziert mehrere Items in einem Rechteck, primär vom Bautool aufgerufen" )]
		public static void Nuke_OnCommand( CommandEventArgs e )
		{
			// The picker calls NukeBox_Callback once both corners are chosen; nothing is parsed or
			// changed before then.
			BoundingBoxPicker.Begin( e.Mobile, new BoundingBoxCallback( NukeBox_Callback ), new Nuke_Arguments( e.Arguments ) );
		}

		/// <summary>
		/// Accepts arguments of the form if:cond, set:Prop=Value and move:dx[,dy[,dz]]; if and set
		/// may repeat, while a later move replaces an earlier one.
		/// </summary>
		private static void NukeBox_Callback( Mobile Player, Map map, Point3D P1, Point3D P2, object Arguments )
		{
			 Nuke_Arguments a = (Nuke_Arguments)Arguments;
			 string[] args = a.Arguments;
			 ArrayList conditions = new ArrayList();
			 ArrayList pvalues = new ArrayList();
			 string move = "";
			 int count = 0;
			 string msg = "geändert";

			 if (args.Length > 0)
			 {
				 for (int i = 0; i < args.Length; i++)
				 {
					 string arg = args[i];
					 string[] vals = arg.Split(':');
					 // An argument without a colon, or with an unknown word before it, ends the
					 // command before any item is touched.
					 if (vals.Length < 2)
					 {
						 Player.SendMessage("Falsche Parameter.");
						 return;
					 }
					 if (vals[0] == "if")
					 {
						 conditions.Add(vals[1]);
					 }
					 else if (vals[0] == "set")
					 {
						 pvalues.Add(vals[1]);
					 }
					 else if (vals[0] == "move")
					 {
						 move = vals[1];
					 }
					 else
					 {
						 Player.SendMessage("Falsche Parameter.");
						 return;
					 }
				 }
			 }
			 
			 // Each tile of the inclusive rectangle is queried on Player.Map with range 0, so a 3
			 // by 2 selection makes six lookups.
			 ArrayList items = new ArrayList();

			 for (int x = Min(P1.X, P2.X); x <= Max(P1.X, P2.X); ++x)
			 {
				 for (int y = Min(P1.Y, P2.Y); y <= Max(P1.Y, P2.Y); ++y)
				 {
					 IPooledEnumerable group = Player.Map.GetItemsInRange( new Point3D( x, y, 0 ), 0);
					 
					 foreach(Item i in group)
					 {
						 items.Add(i);
					 }
				 }
			 }

			 // With no items found, the caller gets no summary message at all.
			 if (items.Count == 0)
			 {
				 return;
			 }

			 for (int i = 0; i < items.Count; i++)
			 {
				 Item item = items[i] as Item;

				 // ct stays 1 only while every condition holds; the first failing one sets it to
				 // 0.
				 int ct = 1;
				 
				 if (conditions.Count > 0)
				 {
					 for (int c = 0; c < conditions.Count; c++)
					 {
						 string cond = conditions[c] as string;
						 if (cond.Length >= 3)
						 {
							 char cf = cond[0];
							 // Conditions starting with x, y or z compare that coordinate of the
							 // item: the second character is the operator and the rest is a number
							 // or map, meaning the land height under the item. For example, z>map
							 // passes for an item at z 5 over land at z 0.
							 if (cf == 'x' || cf == 'y' || cf == 'z')
							 {
								 string val = cond.Substring(2);

								 int comp;
								 if (val == "map")
								 {
									 Tile m = Player.Map.Tiles.GetLandTile(item.X, item.Y);
									 comp = m.Z;
								 }
								 else
								 {
									 comp = Utility.ToInt32(val);
								 }
						
								 int iv = 0;
								 if (cf == 'x') iv = item.X;
								 else if (cf == 'y') iv = item.Y;
								 else if (cf == 'z') iv = item.Z;

								 char o = cond[1];
								 // = needs equality, while > and < fail only when the value lies
								 // strictly on the other side, so x>100 keeps an item at x 100.
								 if (o == '=')
								 {
									 if (iv != comp)
									 {
										 ct = 0;
										 break;
									 }
								 }
								 else if (o == '>')
								 {
									 if (iv < comp)
									 {
										 ct = 0;
										 break;
									 }
								 }
								 else if (o == '<')
								 {
									 if (iv > comp)
									 {
										 ct = 0;
										 break;
									 }
								 }

								 // Coordinate conditions skip the property comparison below.
								 continue;
							 }

							 // Other conditions read Prop=A|B|C and match when the property's text
							 // equals any alternative, ignoring case. A missing = stops the
							 // command with no summary, leaving items already handled as they now
							 // are.
							 string[] v = cond.Split('=');

							 if (v.Length < 2)
							 {
								 Player.SendMessage("Falsche Parameter.");
								 return;
							 }

							 string[] vals = v[1].Split('|');
							 int cv = 0;
							 if (vals.Length > 0)
							 {
								 for (int c1 = 0; c1 < vals.Length; c1++)
								 {
									 string compv = vals[c1];
									 string prop = v[0];
									 string result = "";
									 object o = (object)item;
									 // The property is resolved for the caller and the item; when
									 // none is found, that alternative is skipped, and if no
									 // alternative matches the condition fails.
									 PropertyInfo p = Properties.GetPropertyInfo( Player, ref o, prop, PropertyAccess.ReadWrite, ref result );
									 if (p != null)
									 {
										 Type t = p.PropertyType;
										 object pv = p.GetValue( item, null );	
										 string beg;
										 	
										 // null compares as (-null-), numbers as uppercase hex
										 // with 0x, and char and string as themselves; anything
										 // else uses ToString. So Hue=0x21 matches hue 33 but
										 // Hue=33 does not.
										 if (pv == null)
										 {
											 beg = "(-null-)";
										 }
										 else if (IsNumeric( t ))
										 {
											 beg = String.Format( "0x{0:X}", pv);
										 }
										 else if (IsChar( t ))
										 {
											 beg = String.Format( "{0}", pv);
										 }
										 else if (IsString( t ))
										 {
											 beg = String.Format( "{0}", pv);
										 }
										 else
										 {
											 beg = pv.ToString();
										 }
										 
										 if (compv.ToUpper() == beg.ToUpper())
										 {
											 cv = 1;
											 break;
										 }
									 }
								 }
							 }
							 if (cv != 1)
							 {
								 ct = 0;
							 }
						 }
					 }
				 }

				 if (ct == 1)
				 {
				 	 // With neither set nor move the item is deleted and the summary says
				 	 // gelöscht; with both, only the sets are applied.
				 	 if (pvalues.Count == 0 && move == "")
					 {
						 item.Delete();
						 msg = "gelöscht";
					 }
					 else if (pvalues.Count != 0)
					 {
					 	 for (int v = 0; v < pvalues.Count; v++)
					 	 {
						 	 string val = pvalues[v] as string;
							 string[] av = val.Split('=');
							 // An assignment without = stops the command part-way, and earlier
							 // items and assignments stay changed.
							 if (av.Length < 2)
							 {
								 Player.SendMessage("Falsche Parameter.");
								 return;
							 }
						 	 Properties.SetValue(Player, item, av[0] , av[1]);
					 	 }
					 }
					 else if (move != "")
					 {
				 	 	 // Offsets are relative, in x,y,z order, and a missing one leaves its axis
				 	 	 // alone: move:2,-1 takes an item at (100,200,5) to (102,199,5).
				 	 	 string[] vals = move.Split(',');
				  	 	 if (vals.Length > 0)
				 	 	 {
					 	   	int z = 0, y = 0, x = 0;
					 	   	if (vals.Length > 2)
					 		{
						 		z = Utility.ToInt32(vals[2]) + item.Z;
					 		}
					 		else 
					 		{
					 			z = item.Z;
					 		}
					 		if (vals.Length > 1)
					 		{
						 		y = Utility.ToInt32(vals[1]) + item.Y;
					 		}
					 		else 
					 		{
					 			y = item.Y;
					 		}
				 			x = Utility.ToInt32(vals[0]) + item.X;	

					 		item.MoveToWorld(new Point3D(x, y, z), Player.Map);
				 	 	 }
					 }

					 // count includes deleted, edited and moved items alike.
					 ++count;
				 }
			 }

			 Player.SendMessage("{0} Items {1}", count, msg); 
		}
	}
}
