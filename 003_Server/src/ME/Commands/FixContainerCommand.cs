/*
 * Moves items that lie outside a container's bounds back inside it. The command only hands the
 * caller a target. OnTarget rejects anything that is not a container, then checks each item in it:
 * a negative X or Y gets a new random value inside the bounds. Any item that is still out of
 * bounds after that gets both coordinates rolled again, and its Z is kept.
 */
using System;
using Server;
using Server.Items;
using Server.Targeting;
using Server.Scripts.Commands;

namespace Server.ME.Commands
{
    public class FixContainerCommand
    {
        [Description("Legt alle \"unsichtbaren\" Items wieder in die Bounds zurück")]
        [Usage("FixContainer")]
        public static void FixContainer_OnCommand(CommandEventArgs args)
        {
            args.Mobile.Target = new InternalTarget();
        }

        private class InternalTarget : Target
        {
            /// <summary>
            /// Range -1 sets no distance limit; false disallows picking ground tiles.
            /// </summary>
            public InternalTarget() : base(-1, false) { }

            protected override void OnTarget(Mobile from, object targeted)
            {
                if (!(targeted is Container))
                {
                    from.SendMessage("Target ist kein Container");
                    return;
                }

                Container container = (Container)targeted;
                Rectangle2D bounds = container.Bounds;
                from.SendMessage("Container-Bounds: " + bounds.ToString());

                foreach (Item item in container.Items)
                {
                    if (item.X < 0)
                    {
                        from.SendMessage("Item {0}: X < 0", item.Name);
                        // Example: bounds starting at X 44 with width 142 give 44 plus 3 to 132,
                        // so the new X lies between 47 and 176.
                        item.X = bounds.Start.X + Utility.RandomMinMax(3, bounds.Width - 10);
                    }

                    if (item.Y < 0)
                    {
                        from.SendMessage("Item {0}: Y < 0", item.Name);
                        item.Y = bounds.Start.Y + Utility.RandomMinMax(3, bounds.Height - 10);
                    }

                    // Runs after the negative fixes, so it also catches items past the far edge,
                    // and it rolls both axes again even when one was already inside.
                    if (!bounds.Contains(item.Location))
                    {
                        from.SendMessage("Item {0} out of bounds: {1}/{2}", item.Name, item.Location.X, item.Location.Y);
                        item.Location = new Point3D(bounds.Start.X + Utility.RandomMinMax(3, bounds.Width - 10), bounds.Start.Y + Utility.RandomMinMax(3, bounds.Height - 10), item.Location.Z);
                    }
                }
            }
        }
    }
}
