/*
 * Teleports the caller to coordinates given as arguments. X is required. Y and Z default to the
 * caller's current values, read in reverse order from the optional arguments. A fourth argument
 * picks the map: 0 gives Map.Mittelerde, 2 gives Map.Auslagerungen, and any other value keeps the
 * current map.
 */
using Server;

using Server.Scripts.Commands;
using Server.Targeting;
using Server.Network;

namespace Server.ME.Commands
{
    public class GoSelf
    {
        #region commands
        [Usage("GoSelf x [y z map]")]
        [Description("Teleportiert den eigenen Charakter an die angegebene Stelle")]
        public static void GoSelf_OnCommand(CommandEventArgs e)
        {

            string[] args = e.Arguments;

            if (args.Length == 0)
            {
                 e.Mobile.SendMessage("Syntax: GoSelf X[,Y,Z,Map]");
                    return;
            }

            int x, y, z;

            // Example: "GoSelf 100 200" gives x 100, y 200 and z the caller's own Z, and the
            // caller stays on the current map.
            if (args.Length > 2)
                z = Utility.ToInt32(args[2]);
            else
                z = e.Mobile.Z;

            if (args.Length > 1)
                y = Utility.ToInt32(args[1]);
            else
                y = e.Mobile.Y;

            x = Utility.ToInt32(args[0]);

            if (args.Length > 3)
            {
                // A map value of 1 or any other number falls to the default branch and keeps the
                // caller's map.
                switch (Utility.ToInt32(args[3]))
                {
                    case 0: e.Mobile.MoveToWorld(new Point3D(x, y, z), Map.Mittelerde); break;
                    case 2: e.Mobile.MoveToWorld(new Point3D(x, y, z), Map.Auslagerungen); break;
                    default: e.Mobile.MoveToWorld(new Point3D(x, y, z), e.Mobile.Map); break;
                }
            }
            else
            {
                e.Mobile.MoveToWorld(new Point3D(x, y, z), e.Mobile.Map);
            }

        }
        #endregion

    }

}
