/*
 * Pairs two integers, Left and Right, stored as XML attributes. The empty constructor lets
 * XmlSerializer create instances.
 */
using System.Xml.Serialization;

namespace DataInterpolator.Model
{
	[System.Diagnostics.DebuggerDisplay("Left = {Left}, Right = {Right}")]
	public class InterpPair
	{
		#region Fields
		
		[XmlAttribute]
		public int Left;
		[XmlAttribute]
		public int Right;

		#endregion	//  Fields

		#region Constructor

		public InterpPair()
		{
		}
		#endregion	//  Constructor
	}
}
