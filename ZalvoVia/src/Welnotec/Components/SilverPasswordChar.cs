using Welnotec.Components;
using Welnotec.Components.Page;

namespace Welnotec.Components
{
    /// <summary>
    /// Represents how the Password value is displayed.
    /// </summary>
    public enum SilverPasswordChar
    {
        /// <summary>
        /// Masks the password with '*'.
        /// </summary>
        Star = 1,
        /// <summary>
        /// Masks the password with '#'.
        /// </summary>
        Hash = 2,
        /// <summary>
        /// Masks the password with 'X'.
        /// </summary>
        LetterX = 3
    }

}
