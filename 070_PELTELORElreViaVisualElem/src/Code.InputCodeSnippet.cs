/*
 * Holds one immutable piece of code text with a byte tag and a statement flag, and refuses a null
 * code string while accepting any tag.
 */
using System;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	public class InputCodeSnippet : IInputCodeSnippet
	{
		private string _stCode;
		private byte _btTag;
		private bool _bStatement;
		
		public InputCodeSnippet(string stCode, byte btTag, bool bIsStatement)
		{
			// Only the code is checked, so an empty string is accepted and the tag may be any byte
			// value, including zero.
			if ( stCode == null )
			{
				throw new ArgumentNullException( "stCode" );
			}
			
			this._stCode = stCode;
			this._bStatement = bIsStatement;
			this._btTag = btTag;
		}
		
		public string Code
		{
			get
			{
				return this._stCode;
			}
		}

		public byte Tag
		{
			get
			{
				return this._btTag;
			}
		}

		public bool IsStatement
		{
			get
			{
				return this._bStatement;
			}
		}
	}
}
