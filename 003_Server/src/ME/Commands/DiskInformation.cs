/*
 * Reports each drive returned by DiskSpace.GetDrive to the caller as its letter, name, size and
 * free space in megabytes. Each value is sent as its own Unicode message, with a dashed separator
 * after every drive.
 */
using Server;
using Server.ME.Misc;

namespace Server.ME.Commands
{
    /// <summary>
    /// Declared abstract, so it cannot be instantiated; only its static handler is used.
    /// </summary>
    public abstract class DiskInformation
    {
        [Description("Zeigt Informationen über den Status der Harddisks an")]
        [Usage("DiskInformation")]
        public static void DiskInformation_OnCommand(CommandEventArgs args)
        {
            DiskSpace ds = new DiskSpace();
            DiskSpace.Drive[] drive = ds.GetDrive();
            foreach (DiskSpace.Drive disk in drive)
            {
                args.Mobile.SendUnicodeMessage("Letter: " + disk.Letter);
                args.Mobile.SendUnicodeMessage("Name: " + disk.Name);
                args.Mobile.SendUnicodeMessage("Size: " + disk.SizeInMB + "MB");
                args.Mobile.SendUnicodeMessage("Free: " + disk.FreeSpaceInMB + "MB");
                args.Mobile.SendUnicodeMessage("----------");
            }
        }
    }
}
