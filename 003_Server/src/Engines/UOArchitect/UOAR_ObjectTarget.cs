using Server.Network;
using Server.Targeting;
using Server.Accounting;

namespace Server.Engines.UOArchitect
{
	/// <summary>
	/// This class is a generic target type class. It handles basic targetting procedures that all target types
	/// can use.
	/// </summary>
	public class UOAR_ObjectTarget : Target
	{
		/// <summary>
		/// Both callbacks are optional. When one is null, that event is ignored. Subscribers never
		/// receive the targeting mobile.
		/// </summary>
		public delegate void TargetObjectEvent( object targeted );
		public delegate void TargetCancelEvent();
		public TargetObjectEvent OnTargetObject;
		public TargetCancelEvent OnCancelled;

		/// <summary>
		/// Initialize the target.
		/// </summary>
		public UOAR_ObjectTarget() : base( -1, true )
		{
		}

		/// <summary>
		/// On target. Overridden from Target
		/// </summary>
		protected override void OnTarget( Mobile from, object targeted )
		{
			if ( OnTargetObject != null )
				OnTargetObject( targeted );
		}

		/// <summary>
		/// The cancel callback runs before the base cancel handling.
		/// </summary>
		protected override void OnTargetCancel( Mobile from, TargetCancelType cancelType)
		{
			if ( OnCancelled != null )
				OnCancelled();

			base.OnTargetCancel( from, cancelType );
		}
	}
}
