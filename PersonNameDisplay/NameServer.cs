/*
 * Keeps one shared registry that maps each name to its CallMenu. The registry is created on the
 * first Instance call, and callers add menus and look them up by name.
 */
using System;
using System.Collections.Generic;

namespace PersonNameDisplay
{
    class NameServer
    {
        private static NameServer theInstance = null;

        public static NameServer Instance()
        {
            if (theInstance == null)
                theInstance = new NameServer();

            return theInstance;
        }

        private Dictionary<string, CallMenu> userMenus;

        private NameServer()
        {
            userMenus = new Dictionary<string, CallMenu>();
        }

        public void addMenuFor(string name)
        {
            try
            {
                // A name already present keeps its existing menu. A null name makes ContainsKey
                // throw ArgumentNullException, which is an ArgumentException and is caught below.
                if(!userMenus.ContainsKey(name))
                    userMenus.Add(name, new CallMenu(name));
            }
            catch (ArgumentException)
            { 
            }
        }

        public CallMenu getMenuFor(string name)
        {
            try
            {
                if (userMenus.ContainsKey(name))
                    return userMenus[name];
            }
            catch (KeyNotFoundException)
            {
            }

            // Reached when no menu was added for the name.
            return null;
        }

    }
}
