/*
 * Parses CSV text into a header list and one dictionary per data row, keyed by column header. The
 * first row is taken as headers and every later row as data. IsReady becomes true only after a
 * parse completes without throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace K
{
	[System.Serializable]
	public class CCsvLoader
	{
		[SerializeField] protected bool _IsReady = false;

		[SerializeField] public Dictionary<string, string>[] _Data;
		[SerializeField] public List<string> _Headers = new List<string>();


		public CCsvLoader()
		{

		}


		public bool IsReady
		{
			get { return _IsReady; }
		}

		public void LoadFromText( string inText )
		{
			ParseCSV( inText );
			_IsReady = true;
		}

		public void LoadFromTextAsset( TextAsset inTextAsset )
		{
			ParseCSV( inTextAsset.text );
			_IsReady = true;
		}

		protected void ParseCSV( string inText )
		{
			string[][] csvGrid = CsvParser2.Parse( inText );

			_Headers.Clear();
			// Row 0 supplies the headers; the data array is one shorter than the grid.
			for( int i = 0; i < csvGrid[0].Length; ++i )
			{
				_Headers.Add( csvGrid[0][i] );
			}

			_Data = new Dictionary<string, string>[csvGrid.Length - 1];
			for( int y = 1; y < csvGrid.Length; ++y )
			{
				Dictionary<string, string> dict = new Dictionary<string, string>();
				for( int x = 0; x < _Headers.Count; ++x )
				{
					// A row with fewer cells than headers throws here, and a repeated header name
					// makes Add throw.
					dict.Add( _Headers[x], csvGrid[y][x] );
				}
				_Data[y - 1] = dict;
			}
		}
	}
}
