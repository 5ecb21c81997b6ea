/*
 * A mutable, serializable pair of tag and value strings, set through the constructor or the
 * properties; neither is checked for null.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	[Serializable]
	public class TagValue
	{
		private string tag;
		private string value;
		public TagValue()
		{
		}

		public TagValue(string tag, string value)
		{
			this.tag= tag;
			this.value= value;
		}

		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		public string Value
		{
			get { return this.value; }
			set { this.value= value ; }
		}
	}
}
