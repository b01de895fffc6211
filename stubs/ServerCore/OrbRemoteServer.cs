// Stand-in for the remote-admin add-on (OrbServerSDK.dll and its server side), which is not part of
// this repository: only what OrbClientState uses.
using System;

namespace OrbServerSDK
{
	public class OrbClientInfo
	{
	}
}
