/*
 * These tests cover History, a list of visited pages: only its last five items can be seen, it
 * cuts back when a page is visited again, and it starts over once all fifty slots are used. They
 * also cover ObjectSerializer's XML, XmlElement and Base64 output. Item is marked Serializable so
 * that BinaryFormatter can read the Base64 form back.
 */
using System;
using System.Xml;

using Xunit;

using cz.belletix.isor.Utils;

namespace Utils.Tests
{
	[Serializable]
	public class Item
	{
		public string Name;
		public int Count;
	}

	public class HistoryTests
	{
		[Fact]
		public void HistoryShowsTheLastFiveAndCutsBackOnRevisit()
		{
			History history = new History();
			for( int i = 0; i < 12; i++ )
				history.InsertHItem( "p" + i, "" );
			// After twelve inserts only p7 to p11 are visible, and index 5 is null.
			Assert.Equal( "p7", history.GetHItem( 0 ).pageId );
			Assert.Equal( "p11", history.GetHItem( 4 ).pageId );
			Assert.Null( history.GetHItem( 5 ) );

			history.InsertParamHItem( "p8", "a=1" );
			history.InsertParamHItem( "p8", "a=2" );
			// After both calls, item 1 is p8 carrying the first parameter, a=1.
			Assert.Equal( "a=1", history.GetHItem( 1 ).pageParam );

			// p3 is no longer visible but is still stored, so inserting it again cuts back to it:
			// it takes the new parameter x and nothing follows it.
			history.InsertHItem( "p3", "x" );
			Assert.Equal( "p3", history.GetHItem( 3 ).pageId );
			Assert.Equal( "x", history.GetHItem( 3 ).pageParam );
			Assert.Null( history.GetHItem( 4 ) );

			// Removing at p2 drops p2 and everything after it, leaving p0 and p1.
			history.RemoveHItemsAt( "p2" );
			Assert.Equal( "p1", history.GetHItem( 1 ).pageId );
			Assert.Null( history.GetHItem( 2 ) );

			history.RemoveAllHItems();
			Assert.Null( history.GetHItem( 0 ) );
		}

		[Fact]
		public void HistoryStartsAgainWhenAllFiftySlotsAreUsed()
		{
			History history = new History();
			for( int i = 0; i < 51; i++ )
				history.InsertHItem( "p" + i, "" );
			// The fifty-first insert finds all slots used, so the history restarts holding only
			// p50.
			Assert.Equal( "p50", history.GetHItem( 0 ).pageId );
			Assert.Null( history.GetHItem( 1 ) );
		}

		[Fact]
		public void ObjectsSerializeToXmlAndBase64()
		{
			Item item = new Item { Name = "a<b", Count = 3 };
			string xml = ObjectSerializer.SerializeToXml( item );
			Assert.StartsWith( "<?xml", xml );
			Assert.EndsWith( "</Item>", xml );
			Assert.Contains( "<Name>a&lt;b</Name><Count>3</Count>", xml );

			XmlElement element = ObjectSerializer.SerializeToXmlElement( item );
			Assert.Equal( "Item", element.Name );
			Assert.Equal( "3", element[ "Count" ].InnerText );

			element = ObjectSerializer.SerializeToXmlElement( item, "t", "urn:test" );
			Assert.Equal( "urn:test", element.GetAttribute( "xmlns:t" ) );
			Assert.False( element.HasAttribute( "xmlns:xsi" ) );

			byte[] data = Convert.FromBase64String( ObjectSerializer.SerializeToBase64Text( item ) );
			// BinaryFormatter reads the decoded bytes back, so the Base64 text is a binary
			// serialization of the item.
			Item back = (Item)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize( new System.IO.MemoryStream( data ) );
			Assert.Equal( "a<b", back.Name );
		}
	}
}
