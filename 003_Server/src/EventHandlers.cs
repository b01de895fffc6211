/*
 * Declares the delegate types used for server events and pluggable callbacks. Most share one
 * shape: a void method that takes the matching ...EventArgs object. A few instead return a value
 * for the caller to act on, such as a corpse container, a move result, a regeneration interval or
 * a skill-check pass flag.
 */
using System;
using System.Collections;

namespace Server
{
	public delegate void AccountLoginEventHandler( AccountLoginEventArgs e );
	public delegate void AggressiveActionEventHandler( AggressiveActionEventArgs e );
	public delegate void AnimateRequestEventHandler( AnimateRequestEventArgs e );
	/// <summary>
	/// Not EventArgs-based: it receives the mobile, map, two corner points and an untyped state
	/// object, through which the requester can carry its own context into the callback.
	/// </summary>
	public delegate void BoundingBoxCallback( Mobile from, Map map, Point3D start, Point3D end, object state );
	public delegate void ChangeProfileRequestEventHandler( ChangeProfileRequestEventArgs e );
	public delegate void ChatRequestEventHandler( ChatRequestEventArgs e );
	public delegate void CommandEventHandler( CommandEventArgs e );
	public delegate void ConnectedEventHandler( ConnectedEventArgs e );
	public delegate void CrashedEventHandler( CrashedEventArgs e );
	/// <summary>
	/// Returns the container created as the corpse, given the initial content list and the list of
	/// items that were equipped.
	/// </summary>
	public delegate Server.Items.Container CreateCorpseHandler( Mobile from, ArrayList initialContent, ArrayList equipedItems );
	public delegate void DeleteRequestEventHandler( DeleteRequestEventArgs e );
	public delegate void DisarmRequestEventHandler( DisarmRequestEventArgs e );
	public delegate void DisconnectedEventHandler( DisconnectedEventArgs e );
	public delegate void FastWalkEventHandler( FastWalkEventArgs e );
	public delegate void GameLoginEventHandler( GameLoginEventArgs e );
	public delegate void HelpRequestEventHandler( HelpRequestEventArgs e );
	public delegate void HungerChangedEventHandler( HungerChangedEventArgs e );
	public delegate void LoginEventHandler( LoginEventArgs e );
	public delegate void LogoutEventHandler( LogoutEventArgs e );
	public delegate MoveResult MoveMethod( Direction d );
	public delegate void MovementEventHandler( MovementEventArgs e );
	public delegate void OpenDoorMacroEventHandler( OpenDoorMacroEventArgs e );
	public delegate void PaperdollRequestEventHandler( PaperdollRequestEventArgs e );
	public delegate void PlayerDeathEventHandler( PlayerDeathEventArgs e );
	public delegate void ProfileRequestEventHandler( ProfileRequestEventArgs e );
	/// <summary>
	/// Yields a TimeSpan per mobile, so the interval can differ for each mobile passed in.
	/// </summary>
	public delegate TimeSpan RegenRateHandler( Mobile from );
	public delegate void RenameRequestEventHandler( RenameRequestEventArgs e );
	public delegate void ServerListEventHandler( ServerListEventArgs e );
	public delegate void ServerStartedEventHandler();
	public delegate void SetAbilityEventHandler( SetAbilityEventArgs e );
	public delegate void ShutdownEventHandler( ShutdownEventArgs e );
	/// <summary>
	/// The Direct variants take one success chance, while the other two take a minimum and maximum
	/// skill; the Target forms also receive the targeted object.
	/// </summary>
	public delegate bool SkillCheckDirectLocationHandler( Mobile from, SkillName skill, double chance );
	public delegate bool SkillCheckDirectTargetHandler( Mobile from, SkillName skill, object target, double chance );
	public delegate bool SkillCheckLocationHandler( Mobile from, SkillName skill, double minSkill, double maxSkill );
	public delegate bool SkillCheckTargetHandler( Mobile from, SkillName skill, object target, double minSkill, double maxSkill );
}
