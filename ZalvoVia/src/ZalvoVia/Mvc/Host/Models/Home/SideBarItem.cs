/*
 * Base for side bar entries; each gets a fresh 32-hex-digit Id plus the given name.
 */
using System;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public abstract class SideBarItem
    {
        protected SideBarItem(string name)
        {
            this.Id = Guid.NewGuid().ToString("N");
            this.Name = name;
        }

        public string Id { get; private set; }
        public string Name { get; set; }
    }
}
