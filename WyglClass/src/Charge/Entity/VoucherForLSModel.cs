/*
 * Plain data shapes with no logic: one outgoing model and two alternative reply shapes.
 * VoucherForLSModel carries a header of two ints and five strings plus a list of info items. A
 * reply is read into either VoucherForLSError or VoucherNo. Both have a status string, but their
 * message member differs: VoucherForLSError.message is a string, while VoucherNo.message is a list
 * of IDModel pairs. A caller must pick the type that matches the payload. Unset ints read as 0,
 * and unset strings and lists read as null.
 */
using System.Collections.Generic;

namespace WyglClass.Charge.Entity
{
    public class VoucherForLSModel
    {
        private int _cmd;
        private int _headkey;
        private string _headno;
        private string _bbje;
        private string _ordercorp;
        private string _dbilldate;
        private string _headvnote;
        /// <summary>
        /// The list is never created here, so a caller must assign a new List before adding
        /// entries.
        /// </summary>
        private List<info> _info;

        public int cmd { get => _cmd; set => _cmd = value; }
        public int headkey { get => _headkey; set => _headkey = value; }
        public string headno { get => _headno; set => _headno = value; }
        public string bbje { get => _bbje; set => _bbje = value; }
        public string ordercorp { get => _ordercorp; set => _ordercorp = value; }
        public string dbilldate { get => _dbilldate; set => _dbilldate = value; }
        public string headvnote { get => _headvnote; set => _headvnote = value; }
        public List<info> info { get => _info; set => _info = value; }
    }

    public class VoucherForLSError
    {
        private string _status;
        private string _message;

        public string status { get => _status; set => _status = value; }
        public string message { get => _message; set => _message = value; }
    }

    public class VoucherNo
    {
        private string _status;
        /// <summary>
        /// Each IDModel pairs two longs, ID and voucherno, so a caller can map its own record ID to
        /// the number sent back.
        /// </summary>
        private List<IDModel> _message;

        public string status { get => _status; set => _status = value; }
        public List<IDModel> message { get => _message; set => _message = value; }
    }

    public class IDModel
    {
        private long _ID;
        private long _voucherno;

        public long ID { get => _ID; set => _ID = value; }
        public long voucherno { get => _voucherno; set => _voucherno = value; }
    }
}
