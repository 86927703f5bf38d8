// Stands in for PaaSLib.Entity.ResponeBean of PaaSLib (not served): the answer of the cloud
// platform to a request, its code, message and data.
namespace PaaSLib.Entity
{
    public class ResponeBean
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public object Data { get; set; }
    }
}
