/*
 * Builds a gump whose scrollbox lists a category path, the subcategories below it and the items in
 * it. Derived classes fill CategoryList and ItemList, then set CategoryInformationAdded and
 * ItemInformationAdded. Whichever flag is set second runs IncludeList, which lays out the rows and
 * then calls OnListIncluded. Reply button IDs encode what was clicked: category buttons use 100
 * plus a category ID, item buttons 10000 plus an item ID.
 */
using System.Collections;
using Server.Gumps;
using Server.ME.Logging;

namespace Server.ME.Gumps.CategorizedItemGump
{
    /// <summary>
    /// Das Base-Gump zur Darstellung der Items 
    /// die Kategorisiert bzw. geordnet werden sollen.
    /// Hauptsächlich zur Darstellung von craftable-Listen verwendet.
    /// </summary>
    /// <remarks>Liste kann nachgereicht werden</remarks>
    public abstract class BaseCategorizedAddGump : Gump, ICategorizedItemGump
    {
        /// <summary>
        /// Item 42 replies 10042 and category 5 replies 105. Category IDs have to stay below 9900
        /// to keep the two reply ranges apart.
        /// </summary>
        public const int m_ButtonCategoryOffset = 100;
        public const int m_ButtonItemOffset = 10000;

        public const int ItemButton = 1209;
        public const int ItemButtonPressed = 1210;

        public const int CloseCategoryButton = 0x000038;
        public const int OpenCategoryButton = 0x000037;

        public const int GraphicSubFirst = 57;
        public const int GraphicSpacer = 58;

        public const int LineHeightSmall = 22;
        public const int LineHeightBigAdd = 3;

        public const int VertialGapButtonLabel = 20;
        public const int VerticalGapFirstSpacer = 35;
        public const int VerticalGapSpacerSpacer = 20;
        public const int VerticalGapSpacerButton = 20;

        public const int LabelHue = 0;
        public const int CategoryLabelHue = 0;
        public const int ItemLabelHue = 0;

        protected bool m_ItemInformationAdded;
        protected bool m_CategoryInformationAdded;

        protected ArrayList m_CategoryList;
        protected ArrayList m_ItemList;

        /// <summary>
        /// Both flag setters take this lock, so the second flag to be set sees the first one and
        /// builds the list.
        /// </summary>
        protected object m_SyncRoot;

        /// <summary>
        /// Used only for the empty-list label; the scrollbox rows start at 0,0.
        /// </summary>
        protected int m_OffsetX;
        protected int m_OffsetY;

        /// <summary>
        /// Category whose depth decides how many path rows are drawn and how far the rows below
        /// them are indented.
        /// </summary>
        private ushort m_Category;

        /// <summary>
        /// Baut ein neues Gump-Objekt
        /// </summary>
        /// <param name="x">Koordinate X</param>
        /// <param name="y">Koordinate Y</param>
        /// <param name="offsetx">Offset X für die Liste</param>
        /// <param name="offsety">Offset Y für die Liste</param>
        /// <param name="category">Die Kategorie, in der gestartet wird</param>
        public BaseCategorizedAddGump(int x, int y, int offsetx, int offsety, ushort category)
            : base(x, y)
        {
            m_ItemInformationAdded = false;
            m_CategoryInformationAdded = false;
            m_SyncRoot = new object();
            m_CategoryList = new ArrayList(10);
            m_ItemList = new ArrayList(15);
            m_OffsetX = offsetx;
            m_OffsetY = offsety;
            m_Category = category;
        }

        public ArrayList ItemList
        {
            get { return m_ItemList; }
        }
        public ArrayList CategoryList
        {
            get { return m_CategoryList; }
        }

        /// <summary>
        /// Any assignment, even false, marks the flag true. Once it is true, further assignments do
        /// nothing.
        /// </summary>
        public bool CategoryInformationAdded
        {
            get { return m_CategoryInformationAdded; }
            set
            {
                if (m_CategoryInformationAdded)
                    return;

                lock (m_SyncRoot)
                {
                    m_CategoryInformationAdded = true;

                    if (m_ItemInformationAdded)
                        IncludeList();
                }
            }
        }

        /// <summary>
        /// Works like CategoryInformationAdded, for the item list.
        /// </summary>
        public bool ItemInformationAdded
        {
            get { return m_ItemInformationAdded; }
            set
            {
                if (m_ItemInformationAdded)
                    return;

                lock (m_SyncRoot)
                {
                    m_ItemInformationAdded = true;

                    if (m_CategoryInformationAdded)
                        IncludeList();
                }
            }
        }

        /// <summary>
        /// Called at the end of IncludeList, also when the list is empty.
        /// </summary>
        protected abstract void OnListIncluded();

