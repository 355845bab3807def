using System;

namespace cz.belletix.isor.Utils
{
	/// <summary>
	/// Fixed history of MXI (50) slots. Used slots always form a prefix, and an empty pageId marks
	/// a free slot; everything from the first free slot onward is free.
	/// </summary>
	public class History
	{
		const int MXI = 50;	// max. pocet polozek ve fifu (zasobniku)
		const int COFH = 5;	// kolik odzadu od posledni je historie zobrazne

		public static String KEY_HISTORY = "FieldOfHistory_keyDeclarator";
		public static String KEY_PAGENAME = "HistoryPageName_keyDeclarator";
		public static String KEY_PAGEID = "HistoryPageId_keyDeclarator";
		public static String KEY_FULLURL = "HistoryPageFullUrl_keyDeclarator";

		private H_Item[] pole;

		public History()
		{
			pole = new H_Item[MXI];
			for( int i = 0; i < MXI; i++ )
			{
				pole[i] = new H_Item();
				pole[i].pageId = "";
			}
		}

		/// <summary>
		/// If pageId is already present, that entry and every entry after it are cleared, and the
		/// page is then stored in the first free slot. Revisiting a page therefore cuts the history
		/// back to it. When all 50 slots are used, the whole history is cleared and the page goes
		/// to slot 0.
		/// </summary>
		public void InsertHItem(String pageId, String pageParam )
		{
			int first = MXI;
			//vymaz vsechny prvky za danym prvkem
			for( int i = 0; i < MXI; i++ )
			{
				if(pole[i].pageId == pageId)
				{
					//smaz vse za danym prvkem
					for(int j = i; j < MXI; j++)
					{
						pole[j].pageId = "";
						pole[j].pageParam = "";
					}
				}
				// This runs after the clearing above, so a slot just emptied is counted as free.
				if(pole[i].pageId == "") // najdu prvni volny
				{
					if(i < first)
						first = i;
				}
			}


			//vem prvni volny, pripadne kdyz nema bude to na prvni pripad
			if (first == MXI)
			{
				//pokud v poli pageId neexistuje, vycisti hi pole, vloz novy
				for( int i = 0; i < MXI; i++ )
				{
					pole[i].pageId = "";
					pole[i].pageParam = "";
				}
				first = 0;
			}

			pole[first].pageId = pageId;
			pole[first].pageParam = pageParam;
		}

		public H_Item GetHItem( int indexCOFH )
		{
			int first = MXI;
			for( int i = 0; i < MXI; i++ )
			{
				if(pole[i].pageId == "") // najdu prvni volny
				{
					if(i < first)
						first = i;
				}
			}

			// Shows a window of the last COFH entries. With 12 used slots the window starts at 7,
			// so indexCOFH 0..4 reads slots 7..11. With 3 used slots it starts at 0. An empty slot
			// returns null.
			int nextHIndex = first - COFH;
			if(nextHIndex < 0)
				nextHIndex = 0;

			nextHIndex += indexCOFH;
			if((nextHIndex >= 0) && (nextHIndex < MXI))
				if(pole[nextHIndex].pageId != "")
					return pole[nextHIndex];
			return null;
		}

		/// <summary>
		/// Only fills a parameter that is still empty. An existing value is never overwritten.
		/// </summary>
		public void InsertParamHItem(String pageId, String pageParam )
		{
			for( int i = 0; i < MXI; i++ )
			{
				if(pole[i].pageId == pageId)
					if(pole[i].pageParam == "")
						pole[i].pageParam = pageParam;
			}
		}

		public void RemoveAllHItems()
		{
			for( int i = 0; i < MXI; i++ )
			{
				pole[i].pageId = "";
				pole[i].pageParam = "";
			}
		}

		public void RemoveHItemsAt(String pageId)
		{
			for( int i = 0; i < MXI; i++ )
			{
				if(pole[i].pageId == pageId)
				{
					//smaz vse od nej
					for(int j = i; j < MXI; j++)
					{
						pole[j].pageId = "";
						pole[j].pageParam = "";
					}
				}
			}
		}
	}
}
