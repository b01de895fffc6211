using System;
using System.Collections;
using Server;
using Server.Gumps;
using Server.Network;
using Server.ME;
using Server.ME.Logging;

namespace Server.ME.Gumps
{
    /* ***************************************************
    * Dieses Gump stellt ein Gump dar, das dynamisch
    * in Seiten zerlegt wird.
    * Aufbauend auf dieser Klasse müssen die zerlegten
    * Einzelgumps mit der Klasse DynamicPageGumpPart
    * erstellt werden.
    * ************************************************ */

    public abstract class DynamicPageGump : Gump
    {
        //die Gumps, die zerlegt werden sollen.
        //Alle Gumps in ArrayList müssen vom gleichen Typ sein und von 
        //DynamicPageGumpPart erben
        protected ArrayList m_Parts;

        //die Anzahl der Gumps pro Seite
        protected int m_PartsPerPage;

        protected int m_Count;
        protected int m_Space;
        protected int m_MarginLeft;
        protected int m_MarginRight;
        protected int m_MarginTop;
        protected int m_MarginBottom;
        protected int m_PageBackButtonID;
        protected int m_PageBackButtonPressedID;
        protected int m_PageForwardButtonID;
        protected int m_PageForwardButtonPressedID;
        protected int m_ButtonSpace;
        protected int m_LeftButtonMargin;
        protected int m_RightButtonMargin;
        protected int m_Spacer;
        protected string m_Indexer;
        
        public DynamicPageGump(int x, int y, ArrayList parts, int partsPerPage, int space, int marginLeft, int marginRight, int marginTop, int marginBottom, int pageBackButtonID, int pageBackButtonPressedID, int pageForwardButtonID, int pageForwardButtonPressedID, int buttonSpace, int leftButtonMargin, int rightButtonMargin, int spacer, string indexer)
            :base(x, y)
        {
            // With no parts the gump keeps only its base state: no page 0 and no background, and
            // m_Parts stays null, so CalculateWidth and CalculateHeight must not be called on it.
            if(parts.Count == 0)
                return;
            // Only the first element is type-checked. Later elements are filtered again in
            // CreateGump by comparing their runtime type with the first one's.
            if(!(parts[0] is DynamicPageGumpPart))
                return;

            m_PartsPerPage = partsPerPage;
            
            m_Parts = parts;
            // m_Count is captured once here, so parts added to the list later are ignored when
            // pages are built and counted.
            m_Count = m_Parts.Count;
            m_PageBackButtonID = pageBackButtonID;
            m_PageBackButtonPressedID = pageBackButtonPressedID;
            m_PageForwardButtonID = pageForwardButtonID;
            m_PageForwardButtonPressedID = pageForwardButtonPressedID;
            m_Space = space;
            
            m_MarginBottom = marginBottom;
            m_MarginTop = marginTop;
            m_MarginLeft = marginLeft;
            m_MarginRight = marginRight;
            
            m_LeftButtonMargin = leftButtonMargin;
            m_RightButtonMargin = rightButtonMargin;
            m_ButtonSpace = buttonSpace;
            
            m_Spacer = spacer;
            m_Indexer = indexer;

            // Every value CreateGump, the page buttons and the size calculations read has to be
            // set before this point, because SetPage0 and CreateGump run inside the constructor.
            this.Resizable = false;
            //es müssen Seiten erstellt werden
            AddPage(0);

            // Page 0 is visible on every page, so the shared background and any fixed headers go
            // here. Subclasses override SetPage0, and the override runs before the subclass
            // constructor body.
            SetPage0();

            // Called last so that the page 0 background is drawn beneath the per-page entries.
            CreateGump();
        }

