/*
 * Carries the fields of an EAS login exchange as plain get/set properties over private fields:
 * user name, password, slnName and dcName, plus a Sessionid. No property validates or transforms
 * its value, so a new instance holds null in every field until a caller sets it.
 */
namespace WyglClass.Charge
{
    /// <summary>
    /// 登录EAS接口
    /// </summary>
    public class EASLoginResponse
    {

        string usrname;
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName
        {
            get { return usrname; }
            set { usrname = value; }
        }
        string pid;
        /// <summary>
        /// 密码
        /// </summary>
        public string password
        {
            get { return pid; }
            set { pid = value; }
        }
        string solname;
        /// <summary>
        /// 解决方案
        /// </summary>
        public string slnName
        {
            get { return solname; }
            set { solname = value; }
        }
        string dsname;
        public string dcName
        {
            get { return dsname; }
            set { dsname = value; }
        }
        string sessid;
        public string Sessionid
        {
            get { return sessid; }
            set { sessid = value; }
        }
    }
}
