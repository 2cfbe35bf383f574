/*
 * Mutable description of a theme: its name, path, default flag and Fragment list. Nothing here
 * checks the values.
 */
using System.Collections.Generic;

namespace ZalvoVia.MVC.Host.Controllers
{
    class Theme
    {
        string _name = null;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        string _path = null;
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        bool _isDefault = false;
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        /// <summary>
        /// Starts as null, not as an empty list, so callers must assign a list before adding
        /// fragments.
        /// </summary>
        List<Fragment> _fragments = null;
        public List<Fragment> Fragments
        {
            get { return _fragments; }
            set { _fragments = value; }
        }
    }
}
