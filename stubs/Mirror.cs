// Stand-in for the Mirror networking library. One process is host, server and the only client: a
// Command's call runs here at once and its ClientRpc runs on this one client, as plain method calls.
// Nothing goes over a network. The host sets NetworkClient.active and each behaviour's hasAuthority.
using System;
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool hasAuthority;
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public class CommandAttribute : Attribute { }

    public class ClientRpcAttribute : Attribute { }

    public class ClientAttribute : Attribute { }
}
