/*
 * Holds one inspection plan template as the data class for EquipClassPlan. GetList builds it from
 * query rows through NSList, and Save and Delte write it back. ID 0 marks an entity that Save will
 * insert rather than update. CheckItemIDs is the link between the two directions: Get fills it
 * from the link table, and Add and Update split it back into rows.
 */
using BelleRia.Base;

namespace WyglClass.Equip
{
    public class EquipClassPlanEntity : NSEntityBase
    {
        long mID;
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }
        long mPrecinctID;
        public long PrecinctID
        {
            get { return mPrecinctID; }
            set { mPrecinctID = value; }
        }
        long mEquipClassID;
        public long EquipClassID
        {
            get { return mEquipClassID; }
            set { mEquipClassID = value; }
        }
        string mClassPlanName;
        public string ClassPlanName
        {
            get { return mClassPlanName; }
            set { mClassPlanName = value; }
        }
        int mCycleType;
        public int CycleType
        {
            get { return mCycleType; }
            set { mCycleType = value; }
        }
        int mCycErrSpan;
        public int CycErrSpan
        {
            get { return mCycErrSpan; }
            set { mCycErrSpan = value; }
        }
        int mCycErrDays;
        public int CycErrDays
        {
            get { return mCycErrDays; }
            set { mCycErrDays = value; }
        }
        long mCreateUserID;
        public long CreateUserID
        {
            get { return mCreateUserID; }
            set { mCreateUserID = value; }
        }
        long mCreateDate;
        public long CreateDate
        {
            get { return mCreateDate; }
            set { mCreateDate = value; }
        }
        long mUpdateUserID;
        public long UpdateUserID
        {
            get { return mUpdateUserID; }
            set { mUpdateUserID = value; }
        }
        long mUpdateDate;
        public long UpdateDate
        {
            get { return mUpdateDate; }
            set { mUpdateDate = value; }
        }
        string mPrecinctName;
        public string PrecinctName
        {
            get { return mPrecinctName; }
            set { mPrecinctName = value; }
        }

        string mEquipClassName;

        /// <summary>
        /// Filled from the category's AncestorName rather than its Name.
        /// </summary>
        public string EquipClassName
        {
            get { return mEquipClassName; }
            set { mEquipClassName = value; }
        }

        /// <summary>
        /// Written by Get as IDs joined with commas; Add and Update split it on commas into one
        /// check-item row per ID.
        /// </summary>
        string mCheckItemIDs;  // 以逗号分隔
        public string CheckItemIDs
        {
            get { return mCheckItemIDs; }
            set { mCheckItemIDs = value; }
        }

        /// <summary>
        /// Names in the same order as the IDs in CheckItemIDs, filled only by Get.
        /// </summary>
        string mCheckItemNames; // 以逗号分隔
        public string CheckItemNames
        {
            get { return mCheckItemNames; }
            set { mCheckItemNames = value; }
        }
    }
}
