/*
 * Holds one draw call's index, call text and parameters, plus a sorted map of hash names to values
 * read from a hash XML element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Client
{
	[Serializable]
	public class DrawCallInfo
	{
		public DrawCallInfo()
		{
			Hashes = new SortedList<String, String>();
		}

		public uint Index
		{
			get;
			set;
		}

		public string Call
		{
			get;
			set;
		}

		public string Parameters
		{
			get;
			set;
		}

		public SortedList<String, String> Hashes
		{
			get;
			private set;
		}

		public bool ExtractHashes( XmlNode hashNode )
		{
			if ( hashNode.Name.ToLower() != "hash" )
			{
				return false;
			}

			foreach ( XmlNode n in hashNode.ChildNodes )
			{
				String key = n.Name;
				String value = n.InnerXml;

				// Only children with content are kept, and a repeated name makes SortedList.Add
				// throw.
				if ( n.FirstChild != null )
				{
					Hashes.Add( key, value );
				}

			}

			return true;
		}

		public bool ParseHashes( string hashString )
		{
			XmlDocument xdoc = new XmlDocument();
			xdoc.XmlResolver = null;
			xdoc.LoadXml( hashString );

			// The XPath match is case-sensitive and needs exactly one hash element anywhere in the
			// document.
			XmlNodeList hashList = xdoc.SelectNodes( "//hash" );
			if ( hashList.Count != 1 )
			{
				return false;
			}


			return ExtractHashes( hashList[0] );
		}

		public string GetHashValue( string key )
		{
			if ( Hashes.ContainsKey( key ) )
			{
				return Hashes[key];
			}

			return String.Empty;
		}
	}
}