        /// <summary>
        /// The background size comes from the first part: its width plus the margins, and
        /// PartsPerPage rows of its height plus spacing.
        /// </summary>
        public virtual void SetPage0()
        {
            if(m_Count == 0)
            {
                // Fallback size for an empty list. It cannot run from this constructor, because a
                // list with no parts returns before SetPage0 is reached.
                AddBackground(0, 0, 400, 300, 2520);
                return;
            }

            AddBackground(0, 0, CalculateWidth(), CalculateHeight(), 2520);
        }
        /* ***********************************************
        * Legt für jede ArrayList Position eine Seite an
        * und übernimmt einfach den vorhandenen Gumpteil
        * in diese Seite
        * 
        * ********************************************* */
        private void CreateGump()
        {
            // Any exception is logged and swallowed, so a failing part leaves a partly built gump
            // rather than aborting the gump.
            try
            {
                // Pages are 1-based. Page 0 is the shared background layer.
                int page = 1;

                //alle Gumps müssen vom gleichen Typ sein, sonst gibt es kein Ergebnis
                if (m_Parts.Count == 0 || m_Parts[0].GetType() == typeof(DynamicPageGumpPart))
                    return;

                // Only parts of exactly this runtime type are rendered. A part of another type is
                // skipped, but its index i still counts toward its slot position.
                Type seitenGumpType = m_Parts[0].GetType();


                // A new page starts at every index that is a multiple of PartsPerPage. With 16 per
                // page, index 16 opens page 2 at slot 0.
                for (int i = 0; i < m_Count; ++i)
                {
                    //läuft i modulo PartsPerPage auf 0, wird an dieser Stelle im Array eine Seite angelegt
                    if (m_Parts[i].GetType() == seitenGumpType)
                    {
                        //ermittle die Position auf der Seite
                        int posOnPage = i % m_PartsPerPage;

                        // Navigation buttons and the index label are added once per page, when its
                        // first slot is filled.
                        if (posOnPage == 0)
                        {
                            AddPage(page);

                            if (!IsFirstPage(page))
                                AddBackButton(page);
                            if (!IsLastPage(page))
                                AddForwardButton(page);

                            // The index appears only when there is more than one page and the last
                            // page is partly filled. With 16 per page, 20 parts show "1 of 2", but
                            // exactly 32 parts show no index at all.
                            if (m_Count / m_PartsPerPage != 0 && m_Count % m_PartsPerPage != 0)
                                AddPageIndex(page);

                            ++page;
                        }

                        //die Y-Position auf der Seite
                        int offset = GetYOffset(posOnPage);
                        //den aktuellen Gump extrahieren.
                        DynamicPageGumpPart part = (DynamicPageGumpPart)m_Parts[i];

                        //kopiert die Entries in ein Array für den Zugriff
                        GumpEntry[] entry = new GumpEntry[part.Entries.Count];
                        // The part's entries are copied and re-added to this gump with shifted
                        // coordinates. The part gump itself is never sent.
                        part.Entries.CopyTo(0, entry, 0, entry.Length);

                        //Jedes Gump, dass im Part enthalten ist wird ausgelesen und der Page
                        //hinzugefügt. Das Hinzufügen muss explizit hier durchgeführt werden, da
                        //die Arraylist der Gumpliste in DynamicPageGumpPart nicht zugänglich ist
                        for (int j = 0; j < entry.Length; ++j)
                        {
                            if (entry[j] is GumpAlphaRegion)
                            {
                                GumpAlphaRegion G = (GumpAlphaRegion)entry[j];
                                AddAlphaRegion(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height);
                            }
                            else if (entry[j] is GumpBackground)
                            {
                                GumpBackground G = (GumpBackground)entry[j];
                                AddBackground(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.GumpID);
                            }
                            else if (entry[j] is GumpButton)
                            {
                                GumpButton G = (GumpButton)entry[j];
                                // Button IDs are encoded as ButtonID + partIndex * 50, so
                                // OnResponse can recover both the part and the button. Inside a
                                // part, button, switch and entry IDs must stay below 50. Part 3's
                                // button 3 becomes 153.
                                AddButton(G.X + m_MarginLeft, G.Y + offset, G.NormalID, G.PressedID, (G.ButtonID + i * 50), G.Type, G.Param);

                            }
                            else if (entry[j] is GumpCheck)
                            {
                                GumpCheck G = (GumpCheck)entry[j];
                                // Switch IDs are offset the same way, so OnResponse can route
                                // them to the right part by dividing by 50.
                                AddCheck(G.X + m_MarginLeft, G.Y + offset, G.InactiveID, G.ActiveID, G.InitialState, (G.SwitchID + i * 50));
                            }
                            else if (entry[j] is GumpHtml)
                            {
                                GumpHtml G = (GumpHtml)entry[j];
                                AddHtml(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.Text, G.Background, G.Scrollbar);
                            }
                            else if (entry[j] is GumpHtmlLocalized)
                            {
                                GumpHtmlLocalized G = (GumpHtmlLocalized)entry[j];
                                AddHtmlLocalized(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.Number, G.Color, G.Background, G.Scrollbar);
                            }
                            else if (entry[j] is GumpImage)
                            {
                                GumpImage G = (GumpImage)entry[j];
                                AddImage(G.X + m_MarginLeft, G.Y + offset, G.GumpID, G.Hue);
                            }
                            else if (entry[j] is GumpImageTiled)
                            {
                                GumpImageTiled G = (GumpImageTiled)entry[j];
                                AddImageTiled(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.GumpID);
                            }
                            else if (entry[j] is GumpItem)
                            {
                                GumpItem G = (GumpItem)entry[j];
                                AddItem(G.X + m_MarginLeft, G.Y + offset, G.ItemID, G.Hue);
                            }
                            else if (entry[j] is GumpLabel)
                            {
                                GumpLabel G = (GumpLabel)entry[j];
                                AddLabel(G.X + m_MarginLeft, G.Y + offset, G.Hue, G.Text);
                            }
                            else if (entry[j] is GumpLabelCropped)
                            {
                                GumpLabelCropped G = (GumpLabelCropped)entry[j];
                                AddLabelCropped(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.Hue, G.Text);
                            }
                            else if (entry[j] is GumpRadio)
                            {
                                GumpRadio G = (GumpRadio)entry[j];
                                AddRadio(G.X + m_MarginLeft, G.Y + offset, G.InactiveID, G.ActiveID, G.InitialState, (G.SwitchID + i * 50));
                            }
                            else if(entry[j] is GumpTextEntry)
                            {
                                GumpTextEntry G = (GumpTextEntry)entry[j];
                                // Text entry IDs are offset the same way, so OnResponse can decode
                                // them with / 50.
                                AddTextEntry(G.X + m_MarginLeft, G.Y + offset, G.Width, G.Height, G.Hue, (G.EntryID + i * 50), G.InitialText, G.NumbersOnly, G.HiddenText, G.FontType); 
                            }
                            else if(entry[j] is GumpTextButton)
                            {
                                GumpTextButton G = (GumpTextButton)entry[j];
                                // GumpTextButton positions get the margin and the row offset, and
                                // the return number carries the part offset like button IDs.
                                AddTextButton(G.X + m_MarginLeft, G.Y + offset, G.Hoehe, G.Breite, (G.ReturnNumber + i * 50), G.Text, G.Font, G.UpHue, G.DownHue, G.MoveOverHue, G.BackgroundUpID, G.BackgroundDownID, G.BackgroundMoveOverID, G.BackgroundUpHue, G.BackgroundDownHue, G.BackgroundMoveOverHue, G.Type, G.Param);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                 // The log call carries only the exception, with no indication of which part
                 // failed.
                 ErrorLog.Log(LoggingService.server, ErrorLogType.Error, ex);
            }
        }
        /* if last page 
        * return true, else return false
        * 
        * page are 1-based
        * 
        * */
        private bool IsLastPage(int page)
        {
            // Page p holds indices (p-1)*N through p*N-1, so it is the last page when p*N reaches
            // past the last index. For example, 20 parts at 16 per page: page 2 gives 32 > 19, so
            // it is the last.
            return page * m_PartsPerPage > m_Count - 1;
        }
        /* if first page
        * return true, else return false
        * 
        * page are 1-based
        * 
        * */
        private bool IsFirstPage(int page)
        {
            return page == 1;
        }
        private void AddForwardButton(int actpage)
        {
            // Placed at the bottom right, above the bottom margin. The Page-type button switches
            // the client to actpage + 1 without sending a reply.
            AddButton(CalculateWidth() - m_MarginRight - m_RightButtonMargin, CalculateHeight() - m_MarginBottom - m_ButtonSpace , m_PageForwardButtonID, m_PageForwardButtonPressedID, 0, GumpButtonType.Page, (actpage + 1));
        }

        private void AddBackButton(int actpage)
        {
            // Placed at the bottom left. It takes the client to actpage - 1 on the client side.
            AddButton(m_MarginLeft + m_LeftButtonMargin, CalculateHeight() - m_MarginBottom - m_ButtonSpace, m_PageBackButtonID, m_PageBackButtonPressedID, 0, GumpButtonType.Page, (actpage - 1));
        }

        private void AddPageIndex(int actpage)
        {
            // The X position is based on the part width minus both margins, then halved. It does
            // not include the full gump width.
            AddLabel((((DynamicPageGumpPart)m_Parts[0]).Width - m_MarginLeft - m_MarginRight) / 2 - 1, 
                CalculateHeight() - m_MarginBottom - m_ButtonSpace + m_Spacer, 0, String.Format(m_Indexer, actpage, GumpPageCount()));
        }
        public int CalculateWidth()
        {
            return ((DynamicPageGumpPart)m_Parts[0]).Width + m_MarginLeft + m_MarginRight;
        }
        public int CalculateHeight()
        {
            // Height is N rows of the part height plus N gaps, plus the top and bottom margins and
            // the button strip. For CasePG with 14px parts: 14*16 + 60 + 20 + 22 + 10*16 = 486.
            return ((DynamicPageGumpPart)m_Parts[0]).Height * m_PartsPerPage + m_MarginTop + m_MarginBottom + m_ButtonSpace + m_Space * m_PartsPerPage;
        }
        public int GumpPageCount()
        {
            int pageCount;
            // This is a ceiling division. For example, 20 parts at 16 per page gives 2 pages, and
            // 32 parts gives 2 pages.
            if (m_Count % m_PartsPerPage == 0)
                pageCount = m_Count / m_PartsPerPage;
            else
                pageCount = (m_Count / m_PartsPerPage) + 1;
            return pageCount;
        }
        private int GetYOffset(int idxonpage)
        {
            int offset = m_MarginTop;
            if (idxonpage != 0)
                offset += idxonpage * (((DynamicPageGumpPart)m_Parts[0]).Height + m_Space);
            return offset;
        }
        public override void OnResponse(NetState sender, RelayInfo info)
        {
            /* Wenn der Button Schliessen/Done geklickt wurde,
            * hat er die ID 0, dann wird OnClosed aufgerufen
            * -> Gump wird geschlossen
            * */
            if (info.ButtonID == 0)
            {
                // Button 0 is the close signal, so no part index is derived from it.
                OnClosed(sender);
                return;
            }

            //die aktuelle Seite muss ermittelt werden
            int partidx = info.ButtonID / 50;
            //übriggebliebene der NormalButtonID bauen
            int buttonid = info.ButtonID % 50;

            ArrayList switches = new ArrayList();
            //Switches aussortieren, die zum Part gehören
            foreach (int s in info.Switches)
            {
                // Only switches whose encoded part index matches the clicked part are forwarded,
                // with the offset removed.
                if (s / 50 == partidx)
                    switches.Add(s % 50);
            }

            //TextEntries aussortieren, die zum Part gehören
            ArrayList txten = new ArrayList();
            foreach(TextRelay te in info.TextEntries)
            {
                if(te.EntryID / 50 == partidx)
                    txten.Add(new TextRelay(te.EntryID % 50, te.Text)); 
            }

            // The rebuilt RelayInfo gives subclasses part-local IDs, as though the part had been
            // sent on its own.
            RelayInfo ri = new RelayInfo(buttonid, (int[])switches.ToArray(typeof(int)), (TextRelay[])txten.ToArray(typeof(TextRelay)));

            //gibt die Infos weiter an den aufrufenden Part
            OnPartResponse(sender, ri, partidx);
        }

        public virtual void OnPartResponse(NetState sender, RelayInfo info, int partidx) { }
        public virtual void OnClosed(NetState sender) { }
    }
}
