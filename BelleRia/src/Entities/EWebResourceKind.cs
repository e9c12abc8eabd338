/*
 * Holds one row of the WEB_ResourceKind table, a category of resources mapped by Grove.ORM with ID
 * as the key. Kinds form a tree: Parent holds the parent's KindId, and ResourceUtil queries that
 * column to find parents, children and siblings.
 */
using BelleRia;
using Grove.ORM;

namespace BelleRia.Entities
{
	[DataTable("WEB_ResourceKind")]
	public class EWebResourceKind
	{ 
		private long _ID;
		private string _KindId;
		private string _KindName;
		/// <summary>
		/// An empty Parent, the constructor default, is what getChildKinds("") and getMenu with an
		/// empty or null parent id match.
		/// </summary>
		private string _Parent;
		private int _Layer;
		private short _Flag;
		private string _PageUrl;
		[KeyField("ID")]
		public long ID
		{
			get 
			{
				return _ID;
			}
			set
			{
				_ID = value; 
			}
		}
		[DataField("KindId")]
		public string KindId
		{
			get 
			{
				return _KindId;
			}
			set
			{
				_KindId = value; 
			}
		}
		[DataField("KindName")]
		public string KindName
		{
			get 
			{
				return _KindName;
			}
			set
			{
				_KindName = value; 
			}
		}
		[DataField("Parent")]
		public string Parent
		{
			get 
			{
				return _Parent;
			}
			set
			{
				_Parent = value; 
			}
		}
		[DataField("Layer")]
		public int Layer
		{
			get 
			{
				return _Layer;
			}
			set
			{
				_Layer = value; 
			}
		}
		[DataField("Flag")]
		public short Flag
		{
			get 
			{
				return _Flag;
			}
			set
			{
				_Flag = value; 
			}
		}
		[DataField("PageUrl")]
		public string PageUrl
		{
			get 
			{
				return _PageUrl;
			}
			set
			{
				_PageUrl = value; 
			}
		}

		public EWebResourceKind()
		{

			_KindId = "";
			_KindName = "";
			_Parent = "";
			_Layer = 0;
			_Flag = 0;
			_PageUrl = "";

		}

	}
}
