// Stands in for SMO's Sfc (Microsoft.SqlServer.Management.Sdk.Sfc): an object's address.
namespace Microsoft.SqlServer.Management.Sdk.Sfc
{
    /// <summary>The address of an SMO object, such as Server[@Name='s']/Database[@Name='d'].</summary>
    public partial class Urn
    {
        private readonly string value;

        public Urn(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return value; }
        }

        public override string ToString()
        {
            return value;
        }
    }
}
