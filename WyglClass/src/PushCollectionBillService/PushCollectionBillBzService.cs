using System.Xml.Serialization;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace WyglClass.PushCollectionBillService
{
}
