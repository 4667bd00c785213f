using System.Runtime.Serialization;

namespace Renmevik.DCPSecurity.Base
{
    /// <summary>
    /// What the user may tell about himself when he opens an account.
    /// </summary>
    [DataContract(Namespace = SecurityContract.Namespace)]
    public class CreateAccountOptionalInfo
    {
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string Language { get; set; }
        [DataMember] public string Organization { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string Zip { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string Country { get; set; }
        [DataMember] public bool WantsNewsletter { get; set; }
    }
}