        /// <summary>
        /// Setzt die Liste per ScrollBox Engine zusammen.
        /// </summary>
        protected void IncludeList()
        {
            // Cursor in scrollbox coordinates. X restarts at 0 for every row, and Y grows by 22
            // per row plus 3 after the path and after the subcategories.
            int currentX = 0;
            int currentY = 0;

            // With both lists empty, only the text label is added, without a scrollbox, and
            // OnListIncluded still runs.
            if (m_CategoryList.Count == 0 && m_ItemList.Count == 0)
            {
                AddLabel(m_OffsetX, m_OffsetY, LabelHue, "Keine Herstellungen gefunden");
                OnListIncluded();
                return;
            }

            ushort[] actLevelIDs;

            Add(new ScrollboxStartEntry(70, m_ButtonCategoryOffset, 415, 390,
                true,
                true,
                0xFA,
                0x100,
                0xFC,
                0xFE,
                0x104,
                0x100,
                0x102,
                0x106));

            //Anzahl Ebenen
            int depth = CategoryDataCache.GetCategoryDepth(m_Category);

            //LevelIDs ermitteln
            if (m_CategoryList.Count > 0)
            {
                // The path comes from the first entry only, so all entries are read as sharing its
                // LevelIDs. Every list element has to be of the cast type, or the cast throws.
                CategorizedItemGumpPartCategory part = (CategorizedItemGumpPartCategory)m_CategoryList[0];

                actLevelIDs = part.LevelIDs;
            }
            else
            {
                CategorizedItemGumpPartItem part = (CategorizedItemGumpPartItem)m_ItemList[0];

                actLevelIDs = part.LevelIDs;
            }

            //Vorhandene Kategorien
            for (int j = 1; j <= depth; j++)
            {
                //wenn der wert ushort.MaxValue ist, dann ist für diese Ebene nichts weiter hinterlegt
                if (actLevelIDs[j - 1] == ushort.MaxValue)
                    break;

                // One path row for each level up to depth, stopping early at ushort.MaxValue; row
                // j is indented as a level-j row.
                currentX = 0;

                InsertSpacers(j, ref currentX, currentY);

                // The close button replies with the level above. For row 1 that is 100 + 9899 =
                // 9999, just below the item range; for row j it is 100 plus the ID at level j-1.
                AddButton(currentX, currentY, CloseCategoryButton, CloseCategoryButton, (m_ButtonCategoryOffset + (j != 1 ? actLevelIDs[j - 2] : 9899)), GumpButtonType.Reply, 0, true);
                currentX = currentX + VertialGapButtonLabel;

                AddLabel(currentX, currentY, CategoryLabelHue, CategoryDataCache.GetCategoryName(actLevelIDs[j - 1]));

                currentY = currentY + LineHeightSmall;
            }

            //wenn vorhanden Abstand erhöhen
            if (depth > 0)
                currentY = currentY + LineHeightBigAdd;

            //Kategorien
            foreach (CategorizedItemGumpPartCategory cat in m_CategoryList)
            {
                // Subcategories and items sit one level deeper than the path. Their open buttons
                // reply 100 plus the subcategory's ID.
                currentX = 0;

                InsertSpacers(depth + 1, ref currentX, currentY);

                AddButton(currentX, currentY, OpenCategoryButton, OpenCategoryButton, (m_ButtonCategoryOffset + cat.ID), GumpButtonType.Reply, 0, true);
                currentX = currentX + VertialGapButtonLabel;

                AddLabel(currentX, currentY, CategoryLabelHue, cat.Text);

                currentY = currentY + LineHeightSmall;
            }

            //Zwischenabstand bei vorhandenensein von Kategorien
            if (m_CategoryList.Count > 0)
                currentY = currentY + LineHeightBigAdd;

            //Items
            foreach (CategorizedItemGumpPartItem item in m_ItemList)
            {
                currentX = 0;

                InsertSpacers(depth + 1, ref currentX, currentY);

                AddButton(currentX, currentY, ItemButtonPressed, ItemButton, (m_ButtonItemOffset + item.ID), GumpButtonType.Reply, 0);
                currentX = currentX + VertialGapButtonLabel;

                AddLabel(currentX, currentY, ItemLabelHue, item.Text);

                // Example: with depth 2 and three subcategories, the path rows sit at y 0 and 22.
                // The 3-pixel gap moves the cursor to 47, the subcategories fill 47, 69 and 91,
                // and the items start at 116.
                currentY = currentY + LineHeightSmall;
            }

            Add(new ScrollboxEndEntry());
            OnListIncluded();
        }

        /// <summary>
        /// Berechnet den Abstand
        /// </summary>
        /// <param name="depth">Vorangehende Ebenen</param>
        /// <param name="x">X-Position des Cursors</param>
        /// <param name="y">Y-Position des Cursors</param>
        private void InsertSpacers(int depth, ref int x, int y)
        {
            // Levels 0 and 1 get no indent. At depth 2 the first spacer moves x to 35. Each
            // further level adds a spacer and 20 more, so depth 3 ends at 55 and depth 4 at 75.
            if (depth < 2)
                return;

            //Ersten Spacer einfügen
            AddImage(x, y, GraphicSubFirst);

            x = x + VerticalGapFirstSpacer;

            //x aktualisieren
            for (int i = 2; i < depth; i++)
            {
                AddImage(x, y, GraphicSpacer);

                // The last spacer uses the spacer-to-button gap and the others the
                // spacer-to-spacer gap; both constants are 20.
                if (i == depth - 1)
                    x = x + VerticalGapSpacerButton;
                else
                    x = x + VerticalGapSpacerSpacer;
            }
        }
    }
}
