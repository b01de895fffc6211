using System;

namespace LORVITRA.Xml
{
	/// <summary>
	/// Holds the LORVITRA.Xml namespace that the server's command files import.
	/// </summary>
	public sealed class XmlHelper
	{
		private XmlHelper()
		{
		}
	}
}
