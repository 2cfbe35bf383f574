/*
 * Plain mutable record for one theme fragment. It has a type, path, name, dependency string and a
 * theme-definition flag. The string fields start null and the flag starts false. Nothing is
 * validated.
 */
using System;

namespace ZalvoVia.MVC.Host.Controllers
{
    class Fragment
    {
        /// <summary>
        /// With no initializer, Type holds the enum's default value until it is assigned.
        /// </summary>
        FragmentType _fragmentType;
        public FragmentType Type
        {
            get { return _fragmentType; }
            set { _fragmentType = value; }
        }

        string _path = null;
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        string _name = null;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        string _dependsOn = null;
        public string DependsOn
        {
            get { return _dependsOn; }
            set { _dependsOn = value; }
        }

        bool _useInThemeDefinition = false;
        public bool UseInThemeDefinition
        {
            get { return _useInThemeDefinition; }
            set { _useInThemeDefinition = value; }
        }
    }
}
