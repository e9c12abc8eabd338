/*
 * SOAP header carrying a session ID string.
 */
using System.Web.Services.Protocols;
using System.Xml.Serialization;
namespace WyglClass.Charge
{
    public class RequestSOAPHeader : SoapHeader
    {
        private string sessionIdValue;   //会话id。  

        private XmlSerializerNamespaces namespacesValue;

        /// <summary>
        /// Creating an empty XmlSerializerNamespaces here keeps Namespaces non-null unless a caller
        /// sets it to null.
        /// </summary>
        public RequestSOAPHeader()
        {
            this.Namespaces = new XmlSerializerNamespaces();
        }

        public string SessionId
        {
            get
            {
                return this.sessionIdValue;
            }
            set
            {
                this.sessionIdValue = value;
            }
        }

        /// <summary>
        /// XmlNamespaceDeclarations makes the serializer emit these prefixes as namespace
        /// declarations on the header element.
        /// </summary>
        [XmlNamespaceDeclarations()]
        public XmlSerializerNamespaces Namespaces
        {
            get
            {
                return this.namespacesValue;
            }
            set
            {
                this.namespacesValue = value;
            }
        }
    }
}
