/*
 * Holds one UnderTake_Problem row as plain get/set properties, filled either field by field, as
 * ConvertEntity does, or all at once through the eight-argument constructor.
 */
using System;
namespace WyglClass.UnderTake
{
	/// <summary>
	/// CreateUserName and UpdateUserName are not written by Insert or Update; they are filled only
	/// from the user names joined in when a row is read.
	/// </summary>
	public class UnderTakeProblemEntity
	{
	    /// <summary>
	    /// Leaves ids at 0, names null and dates at DateTime.MinValue until they are set.
	    /// </summary>
	    public UnderTakeProblemEntity() { }
	    public UnderTakeProblemEntity(long iD,string problemName,
	        long createUserID,string createUserName,
	                DateTime createDate,long updateUserID,string updateUserName,
	                DateTime updateDate)
	    {
	        _ID=iD;
	        _ProblemName=problemName;
	        this._CreateUserID=createUserID;this._CreateUserName=createUserName;
	        this._CreateDate=createDate;
	        this._UpdateUserID=updateUserID;this._UpdateUserName=updateUserName;
	        this._UpdateDate=updateDate;
	    }
	    /// <summary>
	    /// Insert does not read this field and reports the new key through its out parameter
	    /// instead, while Update uses it to pick the row.
	    /// </summary>
	    private long _ID;
	        public long ID
	        {
	            set {  _ID=value;}
	            get {  return _ID;}
	        }
	    private string _ProblemName;
	    /// <summary>
	    /// ProblemName
	    /// </summary>
	    public string ProblemName
	    {
	        set {  _ProblemName=value;}
	        get {  return _ProblemName;}
	    }
	    private long _CreateUserID;
	    /// <summary>
	    /// CreateUserID
	    /// </summary>
	    public long CreateUserID
	    {
	        set {  _CreateUserID=value;}
	        get {  return _CreateUserID;}
	    }
	    private string _CreateUserName;
	    /// <summary>
	    /// CreateUserName
	    /// </summary>
	    public string CreateUserName
	    {
	        set {  _CreateUserName=value;}
	        get {  return _CreateUserName;}
	    }
	    /// <summary>
	    /// This date is sent as a DateTime parameter, so an unset DateTime.MinValue is passed as it
	    /// stands.
	    /// </summary>
	    private DateTime _CreateDate;
	    /// <summary>
	    /// CreateDate
	    /// </summary>
	    public DateTime CreateDate
	    {
	        set {  _CreateDate=value;}
	        get {  return _CreateDate;}
	    }
	    private long _UpdateUserID;
	    /// <summary>
	    /// UpdateUserID
	    /// </summary>
	    public long UpdateUserID
	    {
	        set {  _UpdateUserID=value;}
	        get {  return _UpdateUserID;}
	    }
	    private string _UpdateUserName;
	    /// <summary>
	    /// UpdateUserName
	    /// </summary>
	    public string UpdateUserName
	    {
	        set {  _UpdateUserName=value;}
	        get {  return _UpdateUserName;}
	    }
	    private DateTime _UpdateDate;
	    /// <summary>
	    /// UpdateDate
	    /// </summary>
	    public DateTime UpdateDate
	    {
	        set {  _UpdateDate=value;}
	        get {  return _UpdateDate;}
	    }    
	}
}
