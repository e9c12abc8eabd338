/*
 * Describes who ordered a dispatching record: the user, the department and the post, each as an ID
 * paired with a display name. Unlike the other entities, it does not derive from NSEntityBase and
 * uses no namespaces, so it carries only these seven properties.
 */
namespace ServiceLib.Entity
{
    public class DispatchingDetail
    {
        private long _DispatchingID;
        public long DispatchingID
        {
          get { return _DispatchingID; }
          set { _DispatchingID = value; }
        }

        private long _OrderUserID;
        public long OrderUserID
        {
            get { return _OrderUserID; }
            set { _OrderUserID = value; }
        }

        private string _OrderUserName;
        public string OrderUserName
        {
            get { return _OrderUserName; }
            set { _OrderUserName = value; }
        }

        /// <summary>
        /// The department and post IDs are strings here, while DispatchingID and OrderUserID are
        /// long. OrderEntity keeps its department and post IDs as long, so values moved between the
        /// two types need conversion.
        /// </summary>
        private string _OrderDepartmentID;
        public string OrderDepartmentID
        {
            get { return _OrderDepartmentID; }
            set { _OrderDepartmentID = value; }
        }

        private string _OrderDepartment;
        public string OrderDepartment
        {
            get { return _OrderDepartment; }
            set { _OrderDepartment = value; }
        }

        private string _OrderPostID;
        public string OrderPostID
        {
            get { return _OrderPostID; }
            set { _OrderPostID = value; }
        }

        private string _OrderPostName;
        public string OrderPostName
        {
            get { return _OrderPostName; }
            set { _OrderPostName = value; }
        }
    }
}
