/*
 * Holds one follow-up photo's file name, URL and numeric ID. The strings start empty and the ID
 * starts at 0, and each setter stores its value without any check.
 */
using System;

namespace ServiceLib.Entity
{
    public class FollowPhotoList
    {
        private string _FileName = "";
        /// <summary>
        /// 图片名称
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _URL = "";
        /// <summary>
        /// 图片路径
        /// </summary>
        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        private Int64 _ID = 0;
        /// <summary>
        /// 图片ID
        /// </summary>
        public Int64 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
    }
}
