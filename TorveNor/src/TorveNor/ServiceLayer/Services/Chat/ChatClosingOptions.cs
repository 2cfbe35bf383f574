/*
 * Lists the closing options a chat can be created with. ChatService stores the member's name as a
 * string.
 */
namespace TorveNor.ServiceLayer.Services.Chat
{
    public enum ChatClosingOptions
    {
        NEVER_CLOSE
    }
}
