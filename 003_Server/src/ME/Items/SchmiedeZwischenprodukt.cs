/*
 * A half-finished smithing item with no behaviour of its own. It is built from creation data and
 * saves only a version number after the base data.
 */
using System;
using Server;
using Server.ME;
using Server.ME.Mobiles;
using Server.ME.Commands;
using Server.ME.Items;
using Microsoft.Win32;
using System.Web.Mail;

namespace Server.ME.Items
{
	/// <summary>
	/// Ein halbfertiger Gegenstand.
	/// </summary>
	public class SchmiedeZwischenprodukt : Item
	{
		public SchmiedeZwischenprodukt( string[] strings, int[] ints, float[] floats ) : base( -1 ) //nutzt die MEAddCommand.BaseCount
		{
		}

		public SchmiedeZwischenprodukt( Serial s ) : base( s )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 ); // Version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			// Version is read and not used, since nothing follows it.
			int version = reader.ReadInt();
		}
	}
}
