using System.DirectoryServices;
using System.Runtime.Serialization;

namespace ActiveDirectory
{
    /// <summary>
    /// What every directory object read from a search result has: its names and its path.
    /// </summary>
    [DataContract(Name = "ADEntity")]
    public class ADEntity
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string CN { get; set; }
        [DataMember]
        public string DN { get; set; }

        public ADEntity()
        {
        }

        public ADEntity(SearchResult adSearchResult)
        {
            CN = ActiveDirectoryMethods.GetPropertyFromSearchResult(adSearchResult, "cn");
            Name = CN;
            DN = adSearchResult.Path;
        }
    }
}
