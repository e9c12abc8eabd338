/*
 * Decides whether the current call should read from the replica database instead of the primary.
 * The singleton combines a database parameter with a config flag once, when it is first created.
 * MethodIsRead then walks the call stack, looking for a method that is marked with ReadAttribute
 * on a ReadServiceInterface type. Unless both switches are on, every call goes to the primary.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Data;

namespace BelleRia.Base
{
    public class ReadRule
    {
        private static ReadRule _instance;

        /// <summary>
        /// 获取读取逻辑的实例
        /// </summary>
        public static ReadRule Instance
        {
            get
            {
                // Both settings are read only when the instance is first created. Later changes to
                // the parameter row or to WebUsingReadDB never reach _isUsingReadDB.
                if (_instance == null)
                {
                    _instance = new ReadRule();
                    bool b = _instance.IsUsingReadDB();
                    // Both must be true. For example, if the parameter row says "1" but
                    // UsingReadDB is 0 in appSettings, the replica stays off.
                    _instance._isUsingReadDB = b && WebUsingReadDB;
                }
                return _instance;
            }
        }

        /// <summary>
        /// 是否使用读库 系统使用的参数设置
        /// </summary>
        private bool _isUsingReadDB = false;

        /// <summary>
        /// 是否使用读库 系统使用的参数设置
        /// </summary>
        /// <returns></returns>
        public bool isUsingReadDB()
        {
            return _isUsingReadDB;
        }

        /// <summary>
        /// 判断当前方法是否需要读从库 false:不读从库(写主库)，true :读从库 
        /// </summary>
        /// <returns></returns>
        public bool MethodIsRead()
        {
            bool isRead = false;
            //系统参数 使用从库后 读取数据
            if (_isUsingReadDB)
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(false);
                string methodName = string.Empty;
                Type type = null;
                int currFrameCount = 0; //当前堆栈坐标
                int readDBCheckCount = 0; //读数据库检查次数
                System.Diagnostics.StackFrame[] frames = st.GetFrames();

                // Frame 0 is MethodIsRead itself, so the scan starts at its caller and moves
                // outward.
                for (int i = 1, len = frames.Count(); i < len; i++)//i从1开始，i=0时，为当前方法
                {
                    currFrameCount++;
                    methodName = frames[i].GetMethod().Name;
                    type = frames[i].GetMethod().ReflectedType;
                    // Only frames whose reflected type is ReadServiceInterface or assignable to it
                    // are checked. The method is looked up again by name with GetMethod, which
                    // finds public methods only, so the attribute is read from that public method.
                    if (typeof(ReadServiceInterface).IsAssignableFrom(type))//调用读方法
                    {
                        readDBCheckCount++;

                        MethodInfo methodInfo = type.GetMethod(methodName);
                        if (methodInfo != null)
                        {
                            object[] attributes = methodInfo.GetCustomAttributes(typeof(ReadAttribute), true);
                            // The first marked method found wins, and frames further out are not
                            // inspected.
                            if (attributes.Count() > 0)
                            {
                                isRead = true;
                                break;
                            }
                        }
                    }

                    // This check runs after the attribute test. With _maxFrameCount at 20, frames
                    // 1 to 20 are examined, and a mark on frame 21 or beyond is ignored.
                    if (currFrameCount >= _maxFrameCount)
                    {
                        isRead = false;
                        break;
                    }

                }
            }
            else
            {
                isRead = false;
            }
            return isRead;
        }

        /// <summary>
        /// 系统是否使用从库
        /// </summary>
        /// <returns></returns>
        private bool IsUsingReadDB()
        {
            bool b = false;
            string Sql = string.Format("select * from System_ParamValue WITH(NOLOCK) where ParamTypeID = '{0}' and ParamValueID={1}", "90100588", "1");
            SqlConnection Conn = new SqlConnection(SysConfig.ConnectionString);
            DataTable pDataTable = new DataTable();
            DataSource.Query(Conn, Sql, (ParameterList)null, pDataTable);
            // Only the first returned row is used, and only a ParamValue whose text is exactly "1"
            // turns the replica on. No row, or any other value, means off.
            if (pDataTable.Rows.Count > 0)
            {
                object value = pDataTable.Rows[0]["ParamValue"];
                if (value != null && value.ToString() == "1")
                {
                    b = true;
                }
            }
            return b;
        }
        /// <summary>
        /// Web.Config中配置使用读库标识
        /// </summary>
        public static bool WebUsingReadDB = PublicFuction.CNullToInt(System.Configuration.ConfigurationManager.AppSettings["UsingReadDB"]) > 0;

        /// <summary>
        /// Upper bound on how many caller frames MethodIsRead inspects before it gives up and
        /// reports a primary read.
        /// </summary>
        public int _maxFrameCount = 20;
    }
}
