/*
 * Wraps a six-byte hardware address in a long, with equality and hashing on that value. It also
 * keeps a ban list in the banned_macs table, keyed by the same number.
 */
using System;
using Server.ME.Database;

namespace Server.ME.Network
{
	/// <summary>
	/// Simple wrapper for MACAdresses
	/// </summary>
	public struct MACAddress
	{
		private long mInternal;
		public MACAddress(long mac)
		{
			this.mInternal = mac;
		}

		public MACAddress(byte[] mac)
		{
			if (mac.Length != 6)
				throw new Exception("This is not a MAC!");

			// The first byte lands in bits 40-47 and the last in bits 0-7, so the bytes
			// 00-00-00-00-01-02 give 258.
			this.mInternal = (long)mac[0] << 40 |
				(long)mac[1] << 32 | (long)mac[2] << 24 |
				(long)mac[3] << 16 | (long)mac[4] << 8 | (long)mac[5];
		}

		public static explicit operator long(MACAddress mac)
		{
			return mac.mInternal;
		}

		public static explicit operator MACAddress(long value)
		{
			return new MACAddress(value);
		}

		public static bool operator ==(MACAddress mac1, MACAddress mac2)
		{
			return mac1.mInternal == mac2.mInternal;
		}

		public static bool operator !=(MACAddress mac1, MACAddress mac2)
		{
			return mac1.mInternal != mac2.mInternal;
		}

		public override bool Equals(object obj)
		{
			if (obj is MACAddress)
				return ((MACAddress)obj).mInternal == this.mInternal;
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.mInternal.GetHashCode();
		}

		public override string ToString()
		{
			string ret = "";
			// Prints bytes from highest to lowest in lowercase hex without padding, so
			// 00-1A-2B-3C-4D-0E prints as 0-1a-2b-3c-4d-e.
			for (int i = 5; i >= 0; i--)
				ret += Convert.ToString((mInternal >> i * 8) & 0xff, 16) + "-";
			return ret.Substring(0, ret.Length - 1);
		}
	}

	public class MACAddressFirewall
	{
		public static MACAddressFirewall Instance = new MACAddressFirewall();

		public bool Check(MACAddress mac)
		{
			// True means no row matched, so the address is not listed; a failed query or a
			// database that is down returns null and also yields true.
			return Database.Database.IsEmptyResult(Database.Database.ExecuteQuery("SELECT address FROM banned_macs WHERE address = " + (long)mac));

		}

		public void Add(MACAddress mac)
		{
			if (!Check(mac))
				return;
			Database.Database.ExecuteNonQuery("INSERT INTO banned_macs (address) VALUES({0})", (long)mac);
		}

		public void Del(MACAddress mac)
		{
			Database.Database.ExecuteNonQuery("DELETE FROM banned_macs WHERE address = {0}", (long)mac);
		}
	}
}
