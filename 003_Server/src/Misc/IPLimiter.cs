/*
 * Caps how many open connections may share one IP address, counting across all NetState instances.
 */
using System;
using System.Collections;
using System.Net;
using Server;
using Server.Network;

namespace Server.Misc
{
	public class IPLimiter
	{
		public static bool Enabled = true;

        public static bool SocketBlock = true;

		public const int MaxAddresses = 10;

		/// <summary>
		/// Returns false as soon as more than MaxAddresses matches are found, that is, on the
		/// eleventh. When Enabled is false, every address passes.
		/// </summary>
		public static bool Verify( IPAddress ourAddress )
		{
			if (!Enabled)
				return true;

			ArrayList netStates = NetState.Instances;

            int matches = 0;
			for ( int i = 0; i < netStates.Count; ++i )
			{
				NetState ns = (NetState)netStates[i];
				
				if ( ourAddress.Equals( ns.Address ) )
				{
					if ( ++matches > MaxAddresses )
						return false;
				}
			}

			return true;
		}
	}
}
