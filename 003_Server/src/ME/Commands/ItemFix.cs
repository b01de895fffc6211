/*
 * Removes every use of one item graphic on the caller's map, in two places. First, top-level
 * Static items in the world with that graphic are swapped for new items built from a manufacture
 * id, or just deleted when that id is 0. Second, the map's static index and data files are opened
 * for reading and writing and scanned block by block. Each record with the graphic spawns a new
 * item at its world position, and the block is rewritten without those records. Each phase reports
 * its own count.
 */
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using Server.Items;

namespace Server.ME.Commands
{
	public class ItemFix
	{
		[Description( "Konvertiert alle Items mit dem Typ \"Static\" und mit der ID <ItemId> zu Datenbankitems mit der Herstellungsid <ManufactureID>" )]
		[Usage( "ItemFix <ItemId> <ManufactureID>" )]
		public static void ItemFix_OnCommand( CommandEventArgs e )
		{
			// Both arguments are required; any further arguments are ignored.
			if ( e.Arguments.Length < 2 )
			{
				e.Mobile.SendMessage( "Usage: #ItemFix <ItemId> <ManufactureID>" );
				return;
			}

			ushort itemId, newItemId;

			try
			{
				// An argument with a 0x prefix is read as hexadecimal, so "0x1F" gives 31;
				// anything else is read as decimal. A value that fails to parse or lies outside 0
				// to 65535 throws, and the catch below shows the usage text.
				if (e.Arguments[ 0 ].StartsWith("0x"))
					itemId = UInt16.Parse(e.Arguments[0].Substring(2), NumberStyles.HexNumber);
				else
					itemId = UInt16.Parse(e.Arguments[0]);

				if (e.Arguments[ 1 ].StartsWith("0x"))
					newItemId = UInt16.Parse(e.Arguments[1].Substring(2), NumberStyles.HexNumber);
				else
					newItemId = UInt16.Parse(e.Arguments[1]);
			}
			catch
			{
				e.Mobile.SendMessage( "Usage: #ItemFix <ItemId> <ManufactureID>" );
				return;
			}

			int total = 0;

			ArrayList toConvert = new ArrayList();

			World.Items.GetEnumerator();

            // Only exact Static instances lying directly in the world qualify; subclasses and
            // items that are worn or inside containers are skipped. Matches are gathered first so
            // the world collection is not changed during enumeration.
            foreach ( Item i in World.Items.Values )
			{
				if ( i.GetType() == typeof(Static) &&
					 i.ItemID == itemId &&
					 i.Parent == null)
				{
					toConvert.Add( i );
					total++;
				}
			}

			Item orig, nitem;

			for ( int j=0; j < toConvert.Count; j++ )
			{
                // A manufacture id of 0 means delete only. If GetItem returns null, the original
                // stays in place but has already been counted in total.
                if (newItemId != 0)
                {
                    nitem = MEAddCommand.GetItem(newItemId, ME.Logging.ItemLogType.NeuCommand);

                    if (nitem != null)
                    {
                        orig = (Item)toConvert[j];

                        nitem.Name = orig.Name;
                        nitem.Hue = orig.Hue;
                        nitem.Direction = orig.Direction;
                        nitem.Light = orig.Light;
                        nitem.Movable = false;

                        nitem.MoveToWorld(orig.Location, orig.Map);

                        orig.Delete();
                    }
                }
                else
                {
					orig = (Item)toConvert[j];
                    orig.Delete();
                }

			}
			
			e.Mobile.SendMessage( "Es wurden {0} Items konvertiert...", total );

			// From here, total counts the static records removed from the files rather than world
			// items.
			total = 0;
			TileMatrix tileMatrix = e.Mobile.Map.Tiles;
			FileStream indexStream = new FileStream(tileMatrix.IndexStream.Name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
			FileStream dataStream = new FileStream(tileMatrix.DataStream.Name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

			if (indexStream != null && dataStream != null)
			{
				BinaryReader indexReader = new BinaryReader(indexStream);
				BinaryReader dataReader = new BinaryReader(dataStream);

				BinaryWriter indexWriter = new BinaryWriter(indexStream);
				BinaryWriter dataWriter = new BinaryWriter(dataStream);

				indexReader.BaseStream.Seek(0, SeekOrigin.Begin);

				// Each index entry is three 32-bit values: offset into the data file, byte length
				// and an extra field. Each data record is seven bytes: graphic, x and y within the
				// block, signed z, and hue. An entry whose offset or length is all ones marks an
				// empty block and is skipped.
				while (indexReader.BaseStream.Position < indexReader.BaseStream.Length)
				{
					uint lookup = indexReader.ReadUInt32();
					uint length = indexReader.ReadUInt32();
					uint extra = indexReader.ReadUInt32();
					bool found = false;

					if ( lookup != UInt32.MaxValue && length != UInt32.MaxValue )
					{
						dataReader.BaseStream.Seek(lookup, SeekOrigin.Begin);
						while (dataReader.BaseStream.Position < (lookup + length))
						{
							// read data
							ushort dataItemId = dataReader.ReadUInt16();
							byte dataX = dataReader.ReadByte();
							byte dataY = dataReader.ReadByte();
							sbyte dataZ = dataReader.ReadSByte();
							ushort dataHue = dataReader.ReadUInt16();

							if ( dataItemId == itemId )
							{
								found = true;
                                if (newItemId != 0)
                                {
                                    nitem = MEAddCommand.GetItem(newItemId, ME.Logging.ItemLogType.NeuCommand);

                                    if (nitem != null)
                                    {
                                        int x, y;

                                        // The reader has already passed the entry, so position
                                        // minus 12, divided by 12, is the block's index. Blocks
                                        // run in columns of Height/8. For example, with a Height
                                        // of 4096 there are 512 blocks per column, and index 513
                                        // gives x = 1*8+dataX and y = 1*8+dataY.
                                        x = (int)((indexReader.BaseStream.Position - 12) / 12 / (e.Mobile.Map.Height / 8)) * 8 + dataX;
                                        y = (int)((indexReader.BaseStream.Position - 12) / 12 % (e.Mobile.Map.Height / 8)) * 8 + dataY;

                                        Point3D loc = new Point3D(x, y, (int)dataZ);

                                        nitem.Hue = dataHue;
                                        nitem.Movable = false;


                                        nitem.MoveToWorld(loc, e.Mobile.Map);
                                    }
                                }
							}
						}

						// A second pass over the same block keeps every record whose graphic
						// differs and counts the ones dropped.
						if ( found )
						{
							ArrayList others = new ArrayList();

							dataReader.BaseStream.Seek(lookup, SeekOrigin.Begin);

							while (dataReader.BaseStream.Position < (lookup + length))
							{
								// read data
								ushort dataItemId = dataReader.ReadUInt16();
								byte dataX = dataReader.ReadByte();
								byte dataY = dataReader.ReadByte();
								sbyte dataZ = dataReader.ReadSByte();
								ushort dataHue = dataReader.ReadUInt16();

								if ( dataItemId != itemId )
								{
									StaticTile st = new StaticTile();

									st.Id = dataItemId;
									st.X = dataX;
									st.Y = dataY;
									st.Z = dataZ;
									st.Color = dataHue;

									others.Add( st );
								}
								else
								{
									total ++;
								}
							}

							// The kept records are appended at the end of the data file instead of
							// overwriting the old block, and the index entry is pointed at the new
							// place; the old bytes stay in the file unreferenced.
							if ( others.Count > 0 )
							{
								dataWriter.BaseStream.Seek(0, SeekOrigin.End);
								lookup = (uint)dataWriter.BaseStream.Position;

								for ( int k=0;k<others.Count;k++ )
								{
									StaticTile st = (StaticTile)others[k];

									dataWriter.Write( st.Id );
									dataWriter.Write( st.X );
									dataWriter.Write( st.Y );
									dataWriter.Write( st.Z );
									dataWriter.Write( st.Color );
								}

								length = (uint)dataWriter.BaseStream.Position - lookup;

								// Reader and writer share one stream, so writing the 12 bytes back
								// at the entry's start leaves the position where the reader was,
								// and the scan continues with the next entry.
								indexWriter.BaseStream.Seek(indexReader.BaseStream.Position - 12, SeekOrigin.Begin);
								indexWriter.Write(lookup);
								indexWriter.Write(length);
								indexWriter.Write(extra);
							}
							else
							{
								// A block with no records left is marked empty with all-ones
								// values in all three fields.
								lookup = UInt32.MaxValue;
								length = UInt32.MaxValue;
								extra = UInt32.MaxValue;

								indexWriter.BaseStream.Seek(indexReader.BaseStream.Position - 12, SeekOrigin.Begin);
								indexWriter.Write(lookup);
								indexWriter.Write(length);
								indexWriter.Write(extra);
							}
						}
					}
				}
			}

			e.Mobile.SendMessage( "Es wurden {0} Items konvertiert...", total );
		}

		/// <summary>
		/// One static record as read from the data file; the field order and types match the
		/// seven-byte layout that is written back.
		/// </summary>
		public struct StaticTile
		{
			public ushort Id;
			public byte X;
			public byte Y;
			public sbyte Z;
			public ushort Color;
		}
	}
}
