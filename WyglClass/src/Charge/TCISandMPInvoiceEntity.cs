/*
 * Holds a request with four string fields, and a response with a code, a message, a url and
 * ObjectResponse values. Both are plain properties over private fields with no checks, so
 * everything starts null.
 */
using System.Collections.Generic;

namespace WyglClass.Charge
{
    public class TCISDZFPRequestHz
    {

        private string _nsrsbh;
        private string _fpdm;
        private string _fphm;
        private string _pkey;


        public string nsrsbh { get => _nsrsbh; set => _nsrsbh = value; }
        public string fpdm { get => _fpdm; set => _fpdm = value; }
        public string fphm { get => _fphm; set => _fphm = value; }
        public string pkey { get => _pkey; set => _pkey = value; }
    }

    public class TCISDZFPRResponse
    {
        private string _code;
        private string _message;
        private List<ObjectResponse> _object;
        private ObjectResponse _map;
        private string _url;
        public string code { get => _code; set => _code = value; }
        public string message { get => _message; set => _message = value; }
        public List<ObjectResponse> @object { get => _object; set => _object = value; }
        public ObjectResponse map { get => _map; set => _map = value; }
        public string url { get => _url; set => _url = value; }
    }
}
