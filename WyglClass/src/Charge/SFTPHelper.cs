/*
 * Lists and downloads files on an SFTP server, using the host, user and password held in
 * SshConnectionInfo. Each public call opens its own connection through Connect and disposes of it
 * when done, so no session is kept between calls.
 */
using System;
using System.Collections;
using System.IO;
using Renci.SshNet;

namespace WyglClass.Charge
{
    /// <summary>
    /// SFTP连接信息
    /// </summary>
    public class SshConnectionInfo
    {
        /// <summary>
        /// 主机
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string Pass { get; set; }
    }

    /// <summary>
    /// SFTP文件操作（对账文件列表、下载）
    /// </summary>
    public class SFTPHelper
    {
        private readonly SshConnectionInfo connInfo;

        public SFTPHelper(SshConnectionInfo connInfo)
        {
            this.connInfo = connInfo;
        }

        private SftpClient Connect()
        {
            SftpClient client = new SftpClient(connInfo.Host, connInfo.User, connInfo.Pass);
            client.Connect();
            return client;
        }

        /// <summary>
        /// 取得目录下的文件名列表
        /// </summary>
        public ArrayList GetFileList(string path)
        {
            ArrayList files = new ArrayList();
            using (SftpClient client = Connect())
            {
                // Only file entries are kept, so subdirectories are left out, and names are
                // returned without their path.
                foreach (var file in client.ListDirectory(path))
                {
                    if (!file.IsDirectory)
                    {
                        files.Add(file.Name);
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// 下载文件到本地
        /// </summary>
        public bool Download(string remotePath, string localPath)
        {
            // The local file is created, or emptied if it already exists, before the download
            // starts. A failure surfaces as an exception, so the method never returns false.
            using (SftpClient client = Connect())
            using (FileStream stream = File.Create(localPath))
            {
                client.DownloadFile(remotePath, stream);
            }
            return true;
        }
    }
}
