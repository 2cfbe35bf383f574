/*
 * Holds tags in two separate forms, TagData entries and a plain string array, which the methods
 * set and read independently; nothing keeps them in step.
 */
using TorveNor.ServiceLayer.Services.Tagging;
using System.Linq;
using System.Web;


namespace Welnotec.Components
{
    public class CompactTagContent
    {
        public TorveNor.ServiceLayer.Services.Tagging.TagData[] TagDatas;

         /// <summary>
         /// Takes the Tag of each TagDatas entry and returns an empty array when TagDatas is null,
         /// whatever SetTags stored in Tags.
         /// </summary>
         public string[] GetCurrentTags()
        {
            return (TagDatas ?? new TagData[0]).Select(s => s.Tag).ToArray();
        }

         public TagData[] GetCurrentTagDatas()
         {
             // The same null-to-empty rule as GetCurrentTags, so callers never get null here.
             return TagDatas ?? new TagData[0];
         }

        public void SetTagsData(TagData[] tags)
        {
            TagDatas = tags;
        }


        public void SetTags(string[] tags)
        {
            this.Tags = tags;
        }

        public string[] Tags = new string[0];        
    }
}
