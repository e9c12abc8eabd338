/*
 * Holds one published resource row of the WEB_Resource table; the Grove.ORM attributes map each
 * property to a column, with ID as the key field. ResourceUtil reads these objects through its
 * EntityFactory. It lists only rows whose State is '2' or '3', matches KindId against
 * EWebResourceKind.KindId and looks up single rows by ResourceId. For news it keeps rows whose
 * current database time falls between StartDate and StartDate plus LimitDay. The constructor fills
 * every string with an empty string and most dates with the current time, so a new object has no
 * null text fields.
 */
using System;
using BelleRia;
using Grove.ORM;

namespace BelleRia.Entities
{
	[DataTable("WEB_Resource")]
	public class EWebResource
	{ 
		private long _ID;
		/// <summary>
		/// ResourceId is separate from the key ID. ResourceUtil.getResource finds a row by it, and
		/// getMaxResourceId returns the largest one as text.
		/// </summary>
		private long _ResourceId;
		private short _TypeId;
		private long _FileId;
		/// <summary>
		/// Stored as a string and compared with EWebResourceKind.KindId; getResources filters on it
		/// with an IN list.
		/// </summary>
		private string _KindId;
		private string _Keywords;
		private string _Title;
		private string _LinkURL;
		private string _Summary;
		private string _Content;
		private string _CreateBy;
		private string _TasterBy;
		private DateTime _CreateDate;
		private DateTime _PublicDate;
		private DateTime _TasterDate;
		/// <summary>
		/// Together with LimitDay this sets the news window: getNews returns a row only while the
		/// database time is from StartDate up to StartDate plus LimitDay days. LimitDay 0 gives a
		/// window that ends at StartDate itself.
		/// </summary>
		private DateTime _StartDate;
		private int _LimitDay;
		/// <summary>
		/// ResourceUtil's list queries return only rows whose State is '2' or '3'; any other value
		/// hides the row from them.
		/// </summary>
		private short _State;
		private string _FromBy;
		private int _DepartmentID;
		private int _Hits;
		private int _ViewState;
		private DateTime _CourseStartDate;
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
		[DataField("ResourceId")]
		public long ResourceId
		{
			get 
			{
				return _ResourceId;
			}
			set
			{
				_ResourceId = value; 
			}
		}
		[DataField("TypeId")]
		public short TypeId
		{
			get 
			{
				return _TypeId;
			}
			set
			{
				_TypeId = value; 
			}
		}
		[DataField("FileId")]
		public long FileId
		{
			get 
			{
				return _FileId;
			}
			set
			{
				_FileId = value; 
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
		[DataField("Keywords")]
		public string Keywords
		{
			get 
			{
				return _Keywords;
			}
			set
			{
				_Keywords = value; 
			}
		}
		[DataField("Title")]
		public string Title
		{
			get 
			{
				return _Title;
			}
			set
			{
				_Title = value; 
			}
		}
		[DataField("LinkURL")]
		public string LinkURL
		{
			get 
			{
				return _LinkURL;
			}
			set
			{
				_LinkURL = value; 
			}
		}
		[DataField("Summary")]
		public string Summary
		{
			get 
			{
				return _Summary;
			}
			set
			{
				_Summary = value; 
			}
		}
		[DataField("Content")]
		public string Content
		{
			get 
			{
				return _Content;
			}
			set
			{
				_Content = value; 
			}
		}
		[DataField("CreateBy")]
		public string CreateBy
		{
			get 
			{
				return _CreateBy;
			}
			set
			{
				_CreateBy = value; 
			}
		}
		[DataField("TasterBy")]
		public string TasterBy
		{
			get 
			{
				return _TasterBy;
			}
			set
			{
				_TasterBy = value; 
			}
		}
		[DataField("CreateDate")]
		public DateTime CreateDate
		{
			get 
			{
				return _CreateDate;
			}
			set
			{
				try{
					_CreateDate = value; 
				}catch{
					_CreateDate = DateTime.MinValue;
				}
			}
		}
		[DataField("PublicDate")]
		public DateTime PublicDate
		{
			get 
			{
				return _PublicDate;
			}
			set
			{
				try{
					_PublicDate = value; 
				}catch{
					_PublicDate = DateTime.MinValue;
				}
			}
		}
		[DataField("TasterDate")]
		public DateTime TasterDate
		{
			get 
			{
				return _TasterDate;
			}
			set
			{
				try{
					_TasterDate = value; 
				}catch{
					_TasterDate = DateTime.MinValue;
				}
			}
		}
		[DataField("StartDate")]
		public DateTime StartDate
		{
			get 
			{
				return _StartDate;
			}
			set
			{
				try{
					_StartDate = value; 
				}catch{
					_StartDate = DateTime.MinValue;
				}
			}
		}
		[DataField("LimitDay")]
		public int LimitDay
		{
			get 
			{
				return _LimitDay;
			}
			set
			{
				_LimitDay = value; 
			}
		}
		[DataField("State")]
		public short State
		{
			get 
			{
				return _State;
			}
			set
			{
				_State = value; 
			}
		}
		[DataField("FromBy")]
		public string FromBy
		{
			get 
			{
				return _FromBy;
			}
			set
			{
				_FromBy = value; 
			}
		}
		[DataField("DepartmentID")]
		public int DepartmentID
		{
			get 
			{
				return _DepartmentID;
			}
			set
			{
				_DepartmentID = value; 
			}
		}
		[DataField("Hits")]
		public int Hits
		{
			get 
			{
				return _Hits;
			}
			set
			{
				_Hits = value; 
			}
		}
		[DataField("ViewState")]
		public int ViewState
		{
			get 
			{
				return _ViewState;
			}
			set
			{
				_ViewState = value; 
			}
		}
		[DataField("CourseStartDate")]
		public DateTime CourseStartDate
		{
			get 
			{
				return _CourseStartDate;
			}
			set
			{
				try{
					_CourseStartDate = value; 
				}catch{
					_CourseStartDate = DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// ID and ViewState are not set here and keep the default 0 until the ORM or the caller
		/// fills them.
		/// </summary>
		public EWebResource()
		{

			_ResourceId = 0;
			_KindId = "";
			_Keywords = "";
			_Title = "";
			_LinkURL = "";
			_Summary = "";
			_Content = "";
			_CreateBy = "";
			_TasterBy = "";
			_CreateDate = DateTime.Now;
			_PublicDate = DateTime.Now;
			// TasterDate starts from a fixed early date parsed from a literal, rather than from
			// the current time like the other dates.
			_TasterDate = DateTime.Parse("1900-1-1");
			_StartDate = DateTime.Now;
			_LimitDay = 0;
			_State = 0;
			_FromBy = "";
			_Hits = 0;
			_TypeId = 0;
			_FileId = 0;
			_CourseStartDate = DateTime.Now;
			// DepartmentID defaults to 1 and is assigned through its property, which stores the
			// value straight into the field.
			DepartmentID = 1;

		}


	}
}
