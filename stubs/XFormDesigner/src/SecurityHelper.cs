// Stand-in for the outside form-designer library XFormDesigner (part of the workflow-engine client, not available): the token that lets a form link name a task.
using System;
using System.Security.Cryptography;
using System.Text;

namespace XFormDesigner.Framework
{
    public static class SecurityHelper
    {
        /// <summary>A token for a value: the hex SHA-256 of its UTF-8 text.</summary>
        public static string GenToken(string value)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? ""));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
