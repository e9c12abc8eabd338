/*
 * Keeps one process-wide Hashtable of keyed callback actions and rewrites the whole container to
 * the file at FilePath with BinaryFormatter after each change. getInstance creates the instance
 * lazily, and setInstance replaces it, for example with a copy read back from that file. FilePath
 * is static, so it is not serialized and must be set before the first SetAction or RemoveAction.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelleRia.Business.Workflow
{
    [Serializable()]
    public class ActionContainer
    {
        #region getInstance
        static ActionContainer instance;
        public static ActionContainer getInstance()
        {
            if (instance == null)
            {
                instance = new ActionContainer();
            }
            return instance;
        }
        #endregion

        #region 初始化
        private ActionContainer()
        {
            StoredActions = new Hashtable();
        }
        #endregion

        #region 持有对象操作
        /// <summary>
        /// Any object can be stored here, but GetAction casts to CallBackAction, so a value of
        /// another type makes the later read throw.
        /// </summary>
        public void SetAction(string Key, object Action)
        {
            StoredActions[Key] = Action;
            PersistentInstance(getInstance());
        }
        public CallBackAction GetAction(string Key)
        {
            // A missing key gives null from the Hashtable, and the cast passes that null through.
            return (CallBackAction)StoredActions[Key];
        }
        public void RemoveAction(string Key)
        {
            // Removing an absent key does nothing and leaves the file unwritten.
            if (StoredActions.ContainsKey(Key))
            {
                StoredActions.Remove(Key);
                PersistentInstance(getInstance());
            }
        }

        public void PersistentInstance(object obj)
        {
            //使用系统通用的序列化对象进行序列化存储 
            IFormatter formatter = new BinaryFormatter();
            // FileMode.Create truncates any earlier file, and FileShare.None locks it while the
            // stream is writing.
            Stream stream = new FileStream(
               FilePath, FileMode.Create, FileAccess.Write, FileShare.None);
            try
            {
                formatter.Serialize(stream, obj);
            }
            finally
            {
                stream.Close();
            }
        }
        #endregion

        #region 声明，属性，构造方法
        private Hashtable StoredActions;
        public static string FilePath;
        #endregion

        public static void setInstance(ActionContainer obj)
        {
            instance = obj;
        }
    }
}
