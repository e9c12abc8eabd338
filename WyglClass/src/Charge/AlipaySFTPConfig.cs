/*
 * Holds the settings for an SFTP connection and its file transfer as ten plain string properties.
 * It does no validation or conversion, so callers must parse values such as the port or the open
 * flag themselves.
 */
namespace WyglClass.Charge
{
    /// <summary>
    /// 支付宝对账单SFTP配置
    /// </summary>
    public class AlipaySFTPConfig
    {
        private string account;
        private string password;
        private string host;
        private string port;
        private string localPath;
        private string remotePath;
        private string fileEncoding;
        private string groupName;
        private string getFileTime;
        private string isOpen;

        public string Account
        {
            get { return account; }
            set { account = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// Stored as text, so any numeric conversion or range check happens wherever this value is
        /// read.
        /// </summary>
        public string Port
        {
            get { return port; }
            set { port = value; }
        }

        public string LocalPath
        {
            get { return localPath; }
            set { localPath = value; }
        }

        public string RemotePath
        {
            get { return remotePath; }
            set { remotePath = value; }
        }

        public string FileEncoding
        {
            get { return fileEncoding; }
            set { fileEncoding = value; }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public string GetFileTime
        {
            get { return getFileTime; }
            set { getFileTime = value; }
        }

        /// <summary>
        /// A string rather than a bool, so whatever text is stored comes back unchanged and this
        /// class never interprets it.
        /// </summary>
        public string IsOpen
        {
            get { return isOpen; }
            set { isOpen = value; }
        }

        /// <summary>
        /// Leaves every field null until it is set, so reading an unset property returns null
        /// rather than an empty string.
        /// </summary>
        public AlipaySFTPConfig()
        {
        }
    }
}
