/*
 * Wraps a List of Connection objects held by reference, which callers can mutate or replace
 * through the setter.
 */
using System.Collections.Generic;

namespace LineArrayPlugin
{
    class ConnectionList
    {
        private List<Connection> connections;
        public List<Connection> Connections
        {
            get { return connections; }
            set { connections = value; }
        }

        public ConnectionList(List<Connection> connections)
        {
            Connections = connections;
        }
    }
}
