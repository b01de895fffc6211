/*
 * Runs one player's manufacturing session from choosing a container to the timed result, holding
 * all of its state in one handler per player. Choosing a container opens it and shows a
 * categorized item list; picking an entry switches to an info gump; StartManufacture checks
 * distance, moves resources, builds the items and rolls success. It then hands off to an
 * ItemDropTimer whose callbacks end in Reset. State moves through None, BuildingItemList,
 * ItemList, OOCInfoGump, Prepare and Working. Every ending path (interruption, stop, success or
 * failure callback) calls Reset, which dissolves the container and returns each field to its
 * constructor default.
 */
using System;
using System.Collections;
using Server.ME.Database;
using Server.ME.Logging;
using Server.ME.Items.Manufacture;
using Server.ME.Gumps;
using Server.ME.Gumps.CategorizedItemGump;
using Server.ME.Engines.XP;
using Server.ME.Commands;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Engines.Manufacture
{
	public class ManufactureHandler
	{
		#region Fields

		private PlayerMobile m_Owner;
		/// <summary>
		/// The container in use; while set it is marked InUse and points back to this handler.
		/// </summary>
		private BaseManufactureContainer m_Container;
		private ItemDropTimer m_Timer;
		private Item m_Tool;
		/// <summary>
		/// Multiplier applied to the recipe's output when manufacture starts; the setter and Reset
		/// keep it at least 1.
		/// </summary>
		private int m_CreatedAmount;
		/// <summary>
		/// Items produced by the run, built in StartManufacture and handed to the success timer.
		/// </summary>
		private Item[] m_CreatedItems;
		private ManufactureState m_State;
		private CategorizedManufactureGump m_ManufactureGump;
		private ManufactureOOCInfoGump m_OOCInfoGump;
		/// <summary>
		/// ushort.MaxValue means no category is selected and the list is not filtered by category.
		/// </summary>
		private ushort m_CategorizedGumpCurrentCategory;
		private string m_SearchString;
		/// <summary>
		/// ushort.MaxValue means no recipe has been chosen yet.
		/// </summary>
		private ushort m_ChosenManufactureID;
		/// <summary>
		/// Created once in the constructor and passed to every ItemDropTimer this handler starts.
		/// </summary>
		private AsyncCallback m_ManufactureSuccessfulCallback;
		private AsyncCallback m_ManufactureFailedCallback;
		#endregion Fields

		#region Properties
		public ManufactureState State
		{
			get { return m_State; }
		}
		public PlayerMobile Owner
		{
			get { return m_Owner; }
		}
		public BaseManufactureContainer Container
		{
			get { return m_Container; }
		}
		public ItemDropTimer Timer
		{
			get { return m_Timer; }
		}
		public Item Tool
		{
			get { return m_Tool; }
			// A non-tool is rejected with a message and the gump is refreshed, leaving the old
			// tool. An item with a real layer is equipped, and whatever occupied that layer is
			// first moved to the backpack.
			set 
			{
				if (m_Tool != value)
				{
					if (value.IsTool == false)
					{
						m_Owner.SendMessage("Das ist kein Werkzeug");
						UpdateGump();
						return;
					}
					if (value.Layer != Layer.Invalid)
					{
						if (m_Owner.FindItemOnLayer(value.Layer) != null) m_Owner.AddToBackpack(m_Owner.FindItemOnLayer(value.Layer));
						m_Owner.EquipItem(value);
					}
					m_Tool = value;
					UpdateGump();
				}
			}
		}
		/// <summary>
		/// Does the same as the Tool setter but never calls UpdateGump, so callers can change the
		/// tool without rebuilding the gump.
		/// </summary>
		public void SetToolNoGumpUpdate(Item value)
		{
			if (m_Tool != value)
			{
				if (value.IsTool == false)
				{
					m_Owner.SendMessage("Das ist kein Werkzeug");
					return;
				}
				if (value.Layer != Layer.Invalid)
				{
					if (m_Owner.FindItemOnLayer(value.Layer) != null) m_Owner.AddToBackpack(m_Owner.FindItemOnLayer(value.Layer));
					m_Owner.EquipItem(value);
				}
				m_Tool = value;
			}
		}
		public int CreatedAmount
		{
			get { return m_CreatedAmount; }
			// Zero or negative input is stored as 1, e.g. setting -3 gives 1.
			set { if (value > 0) { m_CreatedAmount = value; } else m_CreatedAmount = 1; }
		}
		public Item[] CreatedItems
		{
			get { return m_CreatedItems; }
		}
		public CategorizedManufactureGump ManufactureGump
		{
			get { return m_ManufactureGump; }
		}
		public ManufactureOOCInfoGump OOCInfoGump
		{
			get { return m_OOCInfoGump; }
		}
		public ushort CategorizedGumpCurrentCategory
		{
			get { return m_CategorizedGumpCurrentCategory; }
		}
		public string SearchString
		{
			get { return m_SearchString; }
		}
		/// <summary>
		/// Turns the search text into a LIKE-style pattern: trimmed, with each space made a
		/// wildcard and wildcards added at both ends. For example " iron sword " becomes
		/// "%iron%sword%".
		/// </summary>
		public string CompiledSearchString
		{
			get 
			{ 
				if (m_SearchString == null) return null;
				return String.Format("%{0}%", m_SearchString.Trim().Replace(' ', '%'));
			}
		}
		public ushort ChosenManufactureID
		{
			get { return m_ChosenManufactureID; }
		}
		#endregion Properties

		#region Constructors
		public ManufactureHandler(PlayerMobile _worker)
		{
			m_Owner = _worker;
			m_Container = null;
			m_Timer = null;
			m_Tool = null;
			m_OOCInfoGump = null;
			m_ManufactureGump = null;
			m_CreatedItems = null;
			m_State = ManufactureState.None;
			// Starts with no category selected, the same sentinel Reset restores.
			m_CategorizedGumpCurrentCategory = ushort.MaxValue;
			m_ManufactureSuccessfulCallback = new AsyncCallback(ManufactureSuccessful_CB);
			m_ManufactureFailedCallback = new AsyncCallback(ManufactureFailed_CB);
			m_ChosenManufactureID = ushort.MaxValue;
			m_CreatedAmount = 1;
		}
		#endregion Constructors
		/// <summary>
		/// If no tool is set, this first adopts a tool found on the FirstValid layer, then on
		/// TwoHanded. It rebuilds the item list when that list is open or no session is active;
		/// otherwise it resends the info gump if one is open.
		/// </summary>
		public void UpdateGump()
		{
			if (m_Tool == null)
			{
				Item firstvalid = m_Owner.FindItemOnLayer(Layer.FirstValid);
				if (firstvalid == null || firstvalid.IsTool == false) firstvalid = m_Owner.FindItemOnLayer(Layer.TwoHanded);
				if (firstvalid != null && firstvalid.IsTool == true) m_Tool = firstvalid;
			}
			if (m_ManufactureGump != null || m_State == ManufactureState.None)
				UpdateManufactureGump();
			else if (m_OOCInfoGump != null)
				UpdateOOCInfoGump();
		}
		public void UpdateManufactureGump()
		{
            // The state stays BuildingItemList until OnItemListGumpSent moves it to ItemList.
            m_State = ManufactureState.BuildingItemList;
            m_Owner.CloseGump(typeof(CategorizedManufactureGump));
			int categorydepth = 0;
			// Category depth is only looked up for a real category; the no-category sentinel uses
			// depth 0.
			if (m_CategorizedGumpCurrentCategory != ushort.MaxValue)
                categorydepth = CategoryDataCache.GetCategoryDepth(m_CategorizedGumpCurrentCategory);
            m_ManufactureGump = new CategorizedManufactureGump(100, 50, m_Owner);
            // The gump is passed to ListBuilder to be filled; this method itself never sends it.
            ListBuilder.GetList(m_Owner, m_CategorizedGumpCurrentCategory, categorydepth, CompiledSearchString, true, m_ManufactureGump);
		}
		public void UpdateOOCInfoGump()
		{
			m_State = ManufactureState.OOCInfoGump;
			m_Owner.CloseGump(typeof(ManufactureOOCInfoGump));
			m_OOCInfoGump = new ManufactureOOCInfoGump(this);
			m_Owner.SendGump(m_OOCInfoGump);
		}
        public void ManufactureContainerChosen(BaseManufactureContainer _container)
        {
            ManufactureContainerChosen(_container, true);
        }
		/// <summary>
		/// Marks the container as in use and links it to this handler, gives it a fresh resource
		/// list, opens it for the owner and resets the amount to 1. The choice is logged with the
		/// container's manufacture ID and serial.
		/// </summary>
		public void ManufactureContainerChosen(BaseManufactureContainer _container, bool updategump)
		{
			m_Container = _container;
			m_Container.InUse = true;
			m_Container.ManufactureHandler = this;
			m_Container.Resources = new ArrayList();
			m_Container.Open(m_Owner);
			m_CreatedAmount = 1;
            if (updategump)
                UpdateGump();
            CharLog.Log(LoggingService.server, CharLogType.HerstellungContainerGewaehlt, m_Owner, m_Container.ManufactureID.ToString(), m_Container.Serial.ToString());
		}
		public void OnItemListGumpSent()
		{
			m_State = ManufactureState.ItemList;
		}
		public void OnSearchStringChanged(string value)
		{
			// Empty or null input clears the filter to null, so CompiledSearchString also returns
			// null.
			if (value != null && value.Length > 0)
				m_SearchString = value;
			else
				m_SearchString = null;
			UpdateManufactureGump();
		}
		public void CategorizedGumpCategorySelected(ushort category)
		{
			// A category of 9999 is treated the same as the no-category sentinel.
			if (category == 9999) category = ushort.MaxValue;
			m_CategorizedGumpCurrentCategory = category;
			UpdateManufactureGump();
		}
		public void CategorizedGumpItemSelected(ushort itemid)
		{
			// The sentinel ushort.MaxValue means nothing was chosen, and it ends the session
			// instead.
			if (itemid != ushort.MaxValue)
			{
				m_State = ManufactureState.OOCInfoGump;
				m_ChosenManufactureID = itemid;
				// The list gump reference is cleared so UpdateGump will resend the info gump
				// rather than rebuild the list.
				m_ManufactureGump = null;
				m_OOCInfoGump = new ManufactureOOCInfoGump(this);
				m_Owner.SendGump(m_OOCInfoGump);
			}
			else
				ManufactureInterrupted();
		}
		public void CategorizedItemGumpClosed()
		{
			ManufactureInterrupted();
		}
		public void OOCGumpClosed()
		{
			ManufactureInterrupted();
		}
		public void StartManufacture(ushort[] resourceIDs, int[] resourceAmounts)
		{
			// The owner must be within 1 tile of the container; otherwise nothing is consumed and
			// the gump is refreshed.
			if (m_Owner.GetDistanceToSqrt(m_Container.Location) > 1)
			{
				m_Owner.SendMessage("Ihr seid zu weit entfernt");
				UpdateGump();
				return;
			}
			m_State = ManufactureState.Prepare;
            m_Owner.Send(new CloseContainerPacket(m_Container));
			// Resources are moved into the container's Resources list before any data is checked,
			// so both error paths below use ManufactureInterrupted to return them to the backpack.
			m_Container.MoveItemsToResources(resourceIDs, resourceAmounts);
            object[][] data = ManufactureUtility.GetManufactureDataFor(m_ChosenManufactureID);
            if (Database.Database.IsEmptyResult(data))
            {
                m_Owner.SendMessage("Technischer Fehler bei der Herstellung. Bitte den Bug einem Staffler melden");
                m_Owner.SendMessage("Resourcen werden in Backpack gelegt");
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, String.Format("Keine Herstellungs-Daten aus DB für hID {0}", m_ChosenManufactureID));
                ManufactureInterrupted();
                return;
            }
            object[] manufactureData = data[0];
            m_CreatedItems = ManufactureUtility.CreateManufactureItems(manufactureData);
            if (m_CreatedItems == null)
            {
                ErrorLog.Log(LoggingService.server, ErrorLogType.Error, "CreatedItem == null bei ManufactureHandler.StartManufacture für HerstellungsID " + m_ChosenManufactureID);
                CharLog.Log(LoggingService.server, CharLogType.HerstellungAbbruch, m_Owner, "Technischer Fehler => ErrorLog");
                Owner.SendMessage("Technischer Fehler bei der Herstellung. Bitte den Bug einem Staffler melden.");
                m_Owner.SendMessage("Resourcen werden in Backpack gelegt");
                ManufactureInterrupted();
                return;
            }
            CharLog.Log(LoggingService.server, CharLogType.HerstellungStart, m_Owner, m_CreatedItems[0].ManufactureID.ToString());
            // The created items later take the highest MEFlags value found among the resources
            // used; with no resources it stays 0.
            int highestResource = 0;
            if (m_Container.Resources != null)
            {
                int highest;
                for (int i = 0; i < m_Container.Resources.Count; i++)
                {
                    highest = ((Item)(m_Container.Resources[i])).MEFlags;
                    highestResource = Math.Max(highestResource, highest);
                }
            }
            // Stackable output is scaled by raising Amount; for non-stackable output the set is
            // copied. With 2 items and CreatedAmount 3 the list grows to 6, and indices 2 to 5
            // duplicate items 0, 1, 0, 1.
            if (m_CreatedItems[0].Stackable == true)
            {
                for (int i = 0; i < m_CreatedItems.Length; i++)
                {
                    m_CreatedItems[i].Amount *= m_CreatedAmount;
                }
            }
            else
            {
                ArrayList resultlist = new ArrayList(m_CreatedItems.Length * m_CreatedAmount);
                resultlist.AddRange(m_CreatedItems);
                for (int i = m_CreatedItems.Length; i < m_CreatedItems.Length * m_CreatedAmount; i++)
                {
                    resultlist.Add(m_CreatedItems[i % m_CreatedItems.Length].Dupe(1));
                }
                m_CreatedItems = (Item[])resultlist.ToArray(typeof(Item));
            }
            double quality = 0.0;
            bool success = false;
            // CheckSuccess decides the outcome and writes the quality through the ref parameter;
            // every created item then receives that quality.
            success = RequirementChecks.CheckSuccess(m_Owner,
                ManufactureUtility.GetSkillCheckInfoFromManufactureData(manufactureData),
                ManufactureUtility.GetStatCheckInfoFromManufactureData(manufactureData),
                (Item[])m_Container.Resources.ToArray(typeof(Item)),
                ref quality,
                m_Tool);
            for (int i = 0; i < m_CreatedItems.Length; i++)
            {
                m_CreatedItems[i].Quality = quality;
                m_CreatedItems[i].MEFlags = highestResource;
            }
            m_Owner.SendMessage("Ihr beginnt mit der Herstellung.");
            // On failure the timer carries no items and calls back ManufactureFailed_CB; the
            // session stays in Working until then.
            if (!success)
            {
                m_Timer = new ItemDropTimer(
                    m_Owner, m_Container.Location, 1,
                    ManufactureUtility.GetDurationFrom(manufactureData),
                    "Ihr habt es leider nicht geschafft, den Gegenstand herzustellen",
                    ManufactureUtility.GetSoundIDSuccess(manufactureData),
                    ManufactureUtility.GetSoundIDFailure(manufactureData),
                    ManufactureUtility.GetSoundIDBetween(manufactureData),
                    ManufactureUtility.GetAnimationFor(m_Tool.ManufactureID),
                    m_ManufactureFailedCallback
                    );
                m_State = ManufactureState.Working;
                return;
            }

            // On success the timer carries the items, the XP amounts and the sounds, and
            // ManufactureSuccessful_CB ends the session.
            m_Timer = new ItemDropTimer(
                m_CreatedItems, m_Owner, m_Container.Location, 1,
                ManufactureUtility.GetDurationFrom(manufactureData),
                false,
                "Die Herstellung verlief erfolgreich",
                "Ihr habt es leider nicht geschafft, den Gegenstand herzustellen",
                "Ihr habt euch zu weit entfernt, die Herstellung schlug leider fehl",
                ManufactureUtility.GetNormalXPFor(manufactureData),
                ManufactureUtility.GetSpecialXPFor(manufactureData),
                ManufactureUtility.GetSoundIDSuccess(manufactureData),
                ManufactureUtility.GetSoundIDFailure(manufactureData),
                ManufactureUtility.GetSoundIDBetween(manufactureData),
                ManufactureUtility.GetAnimationFor(m_Tool.ManufactureID),
                m_ManufactureSuccessfulCallback,
                true
                );
            m_State = ManufactureState.Working;
		}
		/// <summary>
		/// Returns whatever the container holds to the owner's backpack before resetting, so
		/// resources are not lost when a run is cancelled.
		/// </summary>
		public void ManufactureInterrupted()
		{
			if (m_Container != null && m_Owner != null)
                m_Container.MoveItemsToBackpack(m_Owner);
			Reset();
		}
		/// <summary>
		/// Resets without moving container contents to the backpack.
		/// </summary>
		public void ManufactureStopped()
		{
			Reset();
		}
		/// <summary>
		/// Closes and dissolves the container and closes both gumps. It stops any running timer and
		/// returns every field to its constructor default, state None included.
		/// </summary>
		public void Reset()
		{
			if (m_Container != null)
			{
                m_Owner.Send(new CloseContainerPacket(m_Container));
                m_Container.Dissolve();
			}
			m_Owner.CloseGump(typeof(CategorizedManufactureGump));
			m_Owner.CloseGump(typeof(ManufactureOOCInfoGump));
			m_Container = null;
			m_Tool = null;
			m_CreatedAmount = 1;
			if (m_Timer != null) m_Timer.Stop();
			m_Timer = null;
			m_CreatedItems = null;
			m_State = ManufactureState.None;
			m_CategorizedGumpCurrentCategory = ushort.MaxValue;
			m_OOCInfoGump = null;
			m_ManufactureGump = null;
			m_SearchString = null;
			m_ChosenManufactureID = ushort.MaxValue;
		}
		public void ManufactureSuccessful_CB(IAsyncResult ares)
		{
			Reset();
		}
		/// <summary>
		/// The container is notified while m_Container is still set; calling Reset first would
		/// leave it null.
		/// </summary>
		public void ManufactureFailed_CB(IAsyncResult ares)
		{
			m_Container.ManufactureFailed(m_Owner);
			Reset();
		}
		/// <summary>
		/// On world load, every player whose handler is not in None is interrupted and logged, so
		/// their resources go back to the backpack. This includes handlers that Deserialize
		/// restored in Prepare.
		/// </summary>
		public static void Initialize()
		{
			foreach (Mobile m in World.Mobiles.Values)
			{
				if (m is PlayerMobile)
				{
					PlayerMobile p = m as PlayerMobile;
					if (p.ManufactureHandler != null && p.ManufactureHandler.State != ManufactureState.None)
					{
                        CharLog.Log(LoggingService.server, CharLogType.HerstellungAbbruch, p, "WorldLoad");
						p.ManufactureHandler.ManufactureInterrupted();
					}
				}
			}
		}
		#region Serialize/Deserialize
		/// <summary>
		/// Only the owner and container are written. Deserialize restores these, a container as a
		/// run in Prepare that Initialize ends, and leaves all other state at its constructor defaults.
		/// </summary>
		public void Serialize(GenericWriter writer)
		{
			// Version 1 format: the owner, a flag saying whether a container follows, then the
			// container.
			writer.Write(1); // Version
			writer.Write((Mobile)m_Owner);
			writer.Write(m_Container != null);
			if (m_Container != null)
				writer.Write((Item)m_Container);
		}
		public static ManufactureHandler Deserialize(GenericReader reader)
		{
			// The version is read to keep the stream aligned; the format is the same either way.
			int version = reader.ReadInt();
			ManufactureHandler res = new ManufactureHandler(reader.ReadMobile() as PlayerMobile);
			if (reader.ReadBool())
			{
				res.m_Container = reader.ReadItem() as BaseManufactureContainer;
				res.m_State = ManufactureState.Prepare;
			}
			return res;
		}
		#endregion Serialize/Deserialize
	}
}
