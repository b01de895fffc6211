/*
 * Declares one static, assembly-internal Hashtable, m_Users, with no logic.
 */
using System.Collections;

internal class AccountLock
{
	internal static Hashtable m_Users;
}
