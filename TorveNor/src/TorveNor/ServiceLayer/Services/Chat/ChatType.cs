/*
 * The kinds of chat CreateChat accepts; GROUP is the only value.
 */
namespace TorveNor.ServiceLayer.Services.Chat
{
    public enum ChatType
    {
        GROUP
    }
}
