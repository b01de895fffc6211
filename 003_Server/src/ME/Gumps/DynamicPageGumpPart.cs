/*
 * Holds the width and height of one row gump whose entries DynamicPageGump copies onto its pages,
 * sizing its layout from the first part.
 */
using Server.Gumps;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Gumps
{
    public abstract class DynamicPageGumpPart : Gump
    {
        //Höhe des Gumps
        private int m_Height;

        //Breite des Gumps
        private int m_Width;

        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public int NumberOfEntries
        {
            get { return this.Entries.Count; }
        }

        /// <summary>
        /// The base position 0,0 keeps entry coordinates relative to the row.
        /// </summary>
        public DynamicPageGumpPart(int width, int height)
            :base(0, 0)
        {
            m_Height = height;
            m_Width = width;
        }
    }
}
